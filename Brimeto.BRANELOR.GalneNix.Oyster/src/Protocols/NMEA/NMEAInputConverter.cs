/*
 * Passes each parsed NMEA sentence to the base converter, then republishes only non-null, valid
 * sentences to NMEADataReceived subscribers.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA {
	using Brimeto.BRANELOR.GalneNix.CoralReef;
	using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
	/// <summary>
	/// <para>NMEA Input Converter.</para>
	/// </summary>
	public class NMEAInputConverter:BasicInputConverter<NMEAReceivedFrame,
		INMEAReceivedData> {

		/// <summary>
		/// Raised only for sentences that pass the validity check in OnDataReceived.
		/// </summary>
		public event ProtectedEventHandler<INMEAReceivedData> NMEADataReceived;

		/// <summary>NMEA input converter.</summary>
		/// <param name="basicFactory">The basic factory.</param>
		public NMEAInputConverter(IBasicReceivedDataFactory<NMEAReceivedFrame,
			INMEAReceivedData> basicFactory): base(basicFactory) {}

		protected override void OnDataReceived(INMEAReceivedData data) {
			// The base handler is called first for every sentence, including ones filtered out
			// below.
			base.OnDataReceived(data);

			// only distribute valid data
			if (data!=null&&data.IsValid) {
				if (data!=null) {
					ProtectedEventHandlerHelper.Publish<INMEAReceivedData,
						INMEAReceivedData>(NMEADataReceived, data);
				}
			}
		}
	}
}
