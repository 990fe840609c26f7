// Stand-in for a GNSS receiver's sky: the satellites a receiver stand-in tracks, their geometry and
// the dilution of precision and GPS time it reports. Everything is worked out from the satellite
// count and the clock; there is no real constellation behind it.
using System;
using System.Collections.Generic;
using Brimeto.BRANELOR.GalneNix.Oyster.Core;

namespace GnssDevices
{
    internal sealed class Satellite
    {
        public int Prn;
        public double ElevationDeg;
        public double AzimuthDeg;
        public int Snr;
    }

    internal sealed class Sky
    {
        // GPS time ran ahead of UTC by 18 seconds from 2017 on.
        public const int LeapSeconds = 18;

        public Sky(int count)
        {
            Satellites = new List<Satellite>();
            for (int i = 0; i < count; i++)
            {
                // 7 and 32 share no factor, so the PRNs are distinct for up to 32 satellites.
                var sv = new Satellite();
                sv.Prn = 1 + (i * 7) % 32;
                sv.AzimuthDeg = (20.0 + i * 360.0 / count) % 360.0;
                sv.ElevationDeg = 10 + (i * 37) % 75;
                sv.Snr = 30 + (int)(sv.ElevationDeg / 5);
                Satellites.Add(sv);
            }
            ComputeDop();
        }

        public List<Satellite> Satellites { get; private set; }

        public double PDOP { get; private set; }
        public double HDOP { get; private set; }
        public double VDOP { get; private set; }
        public double TDOP { get; private set; }

        public static void GpsTime(DateTime utc, out int week, out long timeOfWeekMs)
        {
            var time = GPSDateTime.FromUTC(utc, LeapSeconds);
            week = time.Week;
            timeOfWeekMs = time.TimeOfWeekMS;
        }

        // DOPs from the geometry: the diagonal of inverse(G^T G), G holding one row
        // (-e, -n, -u, 1) of line-of-sight components per satellite.
        private void ComputeDop()
        {
            PDOP = HDOP = VDOP = TDOP = 99.9;
            if (Satellites.Count < 4)
            {
                return;
            }
            var m = new double[4, 8];
            foreach (var sv in Satellites)
            {
                double el = sv.ElevationDeg * Math.PI / 180, az = sv.AzimuthDeg * Math.PI / 180;
                double[] g = { -Math.Cos(el) * Math.Sin(az), -Math.Cos(el) * Math.Cos(az), -Math.Sin(el), 1 };
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        m[r, c] += g[r] * g[c];
                    }
                }
            }
            for (int r = 0; r < 4; r++)
            {
                m[r, r + 4] = 1;
            }
            // Gauss-Jordan with partial pivoting on [A | I].
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 4; r++)
                {
                    if (Math.Abs(m[r, col]) > Math.Abs(m[pivot, col]))
                    {
                        pivot = r;
                    }
                }
                if (Math.Abs(m[pivot, col]) < 1e-12)
                {
                    return;
                }
                for (int c = 0; c < 8; c++)
                {
                    double t = m[col, c];
                    m[col, c] = m[pivot, c];
                    m[pivot, c] = t;
                }
                double d = m[col, col];
                for (int c = 0; c < 8; c++)
                {
                    m[col, c] /= d;
                }
                for (int r = 0; r < 4; r++)
                {
                    if (r == col)
                    {
                        continue;
                    }
                    double f = m[r, col];
                    for (int c = 0; c < 8; c++)
                    {
                        m[r, c] -= f * m[col, c];
                    }
                }
            }
            double qe = m[0, 4], qn = m[1, 5], qu = m[2, 6], qt = m[3, 7];
            HDOP = Math.Sqrt(qe + qn);
            VDOP = Math.Sqrt(qu);
            PDOP = Math.Sqrt(qe + qn + qu);
            TDOP = Math.Sqrt(qt);
        }
    }
}
