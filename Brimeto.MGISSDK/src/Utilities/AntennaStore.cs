/*
 * Loads antenna definitions and measurement methods from two INI-style text files in a shared
 * configuration folder, and maps receiver names to default antenna settings. Each lookup opens a
 * fresh StreamReader through the two virtual reader methods, scans for a section header, then
 * collects key=value lines until the next line starting with '['. GetAntennaDefinitionsForReceiver
 * takes a list of antenna section names from one file and reads those sections from antenna.ini.
 * When CacheConfigurationData is true it keeps that list, and from then on GetAntennaDefinition
 * and GetMeasurementMethod search only the kept list instead of the files. Results come back as
 * AntennaDefinition and MeasurementMethod values, with null for anything not found or not
 * parsable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Brimeto.MGISSDK.Utilities
{
    public class AntennaStore
    {
        /// <summary>
        /// Folder containing all antenna related files
        /// </summary>
        public static string ConfigurationFolder = string.Empty;
        /// <summary>
        /// Read only when a receiver list is built, so turning it on does not affect earlier
        /// lookups. Turning it off later does not clear a list already kept.
        /// </summary>
        public static bool CacheConfigurationData = false;

        private const string AntennaIni = "antenna.ini";
        private const string ReceiverantennaIni = "receiverantenna.ini";
        /// <summary>
        /// Holds the definitions from the last GetAntennaDefinitionsForReceiver call made while
        /// caching was on. While it is non-null it replaces file reads in GetAntennaDefinition and
        /// GetMeasurementMethod, even for codes not in it.
        /// </summary>
        private List<AntennaDefinition> _cache = null;
        /// <summary>
        /// Receiver name the kept list belongs to. A call with any other name rereads the files
        /// and, with caching on, replaces the list.
        /// </summary>
        private string _cacheReceiverName = string.Empty;

        #region Public methods
        /// <summary>
        /// Returns null, after a debug log, when the folder is unset or the file is missing.
        /// Otherwise the caller gets an open reader and must dispose it. Being virtual, it lets a
        /// subclass supply the text from another source.
        /// </summary>
        public virtual StreamReader GetAntennaIniStreamReader()
        {
            if (string.IsNullOrEmpty(ConfigurationFolder))
            {
                Log.Instance.Debug("AntennaStore.ConfigurationFolder not set");
                return null;
            }
            string antennaFileName = Path.Combine(ConfigurationFolder, AntennaIni);
            if (!File.Exists(antennaFileName))
            {
                Log.Instance.DebugFormat("ConfigurationFolder [{0}] or files do not exist.", ConfigurationFolder);
                return null;
            }
            return new StreamReader(antennaFileName);
        }
        /// <summary>
        /// Same contract as GetAntennaIniStreamReader, for the receiver-to-antenna mapping file.
        /// </summary>
        public virtual StreamReader GetReceiverAntennaIniStreamReader()
        {
            if (string.IsNullOrEmpty(ConfigurationFolder))
            {
                Log.Instance.Debug("AntennaStore.ConfigurationFolder not set");
                return null;
            }
            string receiverantennaFileName = Path.Combine(ConfigurationFolder, ReceiverantennaIni);
            if (!File.Exists(receiverantennaFileName))
            {
                Log.Instance.DebugFormat("ConfigurationFolder [{0}] or files do not exist.", ConfigurationFolder);
                return null;
            }
            return new StreamReader(receiverantennaFileName);
        }

        public ReadOnlyCollection<AntennaDefinition> GetAntennaDefinitionsForReceiver(string receiverName)
        {
            #region possibly already cached in memory
            if ((_cache != null) && (_cacheReceiverName == receiverName)) return _cache.AsReadOnly();
            #endregion

            List<AntennaDefinition> adList = new List<AntennaDefinition>();

            StreamReader antennaIni = GetAntennaIniStreamReader();
            StreamReader receiverAntennaIni = GetReceiverAntennaIniStreamReader();
            // Both files are required. With either one missing the result is empty and nothing is
            // cached.
            if ((antennaIni == null) || (receiverAntennaIni == null))
            {
                return adList.AsReadOnly();
            }

            using (StreamReader antennaIniStreamReader = antennaIni)
            {
                using (StreamReader receiverantennaIniStreamReader = receiverAntennaIni)
                {
                    List<string> antennaNames;
                    // With no receiver name, the antenna names come from the [Mapping] section of
                    // antenna.ini itself. Otherwise they come from the receiver's own section in
                    // the receiver file.
                    if (string.IsNullOrEmpty(receiverName))
                    {
                        antennaNames = GetAntennaNames(antennaIni, "[Mapping]");

                        // trim default flag from its name
                        for (int i = 0; i < antennaNames.Count; i++)
                        {
                            // GetAntennaNames has already dropped any ',default=' tail, and this
                            // also cuts at the first remaining comma, so 'Foo,x' becomes 'Foo'. A
                            // comma at position 0 leaves the name unchanged.
                            int lastIndex = antennaNames[i].IndexOf(',');
                            // The cut stops at the comma.
                            if (lastIndex > 0) antennaNames[i] = antennaNames[i].Substring(0, lastIndex);

                        }
                    }
                    else
                    {
                        // The bracketed name is matched with Contains, so the header may sit
                        // anywhere within a line.
                        antennaNames = GetAntennaNames(receiverAntennaIni, string.Format("[{0}]", receiverName));
                    }

                    // An empty name list returns early, so it is never cached and the files are
                    // read again on the next call.
                    if (antennaNames.Count == 0) return adList.AsReadOnly();

                    // When the names came from [Mapping], this continues reading antenna.ini from
                    // where the name scan left it. In the receiver case, antenna.ini is still
                    // unread and is scanned from the start.
                    adList = ReadAntennaDefinitions(antennaIni, antennaNames);
                }
            }

            if (CacheConfigurationData)
            {
                _cache = adList;
                _cacheReceiverName = receiverName;
            }
            return adList.AsReadOnly();
        }

        public MeasurementMethod? GetMeasurementMethod(string antennaCode, string methodCode)
        {
            // With a kept list, the method code is a zero-based index into the antenna's parsed
            // methods, so '1' picks the second entry. A non-numeric, negative or too large code
            // gives null.
            if (_cache != null)
            {
                foreach (AntennaDefinition ad in _cache)
                {
                    if (ad.CharCode == antennaCode)
                    {
                        int methodIndex = -1;
                        try { methodIndex = int.Parse(methodCode); }
                        catch (Exception) { }
                        if ((methodIndex < 0) 
                            || (methodIndex >= ad.MeasurementMethods.Count()))
                        {
                            return null;
                        }
                        return ad.MeasurementMethods[methodIndex];
                    }
                }
                return null;
            }

            // Without a kept list, the file is scanned first for a line starting with
            // CharCode=<code>. The scan then looks for a MeasMethod<code> line before the next
            // header, so the method line must follow the CharCode line in that section.
            string antCode = string.Format("CharCode={0}", antennaCode);

            StreamReader antennaIni = GetAntennaIniStreamReader();
            if (antennaIni == null)
            {
                return null;
            }

            using (StreamReader file = antennaIni)
            {
                #region Find antenna characters
                string line = null;
                bool foundAntenna = false;
                while ((line = file.ReadLine()) != null)
                {
                    if (line.StartsWith(antCode))
                    {
                        foundAntenna = true;
                        break;
                    }
                }
                if (!foundAntenna)
                {
                    return null;
                }
                #endregion

                #region Find Measurement Method
                antCode = string.Format("MeasMethod{0}", methodCode);
                while ((line = file.ReadLine()) != null)
                {
                    // Reaching the next header means the antenna's section holds no matching
                    // method line.
                    if (line.StartsWith("["))
                    {
                        return null; // couldn't find it anywhere!
                    }
                    if (line.StartsWith(antCode))
                    {
                        // Only lines that split into exactly two parts on '=' are used, and other
                        // lines are skipped. A value that GetMethodFromString cannot parse returns
                        // null at once.
                        string[] properties = line.Split("=".ToCharArray());
                        if (properties.Count() == 2)
                        {
                            return GetMethodFromString(properties[1]);
                        }
                    }
                }
                #endregion
            }
            return null;
        }

        /// <summary>
        /// Gets an AntennaDefinition from a list of all known antenna definitions.
        /// </summary>
        /// <param name="antennaCode">Unique character code of the antenna</param>
        /// <returns>AntennaDefinition that matches given character code or null</returns>
        public AntennaDefinition? GetAntennaDefinition(string antennaCode)
        {
            #region look in the already cached memory
            // With a kept list only that list is searched. A code outside the chosen receiver's
            // list gives null here even if antenna.ini holds it.
            if (_cache != null)
            {
                foreach (AntennaDefinition ad in _cache)
                {
                    if (ad.CharCode == antennaCode) return ad;
                }
                return null;
            }
            #endregion

            string antCode = string.Format("CharCode={0}", antennaCode);

            StreamReader antennaIni = GetAntennaIniStreamReader();
            if (antennaIni == null)
            {
                return null;
            }

            List<string> properties = new List<string>();
            using (StreamReader file = antennaIni)
            {
                #region read all properties under the antenna name that matches antennaCode
                string line = null;
                bool foundAntenna = false;
                string antennaName = string.Empty;
                // Lines are gathered per section and cleared at each header. When the CharCode
                // line is found, the list holds the lines above it in that section, and the rest
                // of the section is appended next.
                while ((line = file.ReadLine()) != null)
                {
                    if (line.StartsWith("["))
                    {
                        antennaName = line.Substring(1).TrimEnd("]".ToCharArray());
                        properties.Clear();
                        continue;
                    }
                    if (line.StartsWith(antCode))
                    {
                        foundAntenna = true;
                        break;
                    }
                    properties.Add(line);
                }
                if (!foundAntenna) 
                {
                    return null;
                }

                // Stops before the next '[' line, so the reader is left on the following header.
                ReadLinesToNextSection(antennaIni, properties);
                #endregion

                return ExtractAntennaInfo(antennaName, properties);
            }
        }

        /// <summary>
        /// Gets antenna information based on current receiver based on receiver antenna ini file
        /// </summary>
        /// <param name="receiverName"></param>
        /// <param name="isLowAccuracy"></param>
        /// <param name="antennaType"></param>
        /// <param name="measurementMethod"></param>
        /// <param name="applyAntennaCorrection"></param>
        public static void GetDefaultAntennaInfo(string receiverName, bool isLowAccuracy, out string antennaType, 
            out string measurementMethod, out bool applyAntennaCorrection)
        {
            // Cases that set only the type keep these starting values, so they still report method
            // '0' with correction off.
            applyAntennaCorrection = false;
            antennaType = "E"; // No Antenna
            measurementMethod = "0"; //Center

            // Matching is exact and case-sensitive. Grouped case labels give several names one
            // result.
            switch (receiverName)
            {
                case "GeoXT 6000":
                    antennaType = "F0";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "GeoXH 6000":
                case "GeoXH 6000 (cm)":
                    antennaType = "F1";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "Geo 5T":
                    antennaType = "F2";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "GeoXT 2008/3000":
                    antennaType = "F4";
                    break;
                case "GeoXM 2008/3000":
                    antennaType = "F5";
                    break;
                case "Pro XT":
                    antennaType = "F8";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "Pro XH":
                    antennaType = "F9";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "Geo 7X":
                case "Geo 7X (H-Star)":
                case "Geo 7X (cm)":
                    antennaType = "FB";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "R4":
                    antennaType = "I4";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "R8 Model 2":
                case "R8 Model 3":
                    antennaType = "I5";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "R6":
                    antennaType = "I6";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "R6 Model 2":
                    antennaType = "I7";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "Pro 6T":
                    antennaType = "MX";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "Pro 6H":
                    antennaType = "MW";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "GeoXH 2008/3000":
                    antennaType = "XG";
                    applyAntennaCorrection = true;
                    measurementMethod = "0";
                    break;
                case "Yuma":
                case "Yuma 2":
                    antennaType = "XA";
                    break;
                case "NMEA":
                case "SiRFStar III":
                case "SiRFStar IV":
                case "ublox Neo6T":
                case "ublox Neo6P":
                case "ublox Neo7P":
                case "Juno S Series":
                case "Juno 3 Series":
                case "Juno 5 Series":
                case "Juno T41 Series":
                    antennaType = "XE";
                    break;
                case "Nomad":
                case "Nomad 900G":
                    antennaType = "XF";
                    break;
                // Unknown receiver names fall back on the accuracy flag: XE when isLowAccuracy is
                // true, FB otherwise, both with correction off.
                default:
                    if (isLowAccuracy) antennaType = "XE";
                    else antennaType = "FB";
                    break;
            }
        }
        #endregion

        #region Private methods
        
        /// <summary>
        /// Finds the first line containing the section text, then collects the values of keys
        /// starting with Ant until the next header. A ',default=' tail is dropped first, so
        /// 'Ant1=Foo,default=1' yields 'Foo'. When the section is absent, the list is empty and the
        /// reader is left at end of file.
        /// </summary>
        private List<string> GetAntennaNames(StreamReader file, string section)
        {
            List<string> antNameList = new List<string>();
            bool sectionFound = false;
            string line = null;
            while ((line = file.ReadLine()) != null)
            {
                if (line.Contains(section))
                {
                    sectionFound = true;
                    break;
                }
            }
            if (!sectionFound) return antNameList;

            // Peeking for '[' stops without consuming the next header, so a later read on the same
            // reader still sees it.
            while (file.Peek() != '[' && (line = file.ReadLine()) != null)
            {
                if (line.StartsWith("["))
                {
                    break;
                }
                int lasPos = line.IndexOf(",default=");
                if (lasPos > 0) line = line.Substring(0, lasPos); 

                string[] properties = line.Split("=".ToCharArray());
                if (properties.Count() == 2)
                {
                    if (properties[0].StartsWith("Ant")) antNameList.Add(properties[1]);
                }
            }
            return antNameList;
        }

        /// <summary>
        /// Each definition goes into the slot of its name, so the result follows antennaNames
        /// order, not file order. Names without a matching section leave null slots, which are
        /// dropped. A name repeated in antennaNames fills only its first slot, and a section
        /// repeated in the file overwrites the earlier one.
        /// </summary>
        private List<AntennaDefinition> ReadAntennaDefinitions(StreamReader file, List<string> antennaNames)
        {
            AntennaDefinition?[] arrayList = new AntennaDefinition?[antennaNames.Count];
            string line = null;
            while ((line = file.ReadLine()) != null)
            {
                if (line.StartsWith("["))
                {
                    line = line.Substring(1).TrimEnd("]".ToCharArray());
                    if (antennaNames.Contains(line))
                    {
                        List<string> properties = new List<string>();
                        // This leaves the reader on the next header, which the loop's following
                        // ReadLine then checks.
                        ReadLinesToNextSection(file, properties);

                        AntennaDefinition antennaDefinition = ExtractAntennaInfo(line, properties);

                        int index = antennaNames.IndexOf(line);
                        arrayList[index] = antennaDefinition;
                    }
                }
            }

            List<AntennaDefinition> adList = new List<AntennaDefinition>();
            foreach (AntennaDefinition? ad in arrayList)
            {
                if (ad != null) adList.Add((AntennaDefinition)ad);
            }
            return adList;
        }

        /// <summary>
        /// Appends trimmed, non-blank lines until the next line would start with '[' or the stream
        /// ends. The header itself stays unread.
        /// </summary>
        private void ReadLinesToNextSection(StreamReader file, List<string> properties)
        {
            while (file.Peek() > -1)
            {
                if (file.Peek() == '[') return; // next section
                string line = file.ReadLine().Trim();
                if (!string.IsNullOrEmpty(line)) properties.Add(line);
            }
        }

        /// <summary>
        /// Keys must match exactly with no surrounding spaces, while values are trimmed. Internal
        /// is true only for the value '1', and an unparsable Type becomes 0. Failed MeasMethod
        /// lines are dropped, so later methods move up one index for GetMeasurementMethod's cached
        /// lookup.
        /// </summary>
        private AntennaDefinition ExtractAntennaInfo(string name, List<string> properties)
        {
            AntennaDefinition antDef = new AntennaDefinition();
            antDef.Name = name;
            antDef.Internal = false;

            List<MeasurementMethod> methodList = new List<MeasurementMethod>();

            foreach (string line in properties)
            {
                // Parsing stops at the first header or empty line in the list. Lines with more
                // than one '=' are ignored.
                if (line.StartsWith("["))
                {
                    break;
                }
                if (string.IsNullOrEmpty(line))
                {
                    break;
                }

                string[] param = line.Split("=".ToCharArray());
                if (param.Count() == 2)
                {
                    if (param[0] == "Name") antDef.DisplayName = param[1].Trim();
                    else if (param[0] == "CharCode") antDef.CharCode = param[1].Trim();
                    else if (param[0] == "Internal") antDef.Internal = (param[1].Trim() == "1");
                    else if (param[0] == "Type")
                    {
                        try
                        {
                            antDef.Type = int.Parse(param[1].Trim());
                        }
                        catch (Exception)
                        {
                            antDef.Type = 0;
                        }
                    }
                    else if (param[0].StartsWith("MeasMethod"))
                    {
                        MeasurementMethod? method = GetMethodFromString(param[1]);
                        if (method != null) methodList.Add((MeasurementMethod)method);
                    }
                }
            }
            antDef.MeasurementMethods = methodList.ToArray();
            return antDef;
        }

        /// <summary>
        /// Expects four comma-separated fields: radial, vertical, tape, then a name with spaces and
        /// double quotes stripped. For example, 0.1,0.2,0.3,"Base" gives Radial 0.1, Vertical 0.2,
        /// Tape 0.3, Name Base. Numbers use the invariant culture, so '.' is the decimal mark.
        /// Fewer fields or a bad number give null, and extra fields are ignored.
        /// </summary>
        private MeasurementMethod? GetMethodFromString(string methodStr)
        {
            try
            {
                MeasurementMethod method;
                string[] parameters = methodStr.Split(",".ToCharArray());
                method.Radial = double.Parse(parameters[0], CultureInfo.InvariantCulture);
                method.Vertical = double.Parse(parameters[1], CultureInfo.InvariantCulture);
                method.Tape = double.Parse(parameters[2], CultureInfo.InvariantCulture);
                method.Name = parameters[3].Trim(" \"".ToCharArray());
                return method;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
