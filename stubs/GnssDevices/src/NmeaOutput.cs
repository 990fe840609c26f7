// Stand-in for a GNSS receiver's NMEA 0183 output: builds one epoch of GGA, GSA, GSV, RMC, VTG and
// ZDA sentences (GPS talker, NMEA 4.10 GSA with its system ID field) for a position and sky.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace GnssDevices
{
    internal static class NmeaOutput
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static List<string> Epoch(double latitude, double longitude, double height, Sky sky, DateTime utc)
        {
            var list = new List<string>();
            string time = utc.ToString("HHmmss.ff", Inv);
            string lat = Angle(Math.Abs(latitude), 2) + "," + (latitude < 0 ? "S" : "N");
            string lon = Angle(Math.Abs(longitude), 3) + "," + (longitude < 0 ? "W" : "E");
            int used = sky.Satellites.Count;

            list.Add(Sentence(string.Format(Inv, "GPGGA,{0},{1},{2},{3},{4:00},{5:0.0},{6:0.000},M,0.0,M,,",
                time, lat, lon, used >= 4 ? 1 : 0, used, sky.HDOP, height)));

            var gsa = new StringBuilder("GPGSA,A," + (used >= 4 ? "3" : "1"));
            for (int i = 0; i < 12; i++)
            {
                gsa.Append(',');
                if (i < used)
                {
                    gsa.Append(sky.Satellites[i].Prn.ToString("00", Inv));
                }
            }
            gsa.AppendFormat(Inv, ",{0:0.0},{1:0.0},{2:0.0},1", sky.PDOP, sky.HDOP, sky.VDOP);
            list.Add(Sentence(gsa.ToString()));

            // Four satellites to a GSV sentence; the last one carries the rest.
            int count = Math.Max(1, (used + 3) / 4);
            for (int m = 0; m < count; m++)
            {
                var gsv = new StringBuilder(string.Format(Inv, "GPGSV,{0},{1},{2:00}", count, m + 1, used));
                for (int i = m * 4; i < Math.Min(used, m * 4 + 4); i++)
                {
                    var sv = sky.Satellites[i];
                    gsv.AppendFormat(Inv, ",{0:00},{1:00},{2:000},{3:00}", sv.Prn, sv.ElevationDeg, sv.AzimuthDeg, sv.Snr);
                }
                list.Add(Sentence(gsv.ToString()));
            }

            // Speed and course are always 0.0 here, and the VTG line below is fixed; a real
            // receiver puts its measured speed over ground and course in both.
            list.Add(Sentence(string.Format(Inv, "GPRMC,{0},{1},{2},{3},0.0,0.0,{4},,,A",
                time, used >= 4 ? "A" : "V", lat, lon, utc.ToString("ddMMyy", Inv))));
            list.Add(Sentence("GPVTG,0.0,T,,M,0.0,N,0.0,K,A"));
            list.Add(Sentence(string.Format(Inv, "GPZDA,{0},{1:00},{2:00},{3:0000},00,00",
                time, utc.Day, utc.Month, utc.Year)));
            return list;
        }

        // ddmm.mmmmm (or dddmm.mmmmm) from decimal degrees.
        private static string Angle(double degrees, int degreeDigits)
        {
            int whole = (int)degrees;
            double minutes = (degrees - whole) * 60.0;
            return whole.ToString(new string('0', degreeDigits), Inv) + minutes.ToString("00.00000", Inv);
        }

        public static string Sentence(string body)
        {
            byte sum = Checksums.SimpleXORByte(Encoding.ASCII.GetBytes(body));
            return "$" + body + "*" + sum.ToString("X2", Inv) + "\r\n";
        }
    }
}
