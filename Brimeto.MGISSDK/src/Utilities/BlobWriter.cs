/*
 * Writes a record into a stream in the format BlobReader decodes. The constructor writes a
 * four-byte length placeholder and a two-char mark. The typed Write methods append values in the
 * machine's byte order. Finish seeks back to fill in the placeholder and then clears the stream
 * reference, so it must come last; any call after it throws.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;

namespace Brimeto.MGISSDK.Utilities
{
    public class BlobWriter
    {
        /// <summary>
        /// These record where the header starts and how long the stream was at that point, so
        /// Finish can find the placeholder and measure the record.
        /// </summary>
        private long _startPosition;
        private long _startLength;
        private Stream _data = null;

        public BlobWriter(string mark, Stream writeToMe)
        {
            if (null == writeToMe)
                throw new InvalidInputParameterException("writeToMe cannot be null.");

            // The mark must be exactly two chars, because it is written as two two-byte chars and
            // read back by ReadMark.
            if (2 != mark.Length)
                throw new InvalidInputParameterException("Invalid mark.");

            _data = writeToMe;

            _startLength = _data.Length;
            _startPosition = _data.Position;

            // This zero placeholder is overwritten by Finish.
            UInt32 StartLength = 0;
            _data.Write(BitConverter.GetBytes(StartLength), 0, 4);

            char mark1 = mark[0];
            char mark2 = mark[1];
            _data.Write(BitConverter.GetBytes(mark1), 0, 2);
            _data.Write(BitConverter.GetBytes(mark2), 0, 2);
        }

        public void Finish()
        {
            if (null == _data)
                throw new UninitializedObjectException(typeof(BlobWriter).Name);

            long currentPos = _data.Position;
            long endLength = _data.Length;
            // Counts everything after the length field, i.e. the mark plus the payload, when the
            // writes appended at the end. Example: an empty stream, the 8-byte header and one
            // WriteInt32 give an end length of 12, so 12 - 0 - 4 = 8.
            Int64 totalLength = endLength - _startLength - 4;
            _data.Seek(_startPosition, SeekOrigin.Begin);

            // Only the first four of the Int64's eight bytes are written, filling the 32-bit slot.
            _data.Write(BitConverter.GetBytes(totalLength), 0, 4);

            // Restores the position so the caller can keep writing after the record.
            _data.Seek(currentPos, SeekOrigin.Begin);
            _data = null;
        }

        public void WriteChar(char data)
        {
            _data.Write(BitConverter.GetBytes(data), 0, 2);
        }

        public void WriteBool(bool data)
        {
            // GetBytes(bool) gives one byte, 1 for true, which ReadBool maps back.
            _data.Write(BitConverter.GetBytes(data), 0, 1);
        }

        public void WriteBlob(byte[] data)
        {
            int length = data.GetLength(0);
            // An empty array writes only a zero length, which ReadBlob returns as null.
            WriteUInt32((uint)length);
            if (length > 0)
                _data.Write(data, 0, length);
        }

        public void WriteBytes(byte[] data, int start, int size)
        {
            _data.Write(data, start, size);
        }

        public void WriteInt16(Int16 data)
        {
            _data.Write(BitConverter.GetBytes(data), 0, 2);
        }

        public void WriteInt32(Int32 data)
        {
            _data.Write(BitConverter.GetBytes(data), 0, 4);
        }

        public void WriteInt64(Int64 data)
        {
            _data.Write(BitConverter.GetBytes(data), 0, 8);
        }

        public void WriteUInt32(uint data)
        {
            _data.Write(BitConverter.GetBytes(data), 0, 4);
        }

        public void WriteUInt16(ushort data)
        {
            _data.Write(BitConverter.GetBytes(data), 0, 2);
        }

        public void WriteDouble(double data)
        {
            _data.Write(BitConverter.GetBytes(data), 0, 8);
        }

        public void WriteSingle(float data)
        {
            _data.Write(BitConverter.GetBytes(data), 0, 4);
        }

        public void WriteDecimal(decimal data)
        {
            string Value = data.ToString(System.Globalization.CultureInfo.InvariantCulture);
            WriteString(Value);
        }

        public void WriteGuid(Guid data)
        {
            byte[] GuidBytes = data.ToByteArray();
            if (16 != GuidBytes.GetLength(0))
                throw new System.Exception("Guid not 16 bytes");

            _data.Write(GuidBytes, 0, 16);
        }

        public void WriteString(String data)
        {
            if (null == data)
            {
                #region
                // A length of UInt32.MaxValue marks null, so it differs from an empty string,
                // whose length is 0.
                UInt32 Length = UInt32.MaxValue;
                _data.Write(BitConverter.GetBytes(Length), 0, 4);
                #endregion
            }
            else
            {
                #region
                UInt32 Length = (UInt32)data.Length;
                _data.Write(BitConverter.GetBytes(Length), 0, 4);
                foreach (char c in data)
                {
                    _data.Write(BitConverter.GetBytes(c), 0, 2);
                }

                #endregion
            }
        }

        public void WriteDateTime(DateTime? data)
        {
            Int64 d = 0;
            // Null is stored as zero ticks.
            if (data != null)
                d = ((DateTime)data).Ticks;

            WriteInt64(d);
        }
    }
}
