using System;
using Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// Interface return by a version provider
    /// </summary>
    public interface IVersionInfo : ICloneable
    {
        /// <summary>
		/// Value, V
		/// </summary>
		double Value { get; set; }

        /// <summary>
        /// Date of release, Vyyyy/MM/dd
        /// </summary>
        Nullable<DateTime> Date { get; set; }

        /// <summary>
        /// Release version 'x'.y in Vx.y
        /// </summary>
        int Major { get; set; }

        /// <summary>
        /// Release version x.'y' in Vx.y
        /// </summary>
        int Minor { get; set; }

        /// <summary>
        /// Test whether this version is at least the required minimum, Vx.y
        /// </summary>
        /// <param name="minimum">Minimum Major.Minor version</param>
        /// <returns>Yes I am at least, or no, sorry.</returns>
        bool AtLeast(IVersionInfo minimum);

        /// <summary>
        /// Test whether this version is at least the required minimum, Vx.y
        /// </summary>
        /// <param name="major">Release version x</param>
        /// <param name="minor">Release version y</param>
        /// <returns>Yes I am at least, or no, sorry.</returns>
        bool AtLeast(int major, int minor);

        /// <summary>
        /// Test whether this version is at least the required minimum, Vyyyy/MM/dd
        /// </summary>
        /// <param name="major">Minimum release version x</param>
        /// <param name="minor">Minimum release version y</param>
        /// <param name="year">Minimum release year yyyy</param>
        /// <param name="month">Minimum release month MM</param>
        /// <param name="day">Minimum release day dd</param>
        /// <returns>Yes I am at least, or no, sorry.</returns>
        bool AtLeast(int major, int minor, int year, int month, int day);
    }
}
