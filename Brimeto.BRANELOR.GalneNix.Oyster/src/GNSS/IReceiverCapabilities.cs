using System;
using System.Collections.ObjectModel;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;


namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// Bit flags and levels used to decode the uint masks in IReceiverCapabilities. Within each
    /// nested class every value is a single bit, so flags combine with | and are tested with &amp;.
    /// </summary>
    static public class ReceiverCapabilitiesConstants
    {
        /// <summary>
        /// Accuracy level of the base engine
        /// </summary>
        public enum AccuracyLevel
        {
            /// <summary>
            /// The accuracy level could not be determined.
            /// </summary>
            Unknown,
            Metre,
            Submetre,
            Decimetre,
            Centimetre
        }

        /// <summary>
        /// Known frequencies
        /// </summary>
        public static class FrequencyBands
        {
            /// <summary>
            /// Frequency band bits for SupportedFrequencyBands. For example, L1 | L2 gives 0x3, a
            /// dual-band GPS receiver.
            /// </summary>
            public const int L1 = 0x00000001;
            public const int L2 = 0x00000002;
            public const int L5 = 0x00000004;
            public const int E1 = 0x00000008;
            public const int E5B = 0x00000010;
            public const int E5AB = 0x00000020;
            public const int E6 = 0x00000040;
            public const int B1 = 0x00000080;
            public const int B2 = 0x00000100;
            public const int B3 = 0x00000200;
        }

        /// <summary>
        /// Known frequency types
        /// </summary>
        public static class FrequencyType
        {
            /// <summary>
            /// Single- or dual-frequency capability bits.
            /// </summary>
            public const int Single = 0x00000001;
            public const int Dual = 0x00000002;
        }

        /// <summary>
        /// Known GNSS's
        /// </summary>
        public static class GNSS
        {
            /// <summary>
            /// Constellation bits for SupportedGNSS.
            /// </summary>
            public const int GPS            = 0x00000001;
            public const int SBAS           = 0x00000002;
            public const int GLONASS        = 0x00000004;
            public const int Galileo        = 0x00000008;
            public const int BeiDou         = 0x00000010;
            public const int QZSS           = 0x00000020;
            public const int Luch           = 0x00000040; /* Luch is the Russian SBAS */
            /// <summary>
            /// Default is GPS | SBAS (0x1 | 0x2 = 0x3), not a separate constellation.
            /// </summary>
            public const int Default        = 0x00000003;
        }

        /// <summary>
        /// Known OmniSTAR services
        /// </summary>
        public static class OmniSTARServices
        {
            /// <summary>
            /// OmniSTAR service bits, one per service. They are distinct from OmniSTARServiceType,
            /// which is a plain enum.
            /// </summary>
            public const int VBS = 0x0001;
            public const int XP = 0x0002;
            public const int HP = 0x0004;
            public const int G2 = 0x0008;
        }

        /// <summary>
        /// Known signal types
        /// </summary>
        public static class SignalTypes
        {
			// GPS
			// L1
			public const int CA = 0x00000001;
			/// <summary>
			/// GPS L1 P-code signal.
			/// </summary>
			public const int P = 0x00000002;

			// L2
			public const int L2C_CM = 0x00000004;
			/// <summary>
			/// The L2C signal bits are for CM only, CL only, and CM and CL combined.
			/// </summary>
			public const int L2C_CL = 0x00000008;
			public const int L2C_CMCL = 0x00000010;

			// L5
			public const int L5_I = 0x00000020;
			public const int L5_Q = 0x00000040;
			public const int L5_IQ = 0x00000080;

			// GLONASS
			// G1
			public const int Y = 0x00000100;

			// G2
			public const int M = 0x00000200;

			// Galileo
			// E1
			public const int BPSK10_PD = 0x00000400;
			/// <summary>
			/// The Galileo E1 and E5 signal bits are for pilot and data combined (PD), pilot only
			/// (P) and data only (D).
			/// </summary>
			public const int BPSK10_P = 0x00000800;
			public const int BPSK10_D = 0x00001000;
			public const int AltBOC_Comp_PD = 0x00002000;
			public const int AltBOC_Comp_P = 0x00004000;
			public const int AltBOC_Comp_D = 0x00008000;
			public const int AltBOC_PD = 0x00010000;

			// E5
			public const int L1EnhancedXCorr = 0x00020000;
			/// <summary>
			/// Enhanced cross-correlation tracking bits for L1 and L2.
			/// </summary>
			public const int L2EnhancedXCorr = 0x00040000;

			// E6
			public const int BOC_PD	 = 0x00080000;
			/// <summary>
			/// BOC_P shares the value 0x00080000 with BOC_PD, so a mask test cannot tell the two
			/// apart. Every bit from BOC_D upward is distinct.
			/// </summary>
			public const int BOC_P = 0x00080000;
			public const int BOC_D	 = 0x00100000;

			/// <summary>
			/// MBOC signal bits for pilot and data combined, pilot only, and data only.
			/// </summary>
			public const int MBOC_PD = 0x00200000;
			public const int MBOC_P = 0x00400000;
			public const int MBOC_D = 0x00800000;

			// Beidou
			// B1
			public const int BPSK2_B1 = 0x01000000;
			/// <summary>
			/// A second B1 signal bit, separate from BPSK2_B1.
			/// </summary>
			public const int BPSK2_B1_2	= 0x02000000;
			// B2
			public const int BPSK2_B2 = 0x04000000;
			// B3
			public const int BPSK10_B3 = 0x08000000;
		}
    }

    /// <summary>
    /// L-Band correction services as flags; Both is OmniSTAR | RTX, which is 0x3.
    /// </summary>
    [Flags]
    public enum LBandType
    {
        /// <summary>
        /// No L-Band service.
        /// </summary>
        None = 0x0000,
        OmniSTAR = 0x0001,
        RTX = 0x0002,
        Both = OmniSTAR | RTX
    }

    /// <summary>
    /// Receiver capabilities interface for BD 970, BD 980, SPS855, etc.
    /// </summary>
    public interface IReceiverCapabilities : IDeviceCapabilities
    {
        /// <summary>
        /// The receiver has a controlable power level
        /// </summary>
        /// <value>
        /// <c>true</c> if [power level capable]; otherwise, <c>false</c>.
        /// </value>
        bool PowerLevelCapable { get; }

        /// <summary>
        /// The receiver has a smart battery
        /// </summary>
        /// <value>
        /// <c>true</c> if [has smart battery]; otherwise, <c>false</c>.
        /// </value>
        bool HasSmartBattery { get; }

        /// <summary>
        /// The receiver has an internal antenna
        /// </summary>
        /// <value>
        /// <c>true</c> if [has internal antenna]; otherwise, <c>false</c>.
        /// </value>
        bool HasInternalAntenna { get; }

        /// <summary>
        /// The receiver has an external antenna
        /// </summary>
        /// <value>
        /// <c>true</c> if [has external antenna]; otherwise, <c>false</c>.
        /// </value>
        bool HasExternalAntenna { get; }

        /// <summary>
        /// The receiver has Bluetooth
        /// </summary>
        /// <value>
        /// <c>true</c> if [bluetooth capable]; otherwise, <c>false</c>.
        /// </value>
        bool BluetoothCapable { get; }

        /// <summary>
        /// The receiver has can be reset
        /// </summary>
        /// <value>
        /// <c>true</c> if [reset capable]; otherwise, <c>false</c>.
        /// </value>
        bool ResetCapable { get; }

        /// <summary>
        /// A reset of the receiver requires a reconnect
        /// </summary>
        /// <value>
        /// <c>true</c> if [reset requires reconnect]; otherwise, <c>false</c>.
        /// </value>
        bool ResetRequiresReconnect { get; }

        /// <summary>
        /// The interval to wait after a reset
        /// </summary>
        /// <value>
        /// The reset wait interval in seconds.
        /// </value>
        uint ResetWaitIntervalSecs { get; }

        /// <summary>
        /// The receiver has configuration capability
        /// </summary>
        /// <value>
        /// <c>true</c> if [configuration capable]; otherwise, <c>false</c>.
        /// </value>
        bool ConfigurationCapable { get; }

        /// <summary>
        /// Connected Port
        /// </summary>
        ReceiverPort ConnectedPort { get; }

        /// <summary>
        /// List of valid ReceiverPorts which can be used for connection.
        /// </summary>
        ReadOnlyCollection<ReceiverPort> ReceiverPorts { get; }

        /// <summary>
        /// The base engine's accuracy
        /// </summary>
        /// <value>
        /// The accuracy level.
        /// </value>
        ReceiverCapabilitiesConstants.AccuracyLevel AccuracyLevel { get; }

        /// <summary>
        /// Supported GNSS's (GPS, SBAS, GLONASS, GALILEO, ...)
        /// </summary>
        /// <value>
        /// The supported GNSS.
        /// </value>
        uint SupportedGNSS { get; }

        /// <summary>
        /// Supported Frequency Bands (L1, L2, L5 ...)
        /// </summary>
        /// <value>
        /// The supported frequnecy bands.
        /// </value>
        uint SupportedFrequencyBands { get; }

        /// <summary>
        /// The RTX Service is supported (both RTX and RTX LBand)
        /// </summary>
        bool RTXCapable { get; }

        /// <summary>
        /// Supported L-Band services (OmniStar, RTX  ...)
        /// </summary>
        uint SupportedLBand { get; }

        /// <summary>
        /// The receiver supports L-Band
        /// </summary>
        /// <value>
        ///   <c>true</c> if [l band capable]; otherwise, <c>false</c>.
        /// </value>
        bool LBandCapable { get; }

        /// <summary>
        /// The receiver supports OmniStar L-Band
        /// </summary>
        bool OmniSTARLBandCapable { get; }

        /// <summary>
        /// The receiver supports RTX L-Band
        /// </summary>
        /// <value>
        ///   <c>true</c> if [L band capable]; otherwise, <c>false</c>.
        /// </value>
        bool RTXLBandCapable { get; }
    }
}
