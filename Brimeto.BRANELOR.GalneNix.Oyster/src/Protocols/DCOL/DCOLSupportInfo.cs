using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    /// <summary>
    /// Reference the firmware for info on chipsets and firmware that are compatible with GPS+
    /// For example: JNO_R5#9804#3.00/GSW4#2.50#TRMVRSCORE3.01#9804/ALICE/REF#xx
    /// Chipsets
    ///     Juno      - Junos use the GSW3 chipset.
    ///     JunoES4
    ///     Pro3      - Pro3 units use the GSW4 chipset.
    ///     Lancelot
    ///     Spearhead
    ///     Panhead
    /// </summary>
    public static class DCOLSupportInfo
    {
        /// <summary>
        /// Chipsets
        /// </summary>
        public static class Chipsets
        {
            /// <summary>
            /// SiRF Star III
            /// </summary>
            public const string SiRFStarIII = "GSW3";

            /// <summary>
            /// SiRF Star IV
            /// </summary>
            public const string SiRFStarIV = "GSD4";
        }

        /// <summary>
        /// Receivers
        /// </summary>
        public static class Receivers
        {
            /// <summary>
            /// Path Finder XB
            /// </summary>
            public const string PathfinderXB = "#8762#";

            /// <summary>
            /// Nomad Original
            /// </summary>
            public const string NomadOriginal = "#8763#";

            /// <summary>
            /// Yuma
            /// </summary>
            public const string Yuma = "#8766#";

            /// <summary>
            /// Junos Series S
            /// </summary>
            public const string JunoSeriesS = "#9801#"; //older range of Junos

            /// <summary>
            /// Nomads Series S
            /// </summary>
            public const string Nomad = "#9802#"; //Nomad 2.50 S xxxxx

            /// <summary>
            /// Nomad 900G Series S
            /// </summary>
            public const string Nomad900G = "#9803#"; //Nomad 900G

            /// <summary>
            /// Junos Series 3
            /// </summary>
            public const string JunoSeries3 = "#9804#"; //older range of Juno Series 3s

            /// <summary>
            /// Junos Series E
            /// </summary>
            public const string Juno3E = "#9805#"; //Juno Series E
        }

        //collated detail internal bits
        private static string[] _supportedChipsets = { Chipsets.SiRFStarIII, Chipsets.SiRFStarIV };
        private static Dictionary<string, string> _supportedReceivers = new Dictionary<string, string>();

        //public accessors
        private static ReadOnlyCollection<string> _supportedChipsetsCollection;
        private static ReadOnlyDictionary<string, string> _supportedReceiversCollection;

        /// <summary>
        /// Constructor
        /// </summary>
        static DCOLSupportInfo()
        {
            _supportedReceivers.Add(Receivers.PathfinderXB, "PFXB");
            _supportedReceivers.Add(Receivers.Yuma, "Yuma");
            _supportedReceivers.Add(Receivers.JunoSeriesS, "JunoSeriesS");
            _supportedReceivers.Add(Receivers.NomadOriginal, "Nomad");
            // Two codes map to "Nomad" and two to "JunoSeries3", so mapped names are not unique
            // and cannot be reversed to a code.
            _supportedReceivers.Add(Receivers.Nomad, "Nomad");
            _supportedReceivers.Add(Receivers.Nomad900G, "Nomad900G");
            _supportedReceivers.Add(Receivers.JunoSeries3, "JunoSeries3");
            _supportedReceivers.Add(Receivers.Juno3E, "JunoSeries3");
            // Chipset IDs share this dictionary with the receiver codes; this is what lets the
            // chipset fallback in ReceiverFromVersionString resolve a name.
            _supportedReceivers.Add(Chipsets.SiRFStarIII, "SiRFStarIII");
            _supportedReceivers.Add(Chipsets.SiRFStarIV, "SiRFStarIV");

            _supportedChipsetsCollection = new ReadOnlyCollection<string>(_supportedChipsets);
            // The dictionary is built once, in the static constructor, and is exposed read-only so
            // callers cannot alter the lookup tables.
            _supportedReceiversCollection = new ReadOnlyDictionary<string, string>(_supportedReceivers);
        }

        /// <summary>
        /// Accessors for supported chipsets
        /// </summary>
        public static ReadOnlyCollection<string> SupportedChipsets { get { return _supportedChipsetsCollection; } }

        /// <summary>
        /// Accessor for supported receivers
        /// </summary>
        public static ReadOnlyDictionary<string,string> SupportedReceivers { get { return _supportedReceiversCollection; } }

        /// <summary>
        /// Checks a version string for the receiver details
        /// </summary>
        /// <param name="version">The version string to be checked</param>
        /// <param name="receiver">The receiver string, if the version string contains it</param>
        /// <returns>True if the version string contains a receiver</returns>
        internal static bool ReceiverFromVersionString(string version, out string receiver)
        {
            receiver = null;
            //search within the version for the receiver string
            int hashIndex = version.IndexOf('#');
            int hashIndex2 = version.IndexOf('#', hashIndex + 1);
            // At least two '#' characters are needed. The receiver code is taken between the
            // first two; if it is not found, the chipset fallback below is used.
            if (hashIndex >= 0 && hashIndex2 > hashIndex)
            {
                var receiverCode = version.Substring(hashIndex, hashIndex2 - hashIndex + 1);
                if (_supportedReceivers.TryGetValue(receiverCode, out receiver))
                {
                    return true;
                }
            }
            string chipset = null;
            if (!ChipsetFromVersionString(version, out chipset))
            {
                return false;
            }
            // If no receiver code matches, the first supported chipset found in the string decides
            // the result.
            return _supportedReceivers.TryGetValue(chipset, out receiver);
        }

        /// <summary>
        /// Checks the version string for the chipset details
        /// </summary>
        /// <param name="version">The version string to be checked</param>
        /// <param name="chipsetID">The chipset string if the version string contains it</param>
        /// <returns>True if the version string contains a chipset</returns>
        internal static bool ChipsetFromVersionString(string version, out string chipsetID)
        {
            chipsetID = null;
            // Matching is an ordered substring test, so GSW3 is checked before GSD4; a version
            // string containing both reports GSW3.
            foreach (var val in _supportedChipsets)
            {
                if (version.Contains(val))
                {
                    chipsetID = val;
                    return true;
                }
            }
            return false;
        }

    }
}
