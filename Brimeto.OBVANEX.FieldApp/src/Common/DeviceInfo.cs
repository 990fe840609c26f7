using System;
using System.Globalization;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// A receiver the user connected to, kept in the settings.
    /// </summary>
    public class DeviceInfo
    {
        public DeviceInfo(string name, string identifier, string model, DateTime lastConnected)
        {
            Name = name;
            Identifier = identifier;
            Model = model;
            LastConnected = lastConnected;
        }

        public string Name { get; private set; }

        public string Identifier { get; private set; }

        public string Model { get; private set; }

        public DateTime LastConnected { get; private set; }

        /// <summary>
        /// One line, fields separated by tabs, as the settings store it.
        /// </summary>
        public override string ToString()
        {
            return string.Join("\t", Name, Identifier, Model, LastConnected.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads what ToString wrote; null for an empty or malformed line.
        /// </summary>
        public static DeviceInfo Parse(string text)
        {
            string[] fields = (text ?? string.Empty).Split('\t');
            long ticks;
            if (fields.Length != 4 || !long.TryParse(fields[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                return null;
            }
            return new DeviceInfo(fields[0], fields[1], fields[2], new DateTime(ticks));
        }
    }
}
