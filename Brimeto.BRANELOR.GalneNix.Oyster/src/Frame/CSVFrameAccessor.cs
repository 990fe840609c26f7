using System;
using System.Linq;
using System.Text;
using System.Globalization;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    /// <summary>Provides methods for accessing CSV formatted receive frames</summary>
    public static class CSVFrameAccessor
    {
        #region Methods
        /// <summary>
        /// Gets the data in the CSV-formatted frame as a string.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">String to hold the value</param>
        public static void GetField(IFrameReceivedData frame, byte index, out string data)
        {
            // Convert the payload data to a string
            string strData = Encoding.ASCII.GetString(frame.Store(), 0, frame.Count);

            // Split the data into fields
            string[] strFields = strData.Split(',');

            // Fill the value
            data = strFields[index];
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as an array of bytes.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Array of bytes to hold the value</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref byte[] data)
        {
            // The frame is decoded as ASCII and split on every comma, with no quoting, so a comma
            // inside a value shifts all later indexes.
            string strField;
            // An index past the last field throws IndexOutOfRangeException; "A,B" has only indexes
            // 0 and 1.
            GetField(frame, index, out strField);
            // Empty fields such as the middle one in "1,,3" leave the caller's array untouched, so
            // the passed-in value acts as the default.
            if (String.IsNullOrEmpty(strField) == false)
            {
                // A fresh array replaces the reference, so the caller's original array is never
                // filled in place.
                data = Encoding.ASCII.GetBytes(strField);
            }
        }

        /// <summary>
        /// /// Gets the data in the CSV-formatted frame as an sbyte value.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Field contents as a value</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref SByte data)
        {
            // This overload returns the raw character code, not a parsed number; the field "5"
            // gives 53.
            string strField;
            GetField(frame, index, out strField);
            if (String.IsNullOrEmpty(strField) == false)
            {
                // Only the first character is used; "-5" gives the code of the minus sign.
                data = (SByte)Encoding.ASCII.GetBytes(strField)[0];
            }
        }

        /// <summary>
        /// /// Gets the data in the CSV-formatted frame as a byte value.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Field contents as a value</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref byte data)
        {
            // As with the SByte version, this takes the character code of the first character, so
            // "A" gives 65.
            string strField;
            GetField(frame, index, out strField);
            if (String.IsNullOrEmpty(strField) == false)
            {
                // Any later characters in the field are ignored.
                data = Encoding.ASCII.GetBytes(strField)[0];
            }
        }

        /// <summary>
        /// /// Gets the data in the CSV-formatted frame as a SByte value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Field contents as a value</param>
        /// <param name="style">String format style</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref SByte data, NumberStyles style)
        {
            // The parsing overloads below use the invariant culture so that a decimal point in the
            // frame reads the same whatever the phone's locale.
            string strField;
            GetField(frame, index, out strField);
            if (String.IsNullOrEmpty(strField) == false)
            {
                // Values outside -128 to 127 throw OverflowException, and text that does not fit
                // the style throws FormatException.
                data = SByte.Parse(strField, style, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as a byte value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Field contents as a value</param>
        /// <param name="style">String format style</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref byte data, NumberStyles style)
        {
            string strField;
            GetField(frame, index, out strField);
            if (String.IsNullOrEmpty(strField) == false)
            {
                // With NumberStyles.HexNumber the field "FF" gives 255; "100" in hex overflows a
                // byte.
                data = Byte.Parse(strField, style, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// /// Gets the data in the CSV-formatted frame as a Int16 value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Field contents as a value</param>
        /// <param name="style">String format style</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref Int16 data, NumberStyles style)
        {
            string strField;
            GetField(frame, index, out strField);
            if (String.IsNullOrEmpty(strField) == false)
            {
                // Range is -32768 to 32767; anything beyond throws rather than wrapping.
                data = Int16.Parse(strField, style, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// /// Gets the data in the CSV-formatted frame as a UInt16 value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Field contents as a value</param>
        /// <param name="style">String format style</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref UInt16 data, NumberStyles style)
        {
            string strField;
            GetField(frame, index, out strField);
            if (String.IsNullOrEmpty(strField) == false)
            {
                // A leading minus sign throws OverflowException, even for "-0" only if the style
                // rejects the sign.
                data = UInt16.Parse(strField, style, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as an int value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Field contents as a value</param>
        /// <param name="style">String format style</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref int data, NumberStyles style)
        {
            string strField;
            GetField(frame, index, out strField);
            if (String.IsNullOrEmpty(strField) == false)
            {
                // The style controls what is accepted; NumberStyles.Integer rejects "1.0" but
                // accepts " 12 " with surrounding spaces.
                data = int.Parse(strField, style, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// /// Gets the data in the CSV-formatted frame as a UInt32 value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Field contents as a value</param>
        /// <param name="style">String format style</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref UInt32 data, NumberStyles style)
        {
            string strField;
            GetField(frame, index, out strField);
            if (String.IsNullOrEmpty(strField) == false)
            {
                // Covers 0 to 4294967295; the field "4294967296" throws.
                data = UInt32.Parse(strField, style, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// /// Gets the data in the CSV-formatted frame as a Single value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Field contents as a value</param>
        /// <param name="style">String format style</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref Single data, NumberStyles style)
        {
            string strField;
            GetField(frame, index, out strField);
            if (String.IsNullOrEmpty(strField) == false)
            {
                // The style must allow a decimal point, for example NumberStyles.Float, or "1.5"
                // throws FormatException.
                data = Single.Parse(strField, style, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as a double value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Field contents as a value</param>
        /// <param name="style">String format style</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref double data, NumberStyles style)
        {
            string strField;
            GetField(frame, index, out strField);
            if (String.IsNullOrEmpty(strField) == false)
            {
                // Out-of-range values do not throw for double; they parse as infinity on newer
                // runtimes and may throw on older ones.
                data = double.Parse(strField, style, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as a DateTime value with a given format.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="data">Field contents as a value</param>
        /// <param name="format">String format</param>
        public static void GetField(IFrameReceivedData frame, byte index, ref DateTime data, string format)
        {
            // The whole field must match the format exactly; "2014-1-5" does not match
            // "yyyy-MM-dd".
            string strField;
            GetField(frame, index, out strField);
            if (String.IsNullOrEmpty(strField) == false)
            {
                // The result has an unspecified kind, so no time zone conversion is applied.
                data = DateTime.ParseExact(strField, format, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as an array of bytes.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <returns>A field as a byte array</returns>
        public static byte[] GetField(IFrameReceivedData frame, byte index)
        {
            // Unlike the ref overload, an empty field returns an empty array instead of keeping a
            // default.
            string strField;
            GetField(frame, index, out strField);
            // Non-ASCII characters were already turned into "?" when the frame was decoded, so
            // they come back as code 63.
            return Encoding.ASCII.GetBytes(strField);
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as a SByte value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="style">String format style</param>
        /// <returns>Field contents as a value</returns>
        public static SByte GetFieldSByte(IFrameReceivedData frame, byte index, NumberStyles style)
        {
            // Zero is returned for an empty field, so an empty field and the value "0" cannot be
            // told apart.
            SByte value = 0;
            GetField(frame, index, ref value, style);
            return value;
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as a byte value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="style">String format style</param>
        /// <returns>Field contents as a value</returns>
        public static byte GetFieldByte(IFrameReceivedData frame, byte index, NumberStyles style)
        {
            // Zero stands for an empty field here as well.
            byte value = 0;
            GetField(frame, index, ref value, style);
            return value;
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as a Int16 value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="style">String format style</param>
        /// <returns>Field contents as a value</returns>
        public static Int16 GetFieldInt16(IFrameReceivedData frame, byte index, NumberStyles style)
        {
            // An empty field gives 0, the same as a transmitted zero.
            Int16 value = 0;
            GetField(frame, index, ref value, style);
            return value;
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as a UInt16 value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="style">String format style</param>
        /// <returns>Field contents as a value</returns>
        public static UInt16 GetFieldUInt16(IFrameReceivedData frame, byte index, NumberStyles style)
        {
            // An empty field gives 0, the same as a transmitted zero.
            UInt16 value = 0;
            GetField(frame, index, ref value, style);
            return value;
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as an int value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="style">String format style</param>
        /// <returns>Field contents as a value</returns>
        public static int GetFieldInt32(IFrameReceivedData frame, byte index, NumberStyles style)
        {
            // An empty field gives 0; parse failures still throw.
            int value = 0;
            GetField(frame, index, ref value, style);
            return value;
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as a UInt32 value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="style">String format style</param>
        /// <returns>Field contents as a value</returns>
        public static UInt32 GetFieldUInt32(IFrameReceivedData frame, byte index, NumberStyles style)
        {
            // An empty field gives 0; parse failures still throw.
            UInt32 value = 0;
            GetField(frame, index, ref value, style);
            return value;
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as a Single value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="style">String format style</param>
        /// <returns>Field contents as a value</returns>
        public static Single GetFieldSingle(IFrameReceivedData frame, byte index, NumberStyles style)
        {
            // NaN marks an empty field, so callers can tell it apart from a real zero with
            // Single.IsNaN.
            Single value = Single.NaN;
            GetField(frame, index, ref value, style);
            return value;
        }

        /// <summary>
        /// Gets the data in the CSV-formatted frame as a double value with a given style.
        /// </summary>
        /// <param name="frame">Received frame that contains CSV data</param>
        /// <param name="index">Index of the data to read</param>
        /// <param name="style">String format style</param>
        /// <returns>Field contents as a value</returns>
        public static double GetFieldDouble(IFrameReceivedData frame, byte index, NumberStyles style)
        {
            // NaN marks an empty field; test it with double.IsNaN, because NaN never equals
            // itself.
            double value = double.NaN;
            GetField(frame, index, ref value, style);
            return value;
        }
        #endregion
    }
}
