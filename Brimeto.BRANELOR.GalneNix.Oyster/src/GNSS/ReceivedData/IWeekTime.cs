using Brimeto.BRANELOR.GalneNix.Oyster.Core;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData
{
	/// <summary>
	/// IWeekTime.
	/// </summary>
	public interface IWeekTime : IEpochReceivedData, IGNSSReceivedData
	{
		/// <summary>
		/// Gets or sets the date time.
		/// </summary>
		GPSDateTime DateTime { get; set; }
	}
}
