using System.Collections.Generic;
using System.Collections.ObjectModel;

using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData
{
	/// <summary>
	/// INMEASettings.
	/// </summary>
	public interface INMEASettings : IGNSSSendData, IBasicTransactionable
	{
		/// <summary>
		/// Gets or sets the port.
		/// </summary>
		ReceiverPort Port { get; set; }

		/// <summary>
		/// Gets the items.
		/// </summary>
		ReadOnlyCollection<NMEASettingsItem> Items { get; }

		/// <summary>
		/// Sets the items.
		/// </summary>
		/// <param name="items">Items.</param>
		void SetItems(List<NMEASettingsItem> items);
	}
}
