#pragma warning disable 1591
namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	using System;
	using System.Globalization;

#if DUPLICATE_INTERFACE // built from the fuller IRTCSettingsSBAS.cs
	/// <summary>
	/// Defines an interface for SBAS RTC settings
	/// </summary>
	public interface IRTCSettingsSBAS : IEquatable<IRTCSettingsSBAS>, ICloneable<IRTCSettingsSBAS>
	{
		/// <summary>
		/// Gets whether to allow test mode.
		/// </summary>
		/// <value><c>true</c> if [allow test mode]; otherwise, <c>false</c>.</value>
		bool AllowTestMode { get; }
	}
#endif

	/// <summary>
	/// Settings for connecting to SBAS correction services.
	/// </summary>
	public class RTCSettingsSBAS : IRTCSettingsSBAS
	{
		public bool AllowTestMode { get; set; }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "[AllowTestMode: {0}]", AllowTestMode);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCSettingsSBAS" /> class.
		/// </summary>
		public RTCSettingsSBAS()
		{
			AllowTestMode = false;
		}

		#region ICloneable<IRTCSettingsSBAS> Members
		/// <summary>
		/// Makes a deep copy this instance.
		/// </summary>
		public IRTCSettingsSBAS Clone()
		{
			// The single flag is the whole state, so this is a complete copy.
			return new RTCSettingsSBAS(AllowTestMode);
		}
		#endregion ICloneable<IRTCSettingsSBAS> Members

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCSettingsSBAS" /> class.
		/// </summary>
		/// <param name="allowTestMode">if set to <c>true</c> [allow test mode].</param>
		private RTCSettingsSBAS(bool allowTestMode)
		{
			AllowTestMode = allowTestMode;
		}

        /// <summary>
        /// A constant hash stays consistent with Equals while AllowTestMode can still change after
        /// the object is stored.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }


		/// <summary>
		/// Object.Equals handles a null on either side before it calls Equals.
		/// </summary>
		public static bool operator==(RTCSettingsSBAS lhs, IRTCSettingsSBAS rhs)
		{
			return Object.Equals (lhs, rhs);
		}

		public static bool operator !=(RTCSettingsSBAS lhs, IRTCSettingsSBAS rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object obj)
		{
			return Equals (obj as IRTCSettingsSBAS);
		}

		public bool Equals(IRTCSettingsSBAS other)
		{
			if (ReferenceEquals (other, null))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Another implementing type never equals this one, even with the same flag.
			if (other.GetType () != GetType ())
			{
				return false;
			}

			return AllowTestMode == other.AllowTestMode;
		}

    }
}
#pragma warning restore 1591
