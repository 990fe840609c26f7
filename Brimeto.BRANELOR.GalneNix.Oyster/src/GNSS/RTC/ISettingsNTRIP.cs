using System;
using Brimeto.BRANELOR.GalneNix.Oyster.Core;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// NTRIP caster settings. The source table entry names the mountpoint to request.
    /// </summary>
    public interface ISettingsNTRIP : IEquatable<ISettingsNTRIP>
    {
        /// <summary>
        /// Details of the source table entry itself
        /// </summary>
        NTRIPSourceTableEntry SourceDetails { get; set; }

        /// <summary>
        /// Template-based support for determining a username for the request
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// Template-based support for determining a password for the request
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// A typed clone for copying the NTRIP settings before they are changed.
        /// </summary>
        ISettingsNTRIP Clone();
    }
}
