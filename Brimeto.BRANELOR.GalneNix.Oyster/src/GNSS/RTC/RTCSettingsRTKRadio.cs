#pragma warning disable 1591
namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	using System;
	using System.Globalization;

#if DUPLICATE_INTERFACE // built from the fuller IRTCSettingsRTKRadio.cs
	/// <summary>
	/// Defines an interface for RTK radio RTC settings
	/// </summary>
	public interface IRTCSettingsRTKRadio : IEquatable<IRTCSettingsRTKRadio>, ICloneable<IRTCSettingsRTKRadio>
	{
		/// <summary>
		/// Gets the RTK flags.
		/// </summary>
		/// <value>The RTK flags.</value>
		RTKRadioFlagType RTKFlags { get; }

		/// <summary>
		/// Gets the RTK mode.
		/// </summary>
		/// <value>The RTK mode.</value>
		RTKRadioModeType RTKMode { get; }

		/// <summary>
		/// Gets the RTK application.
		/// </summary>
		/// <value>The RTK application.</value>
		RTKRadioApplicationType RTKApplication { get; }

		/// <summary>
		/// Gets the INS mode.
		/// </summary>
		/// <value>The INS mode.</value>
		RTKRadioINSModeType INSMode { get; }

		/// <summary>
		/// Gets the type of the antenna.
		/// </summary>
		/// <value>The type of the antenna.</value>
		int AntennaType { get; }

		/// <summary>
		/// Gets the station ID.
		/// </summary>
		/// <value>The station ID.</value>
		int StationID { get; }

		/// <summary>
		/// Gets whether to enable the RTK radio.
		/// </summary>
		/// <value><c>true</c> if [enable RTK radio]; otherwise, <c>false</c>.</value>
		bool EnableRTKRadio { get; }

		/// <summary>
		/// Gets the RTK radio channel ID.
		/// </summary>
		/// <value>The RTK radio channel ID.</value>
		int RTKRadioChannelID { get; }

		/// <summary>
		/// Gets the RTK radio base mode.
		/// </summary>
		/// <value>The rtk radio base mode.</value>
		RTKRadioBaseModeType RTKRadioBaseMode { get; }
	}
#endif

	/// <summary>
	/// Settings for connecting to RTK radio correction sources.
	/// </summary>
	public class RTCSettingsRTKRadio : IRTCSettingsRTKRadio
	{
		public RTKRadioFlagType RTKFlags { get; set; }
		public RTKRadioModeType RTKMode { get; set; }
		public RTKRadioApplicationType RTKApplication { get; set; }
		public RTKRadioINSModeType INSMode { get; set; }
		public int AntennaType { get; set; }
		public int StationID { get; set; }
		public bool EnableRTKRadio { get; set; }
		public int RTKRadioChannelID { get; set; }
		public RTKRadioBaseModeType RTKRadioBaseMode { get; set; }

		public override string ToString()
		{
			// Invariant culture keeps the integer formatting the same on every device locale. Enum
			// members print by name.
			return string.Format(CultureInfo.InvariantCulture,
				"[RTKFlags: {0}, RTKMode: {1}, RTKApplication: {2}, INSMode: {3}, AntennaType: {4}, " +
				"StationID: {5}, EnableRTKRadio: {6}, RTKRadioChannelID: {7}, RTKRadioBaseMode: {8}]",
				RTKFlags, RTKMode, RTKApplication, INSMode, AntennaType, StationID, EnableRTKRadio,
				RTKRadioChannelID, RTKRadioBaseMode);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCSettingsRTKRadio" /> class.
		/// </summary>
		public RTCSettingsRTKRadio()
		{
			// These defaults define what a freshly made instance equals. A settings object that
			// differs from them in any one of the nine members is unequal to it.
			RTKFlags = RTKRadioFlagType.RTKRadioFlagType_DontRestartRoverRTK;
			RTKMode = RTKRadioModeType.RTKRadioModeType_Roving;
			RTKApplication = RTKRadioApplicationType.RTKRadioApplicationType_RTK1;
			INSMode = RTKRadioINSModeType.RTKRadioINSModeType_RTK;
			AntennaType = 97;
			StationID = 255;
			EnableRTKRadio = true;
			RTKRadioChannelID = 0;
			RTKRadioBaseMode = RTKRadioBaseModeType.RTKRadioBaseModeType_TT450s_9600;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RTCSettingsRTKRadio" /> class.
		/// </summary>
		/// <param name="rtkFlags">if set to <c>true</c> [RTK flags].</param>
		/// <param name="rtkMode">The RTK mode.</param>
		/// <param name="rtkApplication">The RTK application.</param>
		/// <param name="insMode">The INS mode.</param>
		/// <param name="antennaType">Type of the antenna.</param>
		/// <param name="stationID">The station ID.</param>
		/// <param name="enableRTKRadio">if set to <c>true</c> [enable RTK radio].</param>
		/// <param name="rtkRadioChannelID">The RTK radio channel ID.</param>
		/// <param name="rtkRadioBaseMode">Mode of the RTK radio base.</param>
		private RTCSettingsRTKRadio(RTKRadioFlagType rtkFlags, RTKRadioModeType rtkMode,
			RTKRadioApplicationType rtkApplication, RTKRadioINSModeType insMode, int antennaType,
			int stationID, bool enableRTKRadio, int rtkRadioChannelID, RTKRadioBaseModeType rtkRadioBaseMode)
		{
			RTKFlags = rtkFlags;
			RTKMode = rtkMode;
			RTKApplication = rtkApplication;
			INSMode = insMode;
			AntennaType = antennaType;
			StationID = stationID;
			EnableRTKRadio = enableRTKRadio;
			RTKRadioChannelID = rtkRadioChannelID;
			RTKRadioBaseMode = rtkRadioBaseMode;
		}

		/// <summary>
		/// Makes a deep copy this instance.
		/// </summary>
		public IRTCSettingsRTKRadio Clone()
		{
			// Every member is an enum, int or bool, so passing them by value makes a complete
			// copy. A new member must be added here, in Equals and in ToString, or copies and
			// comparisons will silently drop it.
			return new RTCSettingsRTKRadio(RTKFlags, RTKMode, RTKApplication,
				INSMode, AntennaType, StationID, EnableRTKRadio, RTKRadioChannelID, RTKRadioBaseMode);
		}

		/// <summary>
		/// Object.Equals treats two nulls as equal and one null as unequal, so comparing with null
		/// never throws.
		/// </summary>
		public static bool operator ==(RTCSettingsRTKRadio first, IRTCSettingsRTKRadio second)
		{
			return Object.Equals(first, second);
		}

		public static bool operator !=(RTCSettingsRTKRadio first, IRTCSettingsRTKRadio second)
		{
			return !(first == second);
		}

		public override bool Equals(object other)
		{
			return Equals(other as IRTCSettingsRTKRadio);
		}

		#region IEquatable<IRTCSettingsRTKRadio> Members

		public bool Equals(IRTCSettingsRTKRadio other)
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

			// Every member takes part. AntennaType, StationID and RTKRadioChannelID compare as
			// plain integers with no range check.
			return RTKFlags == other.RTKFlags
				&& RTKMode == other.RTKMode
				&& RTKApplication == other.RTKApplication
				&& INSMode == other.INSMode
				&& AntennaType == other.AntennaType
				&& StationID == other.StationID
				&& EnableRTKRadio == other.EnableRTKRadio
				&& RTKRadioChannelID == other.RTKRadioChannelID
				&& RTKRadioBaseMode == other.RTKRadioBaseMode;
		}

		#endregion IEquatable<IRTCSettingsRTKRadio> Members

		/// <summary>
		/// A constant hash keeps equal objects on equal hashes even though every property is
		/// settable. All instances share one bucket in hashed collections.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}
	}
}
#pragma warning restore 1591
