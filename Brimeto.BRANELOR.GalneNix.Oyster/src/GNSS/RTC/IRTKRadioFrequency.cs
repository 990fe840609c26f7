/*
 * Received RTC data for one RTK radio channel: channel ID, frequency and a selected flag.
 */
using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    public interface IRTKRadioFrequency : IRTCReceivedData
    {
        Int32 ChannelID { get; set; }
        Double Frequency { get; set; }
        bool IsSelected { get; set; }
    }
}
