namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// A row of the receiver list.
    /// </summary>
    public abstract class ReceiverListItemBase
    {
    }

    /// <summary>
    /// A Bluetooth receiver: recent, paired or found by discovery.
    /// </summary>
    public class ReceiverListItem : ReceiverListItemBase
    {
        public string Identifier { get; set; }

        public string DeviceName { get; set; }

        public string DeviceModel { get; set; }

        public string DeviceConnectionStatus { get; set; }

        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// The heading over a group of rows; the discovery heading animates while a scan runs.
    /// </summary>
    public class ReceiverListHeading : ReceiverListItemBase
    {
        public string HeadingName { get; set; }

        public bool HasAnimation { get; set; }

        public bool IsAnimating { get; set; }
    }

    /// <summary>
    /// The Blue Bottle receiver, reached through the receiver driver SDK.
    /// </summary>
    public class ReceiverListItemBlueBottle : ReceiverListItemBase
    {
        public string Name { get; set; }

        public string DeviceConnectionStatus { get; set; }

        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// The device's own location service.
    /// </summary>
    public class ReceiverListItemInternal : ReceiverListItemBase
    {
        public string Name { get; set; }

        public string DeviceConnectionStatus { get; set; }

        public bool IsSelected { get; set; }
    }
}
