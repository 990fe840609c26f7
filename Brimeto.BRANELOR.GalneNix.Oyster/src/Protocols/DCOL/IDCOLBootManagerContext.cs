using System;
using System.Collections.Generic;

using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using static Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData.DCOLRetOpt;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
	/// <summary>
	/// DCOL Boot Manager Context.
	/// </summary>
	public interface IDCOLBootManagerContext : IDisposable
	{
		/// <summary>
		/// Occurs when boot start.
		/// </summary>
		event ProtectedEventHandler BootStart;

		/// <summary>
		/// Occurs when boot phase1.
		/// </summary>
		event ProtectedEventHandler<int, IVersionInfo> BootPhase1;

		/// <summary>
		/// Occurs when login required check.
		/// </summary>
		event ProtectedEventHandler LoginRequiredCheck;

		/// <summary>
		/// Occurs when login phase1.
		/// </summary>
		event ProtectedEventHandler<ushort> LoginPhase1;

		/// <summary>
		/// Occurs when login phase2.
		/// </summary>
		event ProtectedEventHandler<byte[]> LoginPhase2;

		/// <summary>
		/// Occurs when boot phase2.
		/// </summary>
		event ProtectedEventHandler<Dictionary<OptionPageID, IOptionPage>> BootPhase2;

		/// <summary>
		/// Occurs when boot phase3.
		/// </summary>
		event ProtectedEventHandler BootPhase3;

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
		DCOLBootManagerState State { get; set; }

		/// <summary>
		/// Change the specified newState and param.
		/// </summary>
		/// <param name="newState">New state.</param>
		/// <param name="param">Parameter.</param>
		void Change(DCOLBootManagerState newState, DCOLBootManagerStateData param);

		/// <summary>
		/// Initialises the emit boot start.
		/// </summary>
		void PublishBootStart();

		/// <summary>
		/// Initialises the emit boot phase1.
		/// </summary>
		/// <param name="portID">Port I.</param>
		/// <param name="firmwareVersion">Firmware version.</param>
		void PublishBootPhase1(int portID, IVersionInfo firmwareVersion);

		/// <summary>
		/// Initialises the emit login required check.
		/// </summary>
		void PublishLoginRequiredCheck();

		/// <summary>
		/// Initialises the emit login phase1.
		/// </summary>
		/// <param name="receiverType">Receiver type.</param>
		void PublishLoginPhase1(ushort receiverType);

		/// <summary>
		/// Initialises the emit login phase2.
		/// </summary>
		/// <param name="challengeData">Challenge data.</param>
		void PublishLoginPhase2(byte[] challengeData);

		/// <summary>
		/// Initialises the emit boot phase2.
		/// </summary>
		/// <param name="receivedOptionPages">Received option pages.</param>
		void PublishBootPhase2(Dictionary<OptionPageID, IOptionPage> receivedOptionPages);

		/// <summary>
		/// Initialises the emit boot phase3.
		/// </summary>
		void PublishBootPhase3();

		/// <summary>
		/// Initialises the emit boot complete.
		/// </summary>
		/// <param name="deviceInfo">Device info.</param>
		/// <param name="capabilities">Capabilities.</param>
		void PublishBootComplete(IReceiverInfo deviceInfo, IReceiverCapabilities capabilities);

		/// <summary>
		/// Initialises the emit boot failed.
		/// </summary>
		void PublishBootFailed();

		/// <summary>
		/// Starts the timer.
		/// </summary>
		/// <param name="timeoutPeriodMS">Timeout period m.</param>
		void StartTimer(int timeoutPeriodMS);

		/// <summary>
		/// Stops the timer.
		/// </summary>
		void StopTimer();
	}
}
