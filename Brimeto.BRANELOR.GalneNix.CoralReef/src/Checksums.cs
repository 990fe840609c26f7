namespace Brimeto.BRANELOR.GalneNix.CoralReef
{
    /// <summary>
    /// Frame checksums: the additive sum (DCOL, SiRF) and the XOR byte (NMEA).
    /// </summary>
    public static class Checksums
    {
        /// <summary>
        /// Sum of count bytes from start. With twosComplement set the negated sum is returned, so
        /// that adding it to the data's sum gives zero.
        /// </summary>
        public static int SimpleAdditive(byte[] data, int start, int count, bool twosComplement)
        {
            int sum = 0;
            for (int i = start; i < start + count; i++)
            {
                sum += data[i];
            }

            return twosComplement ? -sum : sum;
        }

        /// <summary>
        /// XOR of all bytes, as in an NMEA sentence's "*hh" checksum.
        /// </summary>
        public static byte SimpleXORByte(byte[] data)
        {
            return SimpleXORByte(data, 0, data.Length);
        }

        public static byte SimpleXORByte(byte[] data, int start, int count)
        {
            byte result = 0;
            for (int i = start; i < start + count; i++)
            {
                result ^= data[i];
            }

            return result;
        }
    }
}
