using System;
using System.Globalization;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    /// <summary>
    /// The receiver's break reply (BreakRet) read into its parts. The reply is a list of
    /// "NAME,value" fields separated by ';', e.g.
    /// "PRODUCT,R2;VERSION,5.10;COMM PORT,11;SERIAL,5534C01234;REFVER,5.10;COREVER,5.09".
    /// Unknown fields are ignored; missing versions are null and a missing port is 0.
    /// </summary>
    public class DCOLBreakInfo
    {
        public DCOLBreakInfo(string breakReply)
        {
            Port = new PortInfo(0);
            if (string.IsNullOrEmpty(breakReply))
            {
                return;
            }

            foreach (var field in breakReply.Split(';'))
            {
                int comma = field.IndexOf(',');
                if (comma < 0)
                {
                    continue;
                }

                string name = field.Substring(0, comma).Trim().ToUpperInvariant();
                string value = field.Substring(comma + 1).Trim();
                switch (name)
                {
                    case "PRODUCT":
                        ProductName = value;
                        break;
                    case "VERSION":
                        SoftwareVersion = ParseVersion(value);
                        break;
                    case "COMM PORT":
                        int portID;
                        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out portID))
                        {
                            Port = new PortInfo(portID);
                        }
                        break;
                    case "SERIAL":
                        Serial = value;
                        break;
                    case "REFVER":
                        RefVer = ParseVersion(value);
                        break;
                    case "COREVER":
                        CoreVer = ParseVersion(value);
                        break;
                }
            }
        }

        public string ProductName { get; private set; }

        public string Serial { get; private set; }

        public IVersionInfo SoftwareVersion { get; private set; }

        /// <summary>
        /// Set only on alpha/beta firmware.
        /// </summary>
        public IVersionInfo RefVer { get; private set; }

        public IVersionInfo CoreVer { get; private set; }

        /// <summary>
        /// The receiver port the reply came through.
        /// </summary>
        public PortInfo Port { get; private set; }

        private static IVersionInfo ParseVersion(string value)
        {
            double version;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out version))
            {
                return new VersionInfo(version);
            }

            return null;
        }

        public sealed class PortInfo
        {
            public PortInfo(int portID)
            {
                PortID = portID;
            }

            /// <summary>
            /// The receiver's port number (1-3 serial, 11 Bluetooth, 16 USB, ...).
            /// </summary>
            public int PortID { get; private set; }
        }
    }
}
