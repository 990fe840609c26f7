// Stand-in for a GNSS receiver's DCOL output: frames (STX, status, ID, length, payload, checksum,
// ETX; big-endian fields) and the GSOF records, option pages and status replies a receiver sends,
// all built from the stand-in's position, sky and settings.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Core;

namespace GnssDevices
{
    internal sealed class BigEndianWriter
    {
        private readonly List<byte> _bytes = new List<byte>();

        public BigEndianWriter Byte(int v) { _bytes.Add((byte)v); return this; }
        public BigEndianWriter Bytes(byte[] v) { _bytes.AddRange(v); return this; }
        public BigEndianWriter Short(int v) { var b = new byte[2]; BinaryPrimitives.WriteInt16BigEndian(b, (short)v); return Bytes(b); }
        public BigEndianWriter UInt(uint v) { var b = new byte[4]; BinaryPrimitives.WriteUInt32BigEndian(b, v); return Bytes(b); }
        public BigEndianWriter Int(int v) { var b = new byte[4]; BinaryPrimitives.WriteInt32BigEndian(b, v); return Bytes(b); }
        public BigEndianWriter Float(double v) { var b = new byte[4]; BinaryPrimitives.WriteSingleBigEndian(b, (float)v); return Bytes(b); }
        public BigEndianWriter Double(double v) { var b = new byte[8]; BinaryPrimitives.WriteDoubleBigEndian(b, v); return Bytes(b); }
        public byte[] ToArray() { return _bytes.ToArray(); }
    }

    internal static class DcolOutput
    {
        public const byte STX = 0x02, ETX = 0x03, ACK = 0x06, NAK = 0x15;

        // Option-key packets carry a two-byte length, every other packet one byte.
        public const byte OptionKeyOperation = 193;

        public static byte[] Frame(byte id, byte[] payload)
        {
            var w = new BigEndianWriter().Byte(STX).Byte(0x00).Byte(id);
            if (id == OptionKeyOperation)
            {
                w.Short(payload.Length);
            }
            else
            {
                w.Byte(payload.Length);
            }
            w.Bytes(payload);
            byte[] head = w.ToArray();
            int sum = Checksums.SimpleAdditive(head, 1, head.Length - 1, false);
            return w.Byte(sum & 0xFF).Byte(ETX).ToArray();
        }

        // One GSOF record per 0x40 packet: transmission number, page 0 of 0, then type and length.
        public static byte[] GsofPacket(int transmission, byte type, byte[] body)
        {
            var payload = new BigEndianWriter().Byte(transmission).Byte(0).Byte(0).Byte(type).Byte(body.Length).Bytes(body);
            return Frame(0x40, payload.ToArray());
        }

        public static byte[] GsofRecord(byte type, double latitude, double longitude, double height, Sky sky, DateTime utc)
        {
            int week;
            long tow;
            Sky.GpsTime(utc, out week, out tow);
            int n = sky.Satellites.Count;
            var w = new BigEndianWriter();
            switch (type)
            {
                case 1:     // position time: flags 0x0F = new position, clock fix, horizontal and height
                    return w.UInt((uint)tow).Short(week).Byte(n).Byte(n >= 4 ? 0x0F : 0x00).Byte(0).Byte(1).ToArray();
                case 2:     // latitude, longitude (radians), height above ellipsoid
                    return w.Double(latitude * Math.PI / 180).Double(longitude * Math.PI / 180).Double(height).ToArray();
                case 8:     // velocity: a stand-in that does not move
                    return w.Byte(0x01).Float(0).Float(0).Float(0).ToArray();
                case 9:
                    return w.Float(sky.PDOP).Float(sky.HDOP).Float(sky.VDOP).Float(sky.TDOP).ToArray();
                case 10:    // clock: offset and drift in ms and ppm
                    return w.Byte(0x03).Double(0).Double(0).ToArray();
                case 12:
                    {
                        // Sigmas from DOP with a 1.5 m range error.
                        double e = sky.HDOP * 1.5 / Math.Sqrt(2), u = sky.VDOP * 1.5;
                        return w.Float(sky.PDOP * 1.5).Float(e).Float(e).Float(0).Float(u).Float(e).Float(e).Float(0).Float(1).Short(1).ToArray();
                    }
                case 16:    // current time, UTC offset, flags: time and offset valid
                    return w.UInt((uint)tow).Short(week).Short(Sky.LeapSeconds).Byte(0x03).ToArray();
                case 34:
                    w.Byte(n);
                    AddSatellites(w, sky, 0, n);
                    return w.ToArray();
                case 38:    // position type: error scale, flags, age, network flags, frame, then fix type 1 (autonomous)
                    return w.Float(1).Byte(0).Byte(0).Float(0).Byte(0).Byte(0).Byte(0).Short(0).Byte(0).Int(0).Byte(0).Float(0).Byte(n >= 4 ? 1 : 0).ToArray();
                default:
                    return null;
            }
        }

        // Type 48 splits the satellites into pages of up to 24; page info is number << 4 | count.
        public static List<byte[]> GsofSatellitePages(Sky sky)
        {
            var pages = new List<byte[]>();
            int n = sky.Satellites.Count, count = Math.Max(1, (n + 23) / 24);
            for (int p = 0; p < count; p++)
            {
                int first = p * 24, take = Math.Min(24, n - first);
                var w = new BigEndianWriter().Byte(1).Byte(((p + 1) << 4) | count).Byte(Math.Max(0, take));
                AddSatellites(w, sky, first, take);
                pages.Add(w.ToArray());
            }
            return pages;
        }

        private static void AddSatellites(BigEndianWriter w, Sky sky, int first, int take)
        {
            for (int i = first; i < first + take; i++)
            {
                var sv = sky.Satellites[i];
                // GPS, flags1 0x41 = above horizon and used in the position; L1 and L2 SNR x 4.
                w.Byte(sv.Prn).Byte(0).Byte(0x41).Byte(0).Byte((int)sv.ElevationDeg).Short((int)sv.AzimuthDeg)
                 .Byte(sv.Snr * 4).Byte((sv.Snr - 6) * 4).Byte(0);
            }
        }

        // Option pages 0, 91 and 92 as RETOPT payloads; page 92 carries the RTX Standard subscription
        // (start and end as days since the GPS epoch) when there is one.
        public static byte[] OptionPage(byte page, int portId, bool loginCheck, DateTime? rtxStart = null, DateTime? rtxEnd = null)
        {
            var w = new BigEndianWriter();
            if (page < 91)
            {
                // Page 0 leads with the elevation mask (10 degrees), which also tells it from pages 91/92.
                w.Byte(10).Byte(99).Short(0).Short(100).Byte(portId).Byte(4).Byte(2);   // ..., L1/L2 operation
                for (int i = 0; i < 18; i++)
                {
                    w.Byte(1);                                                          // carrier phase .. PPS
                }
                w.UInt(64u << 20).Byte(5).Byte(0).Byte(1).Byte(0).Short(0);             // memory .. data offset
                for (int i = 0; i < 12; i++)
                {
                    w.Byte(0);                                                          // statistics .. more options 2
                }
                return w.Short(0x0100).ToArray();                                       // extended receiver ID
            }
            if (page == 91)
            {
                // Option blocks: block 0 bit 18 Bluetooth; block 1 bit 0 GLONASS, bit 11 login check
                // supported; block 2 bit 2 SBAS/QZSS. Extra firmware options 2, bit 3: RTX capable (with a
                // subscription).
                uint block1 = 1u | (loginCheck ? 1u << 11 : 0u);
                return w.Byte(91).Byte(3).Short(0).Short(0).Short(0).UInt(1u << 18).UInt(block1).UInt(1u << 2).Short(1)
                        .Bytes(new byte[6]).Byte(0).Byte(0).Byte(0).Byte(rtxEnd.HasValue ? 0x08 : 0).ToArray();
            }
            // Page 92: subscription dates (the reader counts from payload byte 3: end at +57, start at +70).
            var page2 = new byte[95];
            page2[0] = 92;
            if (rtxStart.HasValue && rtxEnd.HasValue)
            {
                BinaryPrimitives.WriteInt16BigEndian(page2.AsSpan(3 + 57), GpsDays(rtxEnd.Value));
                BinaryPrimitives.WriteInt16BigEndian(page2.AsSpan(3 + 70), GpsDays(rtxStart.Value));
            }
            return page2;
        }

        private static short GpsDays(DateTime date)
        {
            return (short)(GPSDateTime.FromUTC(date.Date, 0).TimeMS / DateTimeConstants.DayMS);
        }

        // ADSTAT: power port (battery), remaining percent, port voltages (V x 10), temperature (C + 50).
        public static byte[] ADStat(int batteryPercent)
        {
            return new BigEndianWriter().Byte(0x01).Short(batteryPercent).Short(74).Short(0).Short(0).Short(25 + 50).Short(0).ToArray();
        }

        // RECSTAT1: antenna switchable, internal antenna in use (raw, then as flags).
        public static byte[] RecStat1()
        {
            return new byte[] { 1, 0, 1, 0 };
        }
    }
}
