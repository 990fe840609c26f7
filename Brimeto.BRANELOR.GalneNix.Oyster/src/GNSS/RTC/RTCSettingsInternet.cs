#pragma warning disable 1591
using System;
using System.Globalization;


namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
#if DUPLICATE_INTERFACE // built from the fuller IRTCSettingsInternet.cs
	/// <summary>
	/// Defines an interface for Internet Settings
	/// </summary>
	public interface IRTCSettingsInternet : IEquatable<IRTCSettingsInternet>, ICloneable<IRTCSettingsInternet>
	{
		/// <summary>
		/// Gets the type of the internet server.
		/// </summary>
		/// <value>The internet server type.</value>
		InternetServerType Server { get; }

		/// <summary>
		/// Gets the type of the source base.
		/// </summary>
		/// <value>The source base type.</value>
		SourceBaseType SourceBase { get; }

		/// <summary>
		/// Gets the internet server URI.
		/// </summary>
		/// <value>URI of the server.</value>
		Uri Uri { get; }

		/// <summary>
		/// Gets the NTRIP settings.
		/// </summary>
		/// <value>The NTRIP settings.</value>
		ISettingsNTRIP NTRIPSettings { get; }
	}
#endif

	/// <summary>
	/// Settings for connecting to internet correction sources
	/// </summary>
	public class RTCSettingsInternet : IRTCSettingsInternet
	{
		public InternetServerType Server { get; set; }
		public SourceBaseType SourceBase { get; set; }
		public Uri Uri { get; set; }
		public ISettingsNTRIP NTRIPSettings { get; set; }

		public override string ToString()
		{
			// Each conditional casts to object so both branches share one type. NTRIPSettings
			// prints through its own ToString, which masks the password.
			return string.Format(CultureInfo.InvariantCulture, "[Server: {0}, SourceBase: {1}, Uri: {2}, NTRIPSettings: {3}]",
			                     Server, SourceBase, (Uri == null) ? "(null)" : (object)Uri,
			                     (NTRIPSettings != null) ? NTRIPSettings : (object)"(null)");
		}

		#region ICloneable<IRTCSettingsInternet> Members

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCSettingsInternet" /> class.
		/// </summary>
		public RTCSettingsInternet()
		{
			Server = InternetServerType.None;
			SourceBase = SourceBaseType.Auto;
			Uri = null;
			NTRIPSettings = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCSettingsInternet" /> class.
		/// </summary>
		/// <param name="server">The server.</param>
		/// <param name="sourceBase">The source base.</param>
		/// <param name="uri">The URI.</param>
		public RTCSettingsInternet(InternetServerType server, SourceBaseType sourceBase, Uri uri)
		{
			Server = server;
			SourceBase = sourceBase;
			Uri = uri;
			NTRIPSettings = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCSettingsInternet" /> class.
		/// </summary>
		/// <param name="sourceBase">The source base.</param>
		/// <param name="uri">The URI.</param>
		/// <param name="ntripSettings">The NTRIP settings.</param>
		public RTCSettingsInternet(SourceBaseType sourceBase, Uri uri, ISettingsNTRIP ntripSettings)
		{
			// This overload always selects NTRIP, so the server type matches the NTRIP settings
			// passed in.
			Server = InternetServerType.NTRIP;
			SourceBase = sourceBase;
			Uri = uri;
			NTRIPSettings = ntripSettings;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCSettingsInternet" /> class.
		/// </summary>
		/// <param name="other">The other.</param>
		public RTCSettingsInternet(IRTCSettingsInternet other)
		{
			Server = other.Server;
			SourceBase = other.SourceBase;
			Uri = other.Uri;
			// NTRIP settings are copied through Clone so the copy does not share them; when the
			// source has none the copy keeps null. Uri is shared, which is harmless because Uri
			// instances are immutable.
			if (other.NTRIPSettings != null)
			{
				NTRIPSettings = other.NTRIPSettings.Clone();
			}
		}

		/// <summary>
		/// Makes a deep copy of this instance.
		/// </summary>
		public IRTCSettingsInternet Clone()
		{
			return new RTCSettingsInternet(this);
		}

		/// <summary>
		/// Object.Equals treats two nulls as equal and one null as unequal before it calls Equals,
		/// so comparing with null never throws.
		/// </summary>
		public static bool operator ==(RTCSettingsInternet first, IRTCSettingsInternet second)
		{
			return Object.Equals(first, second);
		}

		public static bool operator !=(RTCSettingsInternet first, IRTCSettingsInternet second)
		{
			return !(first == second);
		}

		public override bool Equals(object other)
		{
			return Equals(other as IRTCSettingsInternet);
		}

		public bool Equals(IRTCSettingsInternet other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// An instance of another implementing type never equals this one, even when every
			// value matches.
			if (GetType() != other.GetType())
			{
				return false;
			}

			// NTRIP settings are compared through their own Equals; two null values count as
			// equal.
			return Object.Equals(Uri, other.Uri) && Server == other.Server && SourceBase == other.SourceBase
				&& Object.Equals(NTRIPSettings, other.NTRIPSettings);
		}

		/// <summary>
		/// A constant hash keeps equal objects on equal hashes even though every property is
		/// settable. All instances land in one bucket in hashed collections.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}
		#endregion ICloneable<IRTCSettingsInternet> Members
	}
}
#pragma warning restore 1591
