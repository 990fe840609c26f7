using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
	/// <summary>
	/// ISiRFBootManagerContext.
	/// </summary>
	public interface ISiRFBootManagerContext
	{
		/// <summary>
		/// Occurs when boot start.
		/// </summary>
		event ProtectedEventHandler BootStart;

		/// <summary>
		/// Occurs when boot phase1.
		/// </summary>
		event ProtectedEventHandler BootPhase1;

		/// <summary>
		/// Occurs when boot phase2.
		/// </summary>
		event ProtectedEventHandler<string> BootPhase2;

		/// <summary>
		/// Occurs when boot complete.
		/// </summary>
		event ProtectedEventHandler<IReceiverInfo, IReceiverCapabilities> BootComplete;

		/// <summary>
		/// Occurs when boot failed.
		/// </summary>
		event ProtectedEventHandler BootFailed;

		/// <summary>
		/// Gets or sets the state.
		/// </summary>
		/// <value>The state.</value>
		SiRFBootManagerState State { get; set; }

		/// <summary>
		/// Change the specified newState and param.
		/// </summary>
		/// <param name="newState">New state.</param>
		/// <param name="param">Parameter.</param>
		void Change(SiRFBootManagerState newState, SiRFBootManagerStateData param);

		/// <summary>
		/// Initialises the emit boot start.
		/// </summary>
		void PublishBootStart();

		/// <summary>
		/// Initialises the emit boot phase1.
		/// </summary>
		void PublishBootPhase1();

		/// <summary>
		/// Initialises the emit boot phase2.
		/// </summary>
		/// <param name="chipset">Chipset.</param>
		void PublishBootPhase2(string chipset);

		/// <summary>
		/// Initialises the emit boot complete.
		/// </summary>
		/// <param name="info">Info.</param>
		/// <param name="capabilities">Capabilities.</param>
		void PublishBootComplete(IReceiverInfo info, IReceiverCapabilities capabilities);

		/// <summary>
		/// Initialises the emit boot failed.
		/// </summary>
		void PublishBootFailed();
	}
}
