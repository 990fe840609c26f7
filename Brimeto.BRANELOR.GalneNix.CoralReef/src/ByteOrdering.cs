using System;

namespace Brimeto.BRANELOR.GalneNix.CoralReef
{
    public enum ByteOrderType
    {
        LittleEndian,
        BigEndian,
        /// <summary>
        /// A frame that declares the machine's order by name rather than by value; it never equals
        /// ByteOrdering.SystemOrder.
        /// </summary>
        SystemOrder,
        /// <summary>
        /// Least significant byte first, for fields shorter than the value they hold (FrameAccessor's
        /// padded reads): the same order as LittleEndian.
        /// </summary>
        LsbMsb = LittleEndian
    }

    /// <summary>
    /// The machine's byte order and conversion of values to or from a given order.
    /// </summary>
    public static class ByteOrdering
    {
        public static ByteOrderType SystemOrder
        {
            get { return BitConverter.IsLittleEndian ? ByteOrderType.LittleEndian : ByteOrderType.BigEndian; }
        }

        /// <summary>
        /// Swaps the bytes when the given order differs from the machine's; converting twice gives
        /// the value back.
        /// </summary>
        public static ushort Convert(ushort value, ByteOrderType byteOrder)
        {
            return NeedsSwap(byteOrder) ? (ushort)((value >> 8) | (value << 8)) : value;
        }

        public static uint Convert(uint value, ByteOrderType byteOrder)
        {
            if (!NeedsSwap(byteOrder))
            {
                return value;
            }

            return (value >> 24) | ((value >> 8) & 0x0000FF00) | ((value << 8) & 0x00FF0000) | (value << 24);
        }

        private static bool NeedsSwap(ByteOrderType byteOrder)
        {
            switch (byteOrder)
            {
                case ByteOrderType.LittleEndian:
                    return !BitConverter.IsLittleEndian;
                case ByteOrderType.BigEndian:
                    return BitConverter.IsLittleEndian;
                default:
                    return false;
            }
        }
    }
}
