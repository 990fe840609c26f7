#pragma warning disable 1591
using System;
using System.Globalization;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
#if DUPLICATE_INTERFACE // built from the fuller IRTCSettingsOmniSTAR.cs
	/// <summary>
	/// Defines an interface for OmniSTAR RTC Settings
	/// </summary>
	public interface IRTCSettingsOmniSTAR : IEquatable<IRTCSettingsOmniSTAR>, ICloneable<IRTCSettingsOmniSTAR>
	{
		/// <summary>
		/// Gets the type of the service.
		/// </summary>
		/// <value>The type of the service.</value>
		OmniSTARServiceType Service { get; }

		/// <summary>
		/// Gets the type of the satellite.
		/// </summary>
		/// <value>The type of the satellite.</value>
		OmniSTARSatelliteType Satellite { get; }

		/// <summary>
		/// Gets the frequency.
		/// </summary>
		/// <value>The frequency.</value>
		uint FrequencyHz { get; }

		/// <summary>
		/// Gets the data rate.
		/// </summary>
		/// <value>The data rate.</value>
		ushort DataRate { get; }
	}
#endif

	/// <summary>
	/// Settings for connecting to OmniSTAR correction services.
	/// </summary>
	public class RTCSettingsOmniSTAR : IRTCSettingsOmniSTAR
	{
		public OmniSTARServiceType Service { get; set; }
		public OmniSTARSatelliteType Satellite { get; set; }
		public uint FrequencyHz { get; set; }
		public ushort DataRate { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCSettingsOmniSTAR" /> class.
		/// </summary>
		public RTCSettingsOmniSTAR()
		{
			Service = OmniSTARServiceType.Off;
			Satellite = OmniSTARSatelliteType.Auto;
			FrequencyHz = 0;
			DataRate = 0;
		}

		/// <summary>
		/// Invariant culture keeps the number formatting the same whatever the device locale.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
					"[Service: {0}, Satellite: {1}, FrequencyHz: {2}, DataRate: {3}]",
					Service, Satellite, FrequencyHz, DataRate);
		}

		#region ICloneable<IRTCSettingsOmniSTAR> Members
		/// <summary>
		/// All four members are value types, so copying them one by one gives a fully independent
		/// copy.
		/// </summary>
		public IRTCSettingsOmniSTAR Clone()
		{
			return new RTCSettingsOmniSTAR(Service, Satellite, FrequencyHz, DataRate);
		}
		#endregion ICloneable<IRTCSettingsOmniSTAR> Members


		/// <summary>
		/// A constant hash stays consistent with Equals even though every property is settable.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}

		/// <summary>
		/// Object.Equals handles a null on either side before it calls Equals.
		/// </summary>
		public static bool operator ==(RTCSettingsOmniSTAR lhs, IRTCSettingsOmniSTAR rhs)
		{
			return Object.Equals(lhs, rhs);
		}

		public static bool operator !=(RTCSettingsOmniSTAR lhs, IRTCSettingsOmniSTAR rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as IRTCSettingsOmniSTAR);
		}

		#region IEquatable<IRTCSettingsOmniSTAR> Members
		public bool Equals(IRTCSettingsOmniSTAR other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Unlike the other settings types there is no runtime type check here: any
			// IRTCSettingsOmniSTAR implementation with the same four values counts as equal.
			return Service == other.Service && Satellite == other.Satellite
					&& FrequencyHz == other.FrequencyHz && DataRate == other.DataRate;
		}
		#endregion IEquatable<IRTCSettingsOmniSTAR> Members

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCSettingsOmniSTAR" /> class.
		/// </summary>
		/// <param name="service">The service.</param>
		/// <param name="satellite">The satellite.</param>
		/// <param name="frequencyHz">The frequency in Hz.</param>
		/// <param name="dataRate">The data rate.</param>
		private RTCSettingsOmniSTAR(OmniSTARServiceType service, OmniSTARSatelliteType satellite,
		                            uint frequencyHz, ushort dataRate)
		{
			// Only Clone uses this constructor; outside code starts from the defaults and sets
			// properties.
			Service = service;
			Satellite = satellite;
			FrequencyHz = frequencyHz;
			DataRate = dataRate;
		}
	}
}
#pragma warning restore 1591
