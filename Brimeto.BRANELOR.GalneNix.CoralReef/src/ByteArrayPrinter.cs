using System.Text;

namespace Brimeto.BRANELOR.GalneNix.CoralReef
{
    /// <summary>
    /// Hex dump for trace logs: 16 bytes a line, offset, hex, then the printable characters.
    /// </summary>
    public static class ByteArrayPrinter
    {
        /// <summary>
        /// Null gives "(null)" and an empty array gives an empty string. Otherwise each line is 16
        /// hex columns, then the characters.
        /// </summary>
        public static string PrettyPrint(byte[] data)
        {
            if (data == null)
            {
                return "(null)";
            }

            var text = new StringBuilder();
            for (int line = 0; line < data.Length; line += 16)
            {
                text.AppendFormat("{0:X4}  ", line);
                for (int i = line; i < line + 16; i++)
                {
                    // Past the end of the data, three spaces keep the character column aligned on
                    // a short last line.
                    text.Append(i < data.Length ? data[i].ToString("X2") + " " : "   ");
                }

                text.Append(' ');
                for (int i = line; i < line + 16 && i < data.Length; i++)
                {
                    // Bytes outside printable ASCII 0x20..0x7E show as a dot.
                    text.Append(data[i] >= 0x20 && data[i] < 0x7F ? (char)data[i] : '.');
                }

                text.AppendLine();
            }

            return text.ToString();
        }
    }
}
