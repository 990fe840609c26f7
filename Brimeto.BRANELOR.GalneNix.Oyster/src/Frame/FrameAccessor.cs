/*
 * Extension methods that read typed values from a received frame's byte store and append typed
 * values to a frame being sent. Readers copy bytes starting at frame.Index and then advance Index
 * by the number of bytes consumed, so successive calls walk the store in order. Writers grow the
 * store through AddStorage and advance Index past the new bytes. Byte order is handled by
 * reversing a byte array whenever the frame's ByteOrder differs from ByteOrdering.SystemOrder,
 * because BitConverter converts in the machine's order. Most typed members funnel into a few
 * byte-array GetValue and Add overloads.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Brimeto.BRANELOR.GalneNix.CoralReef;

    public static class FrameAccessor
    {
        #region Get Members - Get members update the Index pointer following a read of the data
        /// <summary>
        /// Returns null when the frame or its store is null, without moving Index. Otherwise it
        /// copies length bytes from Index in stream order. Array.Copy throws if fewer than length
        /// bytes remain, and because Index is advanced only after the copy, a failed read leaves
        /// the position unchanged.
        /// </summary>
        public static byte[] GetValue(this IFrameReceivedData frame, int length)
        {
            if (frame == null || frame.Store() == null)
            {
                return null;
            }

            byte[] dest = new byte[length];
            Array.Copy(frame.Store(), frame.Index, dest, 0, length);
            frame.Index += length;
            return dest;
        }

        /// <summary>
        /// Same read as the overload above, but reverses the copied bytes when reverse is set. A
        /// single byte is left alone because reversing it changes nothing.
        /// </summary>
        public static byte[] GetValue(this IFrameReceivedData frame, int length, bool reverse)
        {
            if (frame == null || frame.Store() == null)
            {
                return null;
            }

            byte[] dest = new byte[length];
            Array.Copy(frame.Store(), frame.Index, dest, 0, length);
            frame.Index += length;
            if (reverse && length > 1)
            {
                Array.Reverse(dest);
            }

            return dest;
        }

        /// <summary>
        /// Reads readLength bytes into an arrayLength buffer at startIndex, in the machine's order,
        /// and fills the unused top bytes with copies of the sign bit. Sign extension assumes an
        /// 8-byte target, since remainingBytes is counted against 8 rather than arrayLength.
        /// </summary>
        public static byte[] GetValue(this IFrameReceivedData frame, int readLength, int startIndex, int arrayLength, ByteOrderType byteOrder)
        {
            if (frame == null || frame.Store() == null)
            {
                return null;
            }

            // Number of high-order bytes to fill with the sign. For a 3-byte read this is 5, so
            // the result always spans a full 8-byte value.
            int remainingBytes = 8 - readLength;
            byte[] dest = new byte[arrayLength];
            Array.Copy(frame.Store(), frame.Index, dest, startIndex, readLength);

            // The incoming bytes are reversed when byteOrder differs from the system order, as in
            // the fixed-size readers, so from here on they are in the machine's order.
            if (byteOrder != ByteOrdering.SystemOrder && readLength > 1)
            {
                Array.Reverse(dest, startIndex, readLength);
            }

            // Index advances by readLength, not arrayLength, since only readLength bytes came from
            // the stream.
            frame.Index += readLength;

            if (ByteOrdering.SystemOrder == ByteOrderType.LittleEndian)
            {
                // With startIndex 0, the last copied byte is the most significant one. Example:
                // readLength 2 giving {0x34, 0xFE}; 0xFE has bit 7 set, so bytes 2..7 become 0xFF
                // and the 64-bit value reads as -460.
                byte ls = (byte)(((dest[readLength - 1] & 0x80) == 0x80) ? 0xFF : 0x00);
                for (int i = 0; i < remainingBytes; i++)
                {
                    dest[readLength + i] = ls;
                }
            }
            else
            {
                // Here the sign is taken from the first copied byte and the first remainingBytes
                // bytes are overwritten. This covers the copied data only when startIndex equals
                // remainingBytes, so for a 6-byte read startIndex 2 leaves bytes 2..7 intact.
                byte bs = (byte)(((dest[remainingBytes] & 0x80) == 0x80) ? 0xFF : 0x00);
                for (int i = 0; i < remainingBytes; i++)
                {
                    dest[i] = bs;
                }
            }

            return dest;
        }

        public static void GetValue(this IFrameReceivedData frame, out byte[] data, int length)
        {
            data = GetValue(frame, length);
        }

        public static void GetValue(this IFrameReceivedData frame, out byte[] data, int length, bool reverse)
        {
            data = GetValue(frame, length, reverse);
        }

        /// <summary>
        /// Reads one byte straight from the store, with no null check and no reversal. The
        /// post-increment goes through the Index setter, which in FrameDataBase throws when Index
        /// would pass the end of the store.
        /// </summary>
        public static void GetValue(this IFrameReceivedData frame, out sbyte value)
        {
            byte[] dataBuffer = frame.Store();
            value = (sbyte)dataBuffer[frame.Index++];
        }

        public static void GetValue(this IFrameReceivedData frame, out byte value)
        {
            byte[] dataBuffer = frame.Store();
            value = (byte)dataBuffer[frame.Index++];
        }

        /// <summary>
        /// Reverses when the frame's order differs from the machine's, so BitConverter sees its own
        /// order. Example: a big-endian frame on a little-endian machine holding 0x01 0x02 becomes
        /// {0x02, 0x01}, which reads as 258.
        /// </summary>
        public static void GetValue(this IFrameReceivedData frame, out short value)
        {
            byte[] data = GetValue(frame, sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder);
            value = BitConverter.ToInt16(data, 0);
        }

        /// <summary>
        /// Here reverse is applied exactly as given and frame.ByteOrder is not consulted, so the
        /// caller decides the byte order of this one field.
        /// </summary>
        public static void GetValue(this IFrameReceivedData frame, out short value, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(short), reverse);
            value = BitConverter.ToInt16(data, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out ushort value)
        {
            byte[] potentiallyReversed = GetValue(frame, sizeof(ushort), ByteOrdering.SystemOrder != frame.ByteOrder);
            value = BitConverter.ToUInt16(potentiallyReversed, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out ushort value, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(ushort), reverse);
            value = BitConverter.ToUInt16(data, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out int value)
        {
            byte[] data = GetValue(frame, sizeof(int), ByteOrdering.SystemOrder != frame.ByteOrder);
            value = BitConverter.ToInt32(data, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out int value, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(int), reverse);
            value = BitConverter.ToInt32(data, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out uint value)
        {
            byte[] potentiallyReversed = GetValue(frame, sizeof(uint), ByteOrdering.SystemOrder != frame.ByteOrder);
            value = BitConverter.ToUInt32(potentiallyReversed, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out uint value, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(uint), reverse);
            value = BitConverter.ToUInt32(data, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out long value)
        {
            byte[] data = GetValue(frame, sizeof(long), ByteOrdering.SystemOrder != frame.ByteOrder);
            value = BitConverter.ToInt64(data, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out long value, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(long), reverse);
            value = BitConverter.ToInt64(data, 0);
        }

        //readLength is the number of bytes available in the stream
        //long are 8 bytes, int are 4 bytes, short are 2 bytes
        public static void GetValue(this IFrameReceivedData frame, out long value, int readLength, ByteOrderType byteOrder)
        {
            // Delegates to GetInt64Value, which sign-extends a field of readLength bytes to 64
            // bits.
            value = GetInt64Value(frame, readLength, byteOrder);
        }

        public static void GetValue(this IFrameReceivedData frame, out ulong value)
        {
            byte[] data = GetValue(frame, sizeof(ulong), ByteOrdering.SystemOrder != frame.ByteOrder);
            value = BitConverter.ToUInt64(data, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out ulong value, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(ulong), reverse);
            value = BitConverter.ToUInt64(data, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out ulong value, int readLength, ByteOrderType byteOrder)
        {
            // Goes through GetUInt64Value, which shares the sign-extending helper with the signed
            // reader.
            value = GetUInt64Value(frame, readLength, byteOrder);
        }

        public static void GetValue(this IFrameReceivedData frame, out float value)
        {
            byte[] data = GetValue(frame, sizeof(float), ByteOrdering.SystemOrder != frame.ByteOrder);
            value = BitConverter.ToSingle(data, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out float value, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(float), reverse);
            value = BitConverter.ToSingle(data, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out double value)
        {
            byte[] data = GetValue(frame, sizeof(double), ByteOrdering.SystemOrder != frame.ByteOrder);
            value = BitConverter.ToDouble(data, 0);
        }

        public static void GetValue(this IFrameReceivedData frame, out double value, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(double), reverse);
            value = BitConverter.ToDouble(data, 0);
        }

        public static byte GetValue(this IFrameReceivedData frame)
        {
            return GetByteValue(frame);
        }

        public static byte GetByteValue(this IFrameReceivedData frame)
        {
            // A one-byte read is never reversed, so the order comparison has no effect here and
            // the next byte comes back as is.
            byte[] data = GetValue(frame, sizeof(byte), ByteOrdering.SystemOrder != frame.ByteOrder);
            return data[0];
        }

        public static sbyte GetSByteValue(this IFrameReceivedData frame)
        {
            byte[] data = GetValue(frame, sizeof(sbyte), ByteOrdering.SystemOrder != frame.ByteOrder);
            return (sbyte)data[0];
        }

        public static short GetInt16Value(this IFrameReceivedData frame)
        {
            byte[] data = GetValue(frame, sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder);
            return BitConverter.ToInt16(data, 0);
        }

        /// <summary>
        /// Reverse is used to handled stupid devices
        /// </summary>
        public static short GetInt16Value(this IFrameReceivedData frame, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(short), reverse);
            return BitConverter.ToInt16(data, 0);
        }

        public static ushort GetUInt16Value(this IFrameReceivedData frame)
        {
            byte[] data = GetValue(frame, sizeof(ushort), ByteOrdering.SystemOrder != frame.ByteOrder);
            return BitConverter.ToUInt16(data, 0);
        }

        public static ushort GetUInt16Value(this IFrameReceivedData frame, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(ushort), reverse);
            return BitConverter.ToUInt16(data, 0);
        }

        public static int GetInt32Value(this IFrameReceivedData frame)
        {
            byte[] data = GetValue(frame, sizeof(int), ByteOrdering.SystemOrder != frame.ByteOrder);
            return BitConverter.ToInt32(data, 0);
        }

        /// <summary>
        /// Reverse is used to handled stupid devices
        /// </summary>
        public static int GetInt32Value(this IFrameReceivedData frame, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(int), reverse);
            return BitConverter.ToInt32(data, 0);
        }

        public static uint GetUInt32Value(this IFrameReceivedData frame)
        {
            byte[] data = GetValue(frame, sizeof(uint), ByteOrdering.SystemOrder != frame.ByteOrder);
            return BitConverter.ToUInt32(data, 0);
        }

        public static uint GetUInt32Value(this IFrameReceivedData frame, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(uint), reverse);
            return BitConverter.ToUInt32(data, 0);
        }

        public static long GetInt64Value(this IFrameReceivedData frame)
        {
            byte[] data = GetValue(frame, sizeof(long), ByteOrdering.SystemOrder != frame.ByteOrder);
            return BitConverter.ToInt64(data, 0);
        }

        public static long GetInt64Value(this IFrameReceivedData frame, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(long), reverse);
            return BitConverter.ToInt64(data, 0);
        }

        //readLength is the number of bytes available in the stream
        //long are 8 bytes, int are 4 bytes, short are 2 bytes
        public static long GetInt64Value(this IFrameReceivedData frame, int readLength, ByteOrderType byteOrder)
        {
            // Places the field so BitConverter finds the least significant byte where it expects
            // it. That is offset 0 on little-endian machines, or right-aligned in the 8-byte
            // buffer on big-endian ones. Example: readLength 4 on a big-endian machine gives
            // startIndex 4, filling bytes 4..7 and leaving bytes 0..3 for the sign fill.
            int startIndex = (ByteOrdering.SystemOrder == ByteOrderType.LittleEndian) ? 0 : 8 - readLength;
            byte[] data = GetValue(frame, readLength, startIndex, sizeof(long), byteOrder);
            return BitConverter.ToInt64(data, 0);
        }

        public static ulong GetUInt64Value(this IFrameReceivedData frame)
        {
            byte[] data = GetValue(frame, sizeof(ulong), ByteOrdering.SystemOrder != frame.ByteOrder);
            return BitConverter.ToUInt64(data, 0);
        }

        public static ulong GetUInt64Value(this IFrameReceivedData frame, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(ulong), reverse);
            return BitConverter.ToUInt64(data, 0);
        }

        //readLength is the number of bytes available in the stream
        //long are 8 bytes, int are 4 bytes, short are 2 bytes
        //readLength is the number of bytes given in the message, which tells us what format it is.
        public static ulong GetUInt64Value(this IFrameReceivedData frame, int readLength, ByteOrderType byteOrder)
        {
            // Same placement and same helper as GetInt64Value, so short fields are filled out to 8
            // bytes with copies of their top bit.
            int startIndex = (ByteOrdering.SystemOrder == ByteOrderType.LittleEndian) ? 0 : 8 - readLength;
            byte[] data = GetValue(frame, readLength, startIndex, sizeof(ulong), byteOrder);
            return BitConverter.ToUInt64(data, 0);
        }

        public static float GetSingleValue(this IFrameReceivedData frame)
        {
            byte[] data = GetValue(frame, sizeof(float), ByteOrdering.SystemOrder != frame.ByteOrder);
            return BitConverter.ToSingle(data, 0);
        }

        public static float GetSingleValue(this IFrameReceivedData frame, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(float), reverse);
            return BitConverter.ToSingle(data, 0);
        }

        public static double GetDoubleValue(this IFrameReceivedData frame)
        {
            byte[] data = GetValue(frame, sizeof(double), ByteOrdering.SystemOrder != frame.ByteOrder);
            return BitConverter.ToDouble(data, 0);
        }

        public static double GetDoubleValue(this IFrameReceivedData frame, bool reverse)
        {
            byte[] data = GetValue(frame, sizeof(double), reverse);
            return BitConverter.ToDouble(data, 0);
        }

        public static string GetStringValue(this IFrameReceivedData frame, bool lengthIsPrefixed)
        {
            byte[] databuffer = null;
            string strVal = null;
            if (lengthIsPrefixed)//length field needs to use byteorder parameter from payload
            {
                // The 2-byte length is in the frame's byte order. Example: big-endian bytes 0x00
                // 0x05 on a little-endian machine are reversed to give 5, and the next 5 bytes are
                // decoded as the string.
                databuffer = GetValue(frame, 2, ByteOrdering.SystemOrder != frame.ByteOrder);
                UInt16 stringLen = BitConverter.ToUInt16(databuffer, 0);
                // String bytes are taken in stream order with no reversal, since UTF-8 has no byte
                // order.
                databuffer = GetValue(frame, (int)stringLen, false);
                strVal = System.Text.Encoding.UTF8.GetString(databuffer, 0, databuffer.Length);
            }
            else
            {
                // Reads PayloadLength bytes starting at the current Index, which throws if fewer
                // than that remain in the store.
                databuffer = GetValue(frame, frame.PayloadLength, false);
                strVal = System.Text.Encoding.UTF8.GetString(databuffer, 0, databuffer.Length);
            }

            return strVal;
        }

        /// <summary>
        /// Reads count consecutive uint values in the frame's byte order, advancing Index by 4 per
        /// value. A count of 0 gives an empty collection.
        /// </summary>
        public static ReadOnlyCollection<uint> GetUInt32Values(this IFrameReceivedData frame, int count)
        {
            uint[] ret = new uint[count];
            for (int i = 0; i < count; ++i)
            {
                GetValue(frame, out ret[i]);
            }

            return new ReadOnlyCollection<uint>(ret.ToArray());
        }

        /// <summary>
        /// Same loop, with reverse applied to every value exactly as given.
        /// </summary>
        public static ReadOnlyCollection<uint> GetUInt32Values(this IFrameReceivedData frame, int count, bool reverse)
        {
            uint[] ret = new uint[count];
            for (int i = 0; i < count; ++i)
            {
                GetValue(frame, out ret[i], reverse);
            }

            return new ReadOnlyCollection<uint>(ret.ToArray());
        }
        #endregion

        #region Add Members
        /// <summary>
        /// Passes the byte through to the frame's own Add(byte).
        /// </summary>
        public static void Add(this IFrameSendData frame, byte newval)
        {
            frame.Add(newval);
        }

        public static void Add(this IFrameSendData frame, byte[] data)
        {
            // Appends the whole array, starting from its first element.
            Add(frame, data, 0, data.Length);
        }

        public static void Add(this IFrameSendData frame, byte[] data, bool reverse)
        {
            // Clones before reversing so the caller's array is not altered.
            byte[] bytes = data;
            if (reverse && bytes.Length > 1)
            {
                bytes = (byte[])data.Clone();
                Array.Reverse(bytes);
            }

            Add(frame, bytes);
        }

        public static void Add(this IFrameSendData frame, byte[] data, short length)
        {
            Add(frame, data, 0, data.Length);
        }

        public static void Add(this IFrameSendData frame, byte[] data, short length, bool reverse)
        {
            byte[] bytes = data;
            if (reverse && bytes.Length > 1)
            {
                bytes = (byte[])data.Clone();
                Array.Reverse(bytes);
            }

            Add(frame, bytes);
        }

        public static void Add(this IFrameSendData frame, byte[] data, int index, int length)
        {
            // Grows the store by length, then copies into its last length bytes, so new data
            // always goes at the end whatever Index is. Index then moves forward by length, which
            // keeps it at the end when it was at the end before.
            frame.AddStorage(length);
            Array.Copy(data, index, frame.Store(), frame.Store().Length - length, length);
            frame.Index += length;
        }

        public static void Add(this IFrameSendData frame, byte[] data, int index, int length, bool reverse)
        {
            byte[] bytes = data;
            // The whole array is reversed before index and length select from it, so index counts
            // from the reversed end. Example: data {1,2,3,4}, index 0, length 2, reverse true
            // appends 4 then 3.
            if (reverse && bytes.Length > 1)
            {
                bytes = (byte[])data.Clone();
                Array.Reverse(bytes);
            }

            Add(frame, bytes, index, length);
        }

        public static void Add(this IFrameSendData frame, short value)
        {
            // BitConverter yields machine order, so the bytes are reversed when the frame's order
            // differs, and the value is written in the frame's order.
            Add(frame, BitConverter.GetBytes(value), sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder);
        }

        public static void Add(this IFrameSendData frame, short value, bool reverse)
        {
            // reverse flips the frame-order decision. Example: on a little-endian machine with a
            // big-endian frame and reverse true, no reversal happens, so the bytes go out
            // little-endian. With matching orders, reverse true swaps them.
            Add(frame, BitConverter.GetBytes(value), sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder ? !reverse : reverse);
        }

        public static void Add(this IFrameSendData frame, ushort value)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(ushort), ByteOrdering.SystemOrder != frame.ByteOrder);
        }

        public static void Add(this IFrameSendData frame, ushort value, bool reverse)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(ushort), ByteOrdering.SystemOrder != frame.ByteOrder ? !reverse : reverse);
        }

        public static void Add(this IFrameSendData frame, int value)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder);
        }

        public static void Add(this IFrameSendData frame, int value, bool reverse)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(int), ByteOrdering.SystemOrder != frame.ByteOrder ? !reverse : reverse);
        }

        public static void Add(this IFrameSendData frame, uint value)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(uint), ByteOrdering.SystemOrder != frame.ByteOrder);
        }

        public static void Add(this IFrameSendData frame, uint value, bool reverse)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(uint), ByteOrdering.SystemOrder != frame.ByteOrder ? !reverse : reverse);
        }

        public static void Add(this IFrameSendData frame, long value)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(long), ByteOrdering.SystemOrder != frame.ByteOrder);
        }

        public static void Add(this IFrameSendData frame, long value, bool reverse)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(long), ByteOrdering.SystemOrder != frame.ByteOrder ? !reverse : reverse);
        }

        public static void Add(this IFrameSendData frame, ulong value)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder);
        }

        public static void Add(this IFrameSendData frame, ulong value, bool reverse)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder ? !reverse : reverse);
        }

        public static void Add(this IFrameSendData frame, float value)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder);
        }

        public static void Add(this IFrameSendData frame, float value, bool reverse)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder ? !reverse : reverse);
        }

        public static void Add(this IFrameSendData frame, double value)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder);
        }

        public static void Add(this IFrameSendData frame, double value, bool reverse)
        {
            Add(frame, BitConverter.GetBytes(value), sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder ? !reverse : reverse);
        }

        public static void Add(this IFrameSendData frame, string value, bool prefixLength)
        {
            // Encoding.ASCII turns characters outside ASCII into '?'. GetStringValue decodes
            // UTF-8, and the two agree for ASCII text.
            byte[] strBuf = System.Text.Encoding.ASCII.GetBytes(value);
            if (prefixLength)
            {
                // The prefix is the encoded byte count as a 2-byte unsigned value in the frame's
                // order, matching what GetStringValue reads when lengthIsPrefixed is set. The cast
                // to ushort wraps lengths above 65535.
                Add(frame, BitConverter.GetBytes((ushort)strBuf.Length), sizeof(short), ByteOrdering.SystemOrder != frame.ByteOrder);
            }

            Add(frame, strBuf);
        }
        #endregion
    }
}
