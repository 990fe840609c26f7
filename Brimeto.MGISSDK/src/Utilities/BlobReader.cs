/*
 * Decodes a binary blob from a stream. Fixed-size numbers are read with BitConverter in the
 * machine's byte order, and strings and byte arrays carry a four-byte count prefix. ReadValue
 * reads a two-byte TypeCode tag, sends it to the matching typed reader, and recurses for lists.
 * Every read advances the shared stream, so values must be read in the order BlobWriter wrote
 * them. CheckedLength checks each count-driven allocation against the data left.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Globalization;

namespace Brimeto.MGISSDK.Utilities
{
    public class BlobReader
    {
        /// <summary>
        /// All reads share this stream, and the stream owns the position, so anything else reading
        /// from it shifts what the next call sees.
        /// </summary>
        private Stream _data = null;

        public BlobReader(Stream dataToRead)
        {
            _data = dataToRead;
        }

        public byte[] ReadBytes(uint size)
        {
            int length = CheckedLength(size);
            byte[] Data = new byte[length];
            _data.Read(Data, 0, length);

            return Data;
        }

        /// <summary>
        /// Converts a byte count to int or throws InvalidBlobFormatException. A count over
        /// int.MaxValue always fails. On a seekable stream, a count past the remaining bytes also
        /// fails, e.g. Length 10, Position 8 and a request for 4. A non-seekable stream is checked
        /// only against int.MaxValue. Math.Max keeps the remaining count at 0 when Position is
        /// beyond Length.
        /// </summary>
        private int CheckedLength(ulong byteCount)
        {
            if (byteCount > int.MaxValue
                || (_data.CanSeek && byteCount > (ulong)Math.Max(0L, _data.Length - _data.Position)))
                throw new InvalidBlobFormatException("Length exceeds the remaining data");

            return (int)byteCount;
        }

        /// <summary>
        /// Reads a four-byte size and then that many bytes. A size of 0 returns null, so an empty
        /// array written by WriteBlob comes back as null.
        /// </summary>
        public byte[] ReadBlob()
        {
            UInt32 size = ReadUInt32();
            if (size == 0)
            {
                return null;
            }
            else
            {
                int length = CheckedLength(size);
                byte[] Data = new byte[length];
                _data.Read(Data, 0, length);

                return Data;
            }
        }

        /// <summary>
        /// Only a byte of exactly 1 is true; 0, 2 or 255 all read as false.
        /// </summary>
        public bool ReadBool()
        {
            byte[] Data = new byte[1];
            _data.Read(Data, 0, 1);
            byte val = Data[0];
            return val == 1;
        }

        /// <summary>
        /// Two bytes form one UTF-16 code unit, matching WriteChar.
        /// </summary>
        public char ReadChar()
        {
            byte[] Data = new byte[2];
            _data.Read(Data, 0, 2);
            char val = BitConverter.ToChar(Data, 0);
            return val;
        }

        /// <summary>
        /// Reads the two-char mark that BlobWriter's constructor writes after its four-byte length,
        /// so that length must be read first when parsing the header.
        /// </summary>
        public string ReadMark()
        {
            //2 chars
            char c1 = ReadChar();
            char c2 = ReadChar();
            string strMark = c1.ToString();
            strMark = strMark + c2;
            return strMark;
        }

        /// <summary>
        /// Guid(byte[]) reverses the Guid.ToByteArray layout used by WriteGuid.
        /// </summary>
        public Guid ReadGuid()
        {
            byte[] Data = new byte[16];
            _data.Read(Data, 0, 16);
            Guid val = new Guid(Data);
            return val;
        }

        public ushort ReadUInt16()
        {
            byte[] Data = new byte[2];
            _data.Read(Data, 0, 2);
            ushort Value = BitConverter.ToUInt16(Data, 0);
            return Value;
        }

        public uint ReadUInt32()
        {
            byte[] Data = new byte[4];
            _data.Read(Data, 0, 4);
            uint Value = BitConverter.ToUInt32(Data, 0);
            return Value;
        }

        public Int16 ReadInt16()
        {
            byte[] Data = new byte[2];
            _data.Read(Data, 0, 2);
            Int16 val = BitConverter.ToInt16(Data, 0);
            return val;
        }

        public Int32 ReadInt32()
        {
            byte[] Data = new byte[4];
            _data.Read(Data, 0, 4);
            Int32 val = BitConverter.ToInt32(Data, 0);
            return val;
        }

        public Int64 ReadInt64()
        {
            byte[] Data = new byte[8];
            _data.Read(Data, 0, 8);
            Int64 val = BitConverter.ToInt64(Data, 0);
            return val;
        }

        public double ReadDouble()
        {
            byte[] Data = new byte[8];
            _data.Read(Data, 0, 8);
            double val = BitConverter.ToDouble(Data, 0);
            return val;
        }

        public float ReadSingle()
        {
            byte[] Data = new byte[4];
            _data.Read(Data, 0, 4);
            float val = BitConverter.ToSingle(Data, 0);
            return val;
        }

        /// <summary>
        /// Decimals are stored as invariant-culture text, so the decimal separator does not depend
        /// on the locale.
        /// </summary>
        public decimal ReadDecimal()
        {
            string Value = ReadString();
            return decimal.Parse(Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a char count and then two bytes per char. A count of UInt32.MaxValue is
        /// WriteString's null marker, and 0 gives an empty string. For example, a count of 3 needs
        /// 6 bytes.
        /// </summary>
        public string ReadString()
        {
            byte[] Data = new byte[4];
            _data.Read(Data, 0, 4);
            UInt32 Length = BitConverter.ToUInt32(Data, 0);
            if (UInt32.MaxValue == Length)
                return null;

            // Multiplying as ulong keeps a count near UInt32.MaxValue from wrapping before
            // CheckedLength sees it.
            int dataLength = CheckedLength((ulong)Length * 2);
            Data = new byte[dataLength];
            _data.Read(Data, 0, dataLength);

            StringBuilder strData = new StringBuilder((int)Length);
            for (uint i = 0; i < Length; i++)
            {
                char c = BitConverter.ToChar(Data, (int)i * 2);
                strData.Append(c);

            }
            return strData.ToString();
        }

        /// <summary>
        /// Zero ticks stand for null, mirroring WriteDateTime, so DateTime.MinValue reads back as
        /// null.
        /// </summary>
        public DateTime? ReadDateTime()
        {
            Int64 ticks = ReadInt64();
            if (ticks == 0)
            {
                return null;
            }
            else
            {
                return new DateTime(ticks);
            }
        }

        /// <summary>
        /// Reads a two-byte TypeCode tag, then the payload in that type's own format. Tag 0 means
        /// null with no payload, and unknown tags throw.
        /// </summary>
        public object ReadValue()
        {
            ushort typeCode = ReadUInt16();
            if (0 == typeCode)
                return null;
            else
            {
                TypeCode type = (TypeCode)typeCode;
                object obj = null;
                switch (type)
                {
                    case TypeCode.Decimal:
                        obj = ReadDecimal();
                        break;
                    case TypeCode.UInt32:
                        obj = ReadUInt32();
                        break;
                    case TypeCode.Int16:
                        obj = ReadInt16();
                        break;
                    case TypeCode.Int32:
                        obj = ReadInt32();
                        break;
                    case TypeCode.Int64:
                        obj = ReadInt64();
                        break;
                    case TypeCode.Double:
                        obj = ReadDouble();
                        break;
                    case TypeCode.Single:
                        obj = ReadSingle();
                        break;
                    case TypeCode.String:
                        obj = ReadString();
                        break;
                    case TypeCode.Boolean:
                        obj = ReadBool();
                        break;
                    case TypeCode.Char:
                        obj = ReadChar();
                        break;
                    case TypeCode.Byte:
                        // A byte value occupies two bytes, and the cast keeps only the low eight
                        // bits.
                        obj = (byte)ReadUInt16();
                        break;
                    case TypeCode.DateTime:
                        DateTime? dt = ReadDateTime();
                        // A zero-tick DateTime leaves obj null, so the value comes back as null.
                        if (dt != null)
                            obj = dt;
                        break;
                    case TypeCode.DBNull:
                        obj = DBNull.Value;
                        break;
                    case TypeCode.Object:
                        // TypeCode.Object is followed by a two-byte sub-code: 99 for a Guid, 100
                        // for a length-prefixed blob, 101 for a list.
                        typeCode = ReadUInt16();
                        if (typeCode == 99)// A guid
                        {
                            byte[] Data = null;
                            Data = new byte[16];
                            _data.Read(Data, 0, 16);
                            obj = new Guid(Data);
                        }
                        else if(typeCode == 100)//The embedded blob - which has a 4 byte int telling the size 
                        {
                            obj = ReadBlob();
                        }
                        else if (typeCode == 101)// A list 
                        {
                            uint count = ReadUInt32();
                            // every element starts with a 2 byte type code
                            CheckedLength((ulong)count * 2);
                            List<object> listObjs = new List<object>();
                            for (uint i = 0; i < count; i++)
                            {
                                listObjs.Add(ReadValue());
                            }

                            obj = listObjs;
                        }
                        else
                        {
                            // this should be something else and is an error since it is required at this point
                            throw new Exception("This type should not be part of a blob.");
                        }
                        break;
                    default:
                        throw new Exception("This type should not be part of a blob.");
                }

                return obj;
            }
        }

        /// <summary>
        /// This call is compiled away unless DEBUG is defined. It prints the bytes as hex, sixteen
        /// per line, between a header and a footer line.
        /// </summary>
        [Conditional("DEBUG")]
        static public void DumpBlob(byte[] data)
        {
            Debug.WriteLine(String.Format("========= {0} bytes ==========================", data.GetLength(0)));
            StringBuilder lineData = new StringBuilder();
            int counter = 0;
            for (int i = 0; i < data.GetLength(0); i++)
            {
                if (counter == 16)
                {
                    Debug.WriteLine(lineData.ToString());
                    counter = 0;
                    lineData.Remove(0, lineData.Length);

                }

                lineData.Append(String.Format("{0:X2} ", data[i]));
                counter++;
            }

            Debug.WriteLine(lineData.ToString());
            Debug.WriteLine("================================================");

        }

    }
}
