using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData
{
    /// <summary>
    /// The NMEA output of one receiver port. With no items set the port's outputs are only reset.
    /// </summary>
    public class NMEASettings : GNSSSendDataBase, INMEASettings
    {
        public NMEASettings(ReceiverPort port)
            : base(GNSSSendDataID.NMEASettings)
        {
            Port = port;
        }

        private NMEASettings(NMEASettings other)
            : base(other)
        {
            Port = other.Port;
            Items = other.Items;
        }

        public ReceiverPort Port { get; set; }

        public ReadOnlyCollection<NMEASettingsItem> Items { get; private set; }

        public void SetItems(List<NMEASettingsItem> items)
        {
            Items = items == null ? null : new ReadOnlyCollection<NMEASettingsItem>(new List<NMEASettingsItem>(items));
        }

        public override object Clone()
        {
            return new NMEASettings(this);
        }
    }
}
