#pragma warning disable 1591

using System;
using System.Globalization;
using Brimeto.BRANELOR.GalneNix.Oyster.Core;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC {

#if DUPLICATE_INTERFACE // built from the fuller ISettingsNTRIP.cs
	/// <summary>
	/// Defines an interface for NTRIP settings
	/// </summary>
	public interface ISettingsNTRIP : IEquatable<ISettingsNTRIP>, ICloneable<ISettingsNTRIP> {

		/// <summary>
		/// Gets the source details.
		/// </summary>
		/// <value>The source details.</value>
		NTRIPSourceTableEntry SourceDetails { get; }

		/// <summary>
		/// Gets the username.
		/// </summary>
		/// <value>The username.</value>
		string Username { get; }

		/// <summary>
		/// Gets the password.
		/// </summary>
		/// <value>The password.</value>
		string Password { get; }
	}
#endif

    /// <summary>
    /// Encapsulates settings for NTRIP correction services.
    /// </summary>
    public class SettingsNTRIP : ISettingsNTRIP
    {
		public NTRIPSourceTableEntry SourceDetails { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }

		public override string ToString() {
		// The password prints as a fixed run of asterisks whatever its length, so the text never
		// reveals it. Only a null password shows as (null).
		return string.Format(CultureInfo.InvariantCulture, "[SourceDetails: {0}, Username: {1}, Password: {2}]",
		                     (SourceDetails == null) ? "(null)" : (object)SourceDetails,
		                     (Username == null) ? "(null)" : Username,
		                     (Password == null) ? "(null)" : "********");
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SettingsNTRIP" /> class.
	/// </summary>
	public SettingsNTRIP() {
		SourceDetails = null;
		Username = null;
		Password = null;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SettingsNTRIP" /> class.
	/// </summary>
	/// <param name="sourceDetails">The source details.</param>
	/// <param name="userID">The user ID.</param>
	/// <param name="password">The password.</param>
	public SettingsNTRIP(NTRIPSourceTableEntry sourceDetails, string userID, string password) {
		SourceDetails = sourceDetails;
		Username = userID;
		Password = password;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SettingsNTRIP" /> class.
	/// </summary>
	/// <param name="other">The other.</param>
	public SettingsNTRIP(ISettingsNTRIP other) {
		SourceDetails = other.SourceDetails;
		Username = other.Username;
		Password = other.Password;
	}

	#region ICloneable<ISettingsNTRIP> Members

	/// <summary>
	/// Makes a deep copy this instance.
	/// </summary>
	public ISettingsNTRIP Clone() {
		return new SettingsNTRIP(this);
	}

	#endregion ICloneable<ISettingsNTRIP> Members
	/// <summary>
	/// Object.Equals handles a null on either side before it calls Equals.
	/// </summary>
	public static bool operator ==(SettingsNTRIP first, ISettingsNTRIP second)
    {
        return Object.Equals(first, second);
    }

    public static bool operator !=(SettingsNTRIP first, ISettingsNTRIP second)
    {
        return !(first == second);
    }

    public override bool Equals(object o)
    {
		if (ReferenceEquals(o, null)) {
            return false;
        }

        if (ReferenceEquals(this, o)) {
            return true;
        }

		// An exact type match is required, so the cast below cannot fail and a different
		// ISettingsNTRIP implementation never equals this one.
		if (GetType() != o.GetType()) {
            return false;
        }

        SettingsNTRIP s = (SettingsNTRIP)o;
		// Object.Equals on SourceDetails makes two null entries count as equal.
		return Object.Equals(SourceDetails, s.SourceDetails)
			&& StringComparer.InvariantCultureIgnoreCase.Equals(Username, s.Username)
			&& StringComparer.InvariantCultureIgnoreCase.Equals(Password, s.Password);
    }

	public bool Equals(ISettingsNTRIP other) {
		// Forwarding here means both Equals overloads apply the same null, identity and exact-type
		// checks.
		return Equals((object)other);
	}

    /// <summary>
    /// A constant hash stays consistent with Equals even though every property is settable. All
    /// instances share one bucket in hashed collections.
    /// </summary>
    public override int GetHashCode()
    {
        return 0;
    }
}
}
#pragma warning restore 1591
