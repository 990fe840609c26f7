using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary> 
    /// Of those chipsets/receiver that are officially supported (Oyster is
    /// designed to communicate with), only those listed below are currently
    /// explicitly detected and recognised.
    /// </summary>
    public static class SiRFSupportInfo
    {
        #region Supported Chipset/Receiver Definitions       
        /// <summary> Supported chipsets </summary>
        public static class Chipsets
        {
            /// <summary> GW3 - SiRFStar III Chipset </summary>
            public const string SiRFStarIII = "GSW3"; 
            /// <summary> GD4 - SiRFStar IV Chipset </summary>
            public const string SiRFStarIV = "GSD4";
        }
        
        /// <summary> Supported receivers </summary>
        public static class Receivers
        {
            /// <summary> Pathfinder XB </summary>
            public const string PathfinderXB = "#8762#";
            /// <summary> (Original) Nomad (realtimemonitor1.txt) </summary>
            public const string NomadOriginal = "#8763#";
            /// <summary> Yuma </summary>
            public const string Yuma = "#8766#";
            /// <summary> AG342-S(6300)/AG335-S(6350) </summary>
            public const string JunoSeriesS = "#9801#";
            /// <summary> AG336(GB0000)/AG337(GR0000) </summary>
            public const string Nomad = "#9802#";
            /// <summary> AG344(AB0000) </summary>
            public const string Nomad900G = "#9803#";
            /// <summary> Juno 3(CB00000)/AG338-3(CB00100) </summary>
            public const string JunoSeries3 = "#9804#";
            /// <summary> Juno 3E(CB00200) </summary>
            public const string Juno3E = "#9805#";
        }
        #endregion

        #region Support static data
        /// <summary>
        /// The chipset order decides the result when a version string contains more than one
        /// chipset code, because the first match wins.
        /// </summary>
        static SiRFSupportInfo()
        {
            _supportedChipsets = new string[]
            {
                Chipsets.SiRFStarIII,
                Chipsets.SiRFStarIV,
            }; 
            
            // Chipset codes are keys here as well, so a match on chipset alone still maps to a
            // receiver name.
            _supportedReceivers = new Dictionary<string, string>()
            {
                {Receivers.PathfinderXB, "PFXB"},
                {Receivers.Yuma, "Yuma"},
                {Receivers.JunoSeriesS, "JunoSeriesS"},
                {Receivers.NomadOriginal, "Nomad"},
                {Receivers.Nomad, "Nomad"},
                {Receivers.Nomad900G, "Nomad900G"},
                {Receivers.JunoSeries3, "JunoSeries3"},
                {Receivers.Juno3E, "JunoSeries3"},
                {Chipsets.SiRFStarIII, "SiRFStarIII"},
                {Chipsets.SiRFStarIV, "SiRFStarIV"}
            };
            
            _supportedChipsetsCollection = new System.Collections.ObjectModel.ReadOnlyCollection<string>(_supportedChipsets);
            _supportedReceiversCollection = new System.Collections.ObjectModel.ReadOnlyDictionary<string, string>(_supportedReceivers);
        }
        
        private static string[] _supportedChipsets;
        private static Dictionary<string, string> _supportedReceivers;
        
        private static ReadOnlyCollection<string> _supportedChipsetsCollection;
        private static ReadOnlyDictionary<string, string> _supportedReceiversCollection;

        /// <summary> ReadOnly collection of supported chipsets </summary>
        public static ReadOnlyCollection<string> SupportedChipsets
        {
            get
            {
                return _supportedChipsetsCollection;
            }
        }
        
        /// <summary> ReadOnly collection of supported recievers </summary>
        public static ReadOnlyDictionary<string, string> SupportedReceivers
        {
            get
            {
                return _supportedReceiversCollection;
            }
        }
        #endregion
        #region Support Methods

        //uses the version string returned by the device to determine the ReceiverID string.
        internal static bool ReceiverFromVersionString(string version, out string receiver)
        {
            receiver = null;

            //example of version string: V3.7, EP-74, 8762#

            //We need to extract '8762#' from the above example.
            //Find the index of the '#' characters.
            int startIdx = version.IndexOf('#');
            // Taking the first and last '#' means the ID is everything between them, including
            // both '#' characters.
            int endIdx = version.LastIndexOf('#');

            //extract
            string receviverId = startIdx >= 0 ? version.Substring(startIdx, endIdx - startIdx + 1) : string.Empty;

            //sanity check.
            if(_supportedReceivers.TryGetValue(receviverId, out receiver))
            {
                return true;
            }

            //we couldn't get the receiver - so we'll attempt to get by chipset..
            string chipset = null;
            ChipsetFromVersionString(version, out chipset);
            // This falls back to the chipset entries, so a device with an unknown ID but a
            // supported chipset is still accepted.
            return chipset != null && _supportedReceivers.TryGetValue(chipset, out receiver);
        }

        //uses the version string returned by the device to determine the ChipsetID string.
        internal static bool ChipsetFromVersionString(string version, out string chipsetID)
        {
            chipsetID = null;

            //We need to see if any chipsets are supported.
            foreach(string chipset in _supportedChipsets)
            {
                // A null version throws here, and the same happens in ReceiverFromVersionString.
                if(version.Contains(chipset))
                {
                    chipsetID = chipset;
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
