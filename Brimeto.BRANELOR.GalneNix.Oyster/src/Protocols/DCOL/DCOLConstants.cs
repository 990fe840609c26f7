//
//  DCOLConstants.cs
//  Oyster
//
//  Description: Byte definitions for DCOL protocol
//

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    public static class DCOLConstants
    {
        public static class Markers
        {
            public const byte STX = 0x2;
            public const byte ETX = 0x3;

            public const byte ENQ = 0x5;
            public const byte ACK = 0x6;

            public const byte ENQ2 = 0x7;
            public const byte ACK2 = 0x8;

            public const byte DLE = 0x10;
            public const byte NAK = 0x15;
        }

        // system types defined in DCOL
        public enum DCOLSystemType
        {
            GPS = 0,
            SBAS,
            GLONASS,
            Galileo,
            QZSS,
            BeiDouPreICD,
            OmniSTAR,
            /// <summary>
            /// Members from SBAS onward take implicit sequential values (BeiDouICD = 7,
            /// TerraliteXPS = 8, IRNSS = 9, BeiDou = 10). Inserting or reordering a member shifts
            /// every later code.
            /// </summary>
            BeiDouICD,

            TerraliteXPS,
            IRNSS, //Although there's such a thing in DCOL, IRNSS is NOT SUPPORTED in Oyster Mobile SDK 8.2
            BeiDou,

            Unknown = 0xFF
        }

        // system types defined in GSOF
        public enum GSOFSystemType
        {
            GPS = 0,
            SBAS = 1,
            GLONASS = 2,
            Galileo = 3,
            QZSS = 4,
            BeiDou = 5,

            // external correctors require special treatment and require old system types for backwoard compatibility
            OmniSTAR = 10
        }

        // convenience methods to convert from these defs to valid GNSSSystem types
        static public GNSS.GNSSType ToGNSSSystem(GSOFSystemType system)
        {
            switch (system)
            {
                case GSOFSystemType.GPS:
                    return GNSS.GNSSType.GPS;

                case GSOFSystemType.SBAS:
                    return GNSS.GNSSType.SBAS;

                case GSOFSystemType.GLONASS:
                    return GNSS.GNSSType.GLONASS;

                case GSOFSystemType.Galileo:
                    return GNSS.GNSSType.Galileo;

                case GSOFSystemType.QZSS:
                    return GNSS.GNSSType.QZSS;

                case GSOFSystemType.BeiDou:
                    return GNSS.GNSSType.BeiDou;

                // although these are not standard GNSS constellations, we need to convert
                case GSOFSystemType.OmniSTAR:
                    return GNSS.GNSSType.OmniSTAR;

                default:
                    return GNSS.GNSSType.Invalid;
            }
        }

        static public GNSS.GNSSType ToGNSSSystem(DCOLSystemType system)
        {
            switch (system)
            {
                case DCOLSystemType.GPS:
                    return GNSS.GNSSType.GPS;

                case DCOLSystemType.SBAS:
                    return GNSS.GNSSType.SBAS;

                case DCOLSystemType.GLONASS:
                    return GNSS.GNSSType.GLONASS;

                case DCOLSystemType.Galileo:
                    return GNSS.GNSSType.Galileo;

                case DCOLSystemType.QZSS:
                    return GNSS.GNSSType.QZSS;

                // All three BeiDou codes collapse to one BeiDou type, so callers cannot tell them
                // apart after conversion.
                case DCOLSystemType.BeiDouPreICD:
                case DCOLSystemType.BeiDouICD:
                case DCOLSystemType.BeiDou:
                    return GNSS.GNSSType.BeiDou;

                // although these are not standard GNSS constellations, we need to convert
                case DCOLSystemType.OmniSTAR:
                    return GNSS.GNSSType.OmniSTAR;

                // TerraliteXPS, IRNSS, Unknown (0xFF) and any undefined value all reach here and
                // return Invalid.
                default:
                    return GNSS.GNSSType.Invalid;
            }
        }
    }
}
