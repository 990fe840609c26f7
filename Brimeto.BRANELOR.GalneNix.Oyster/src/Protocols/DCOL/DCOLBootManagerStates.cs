/*
 * Runs a receiver's DCOL boot handshake as a chain of states, each of which moves to the next by
 * calling Context.Change with the same Param. The waiting states subscribe to
 * BootManager.DataReceived, start a 5000 timer and publish a request in Change, then stop the
 * timer and unsubscribe in OnFinished. Phase 1 collects three RetOpt option pages, an optional
 * login check and challenge exchange may follow, and phase 2 waits for ADStat and then ACK or
 * GSOF. Phase 3 runs only when binary outputs are enabled, and the complete state turns the
 * collected data into receiver info and capabilities. The states share ReceivedOptionPages,
 * ChallengeData and ADStat through Context.State.Param.
 */
using System.Collections.Generic;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
	/// <summary>
	/// First waiting state: publishes the port and version and collects option pages until three
	/// distinct page IDs are stored, then chooses between the login check and phase 2.
	/// </summary>
	public class DCOLBootPhase1State : DCOLBootManagerState
	{
		public override void Change()
		{
			Log.Instance<DCOLBootPhase1State>(this).Debug("[DCOLBootPhase1State] Start");
			// A new dictionary on every entry drops pages from an earlier attempt, because
			// restarts pass the same Param back through DCOLBootStartState.
			Context.State.Param.ReceivedOptionPages = new Dictionary<DCOLRetOpt.OptionPageID, DCOLRetOpt.IOptionPage>();
			Context.State.Param.BootManager.DataReceived += OnDataReceived;
			Context.StartTimer(5000);
			// Takes the first non-null of RefVer, CoreVer and SoftwareVersion, so RefVer wins
			// whenever it is present.
			IVersionInfo version = Context.State.Param.BreakInfo.RefVer;
			if (version == null)
			{
				version = Context.State.Param.BreakInfo.CoreVer;
			}
			if (version == null)
			{
				version = Context.State.Param.BreakInfo.SoftwareVersion;
			}
			Context.PublishBootPhase1(Context.State.Param.BreakInfo.Port.PortID, version);
		}

		public override void OnFinished()
		{
			Context.StopTimer();
			Context.State.Param.BootManager.DataReceived -= OnDataReceived;
			Log.Instance<DCOLBootPhase1State>(this).Debug("[DCOLBootPhase1State] Stop");
		}

		private void OnDataReceived(IDCOLReceivedData receivedData)
		{
			switch (receivedData.ID)
			{
			case DCOLReceivedDataID.RetOpt:
				{
					Log.Instance<DCOLBootPhase1State>(this).Debug("[DCOLBootPhase1State] Received RetOpt");
					DCOLRetOpt retOpt = (DCOLRetOpt)receivedData;
					// Storing by PageID means a repeated page overwrites its entry instead of
					// adding one, so the count reaches three only with three different pages.
					Context.State.Param.ReceivedOptionPages[retOpt.Data.PageID] = retOpt.Data;
					if (Context.State.Param.ReceivedOptionPages.Count == 3)
					{
						DCOLRetOpt.OptionPage1 optionPage = (DCOLRetOpt.OptionPage1)Context.State.Param.ReceivedOptionPages[DCOLRetOpt.OptionPageID.Page1];
						// Bit 11 of option word 1 selects the login path; for example, a word of
						// 0x800 leads to the login check, and 0x000 goes straight to phase 2.
						if ((optionPage.OptionBlockBits[1] & (1 << 11)) == (1 << 11))
						{
							Context.Change(new DCOLLoginRequiredCheckState(), Param);
						}
						else
						{
							Context.Change(new DCOLBootPhase2State(), Param);
						}
					}
					break;
				}

			// ACK and NAK are accepted without action, and any other packet ID falls through the
			// switch unhandled.
			case DCOLReceivedDataID.ACK:
				break;
			case DCOLReceivedDataID.NAK:
				break;
			}
		}
	}

	/// <summary>
	/// Asks whether login is needed and reads the key status from the ChallengeResponse reply.
	/// </summary>
	public class DCOLLoginRequiredCheckState : DCOLBootManagerState
	{
		public override void Change()
		{
			Log.Instance<DCOLLoginRequiredCheckState>(this).Debug("[DCOLLoginRequiredCheckState] Start");
			Context.State.Param.BootManager.DataReceived += OnDataReceived;
			Context.StartTimer(5000);
			Context.PublishLoginRequiredCheck();
		}

		public override void OnFinished()
		{
			Context.StopTimer();
			Context.State.Param.BootManager.DataReceived -= OnDataReceived;
			Log.Instance<DCOLLoginRequiredCheckState>(this).Debug("[DCOLLoginRequiredCheckState] Stop");
		}

		private void OnDataReceived(IDCOLReceivedData receivedData)
		{
			switch (receivedData.ID)
			{
			case DCOLReceivedDataID.ChallengeResponse:
				DCOLChallengeResponse response = (DCOLChallengeResponse)receivedData;
				// Only a ReturnKeyStatus reply continues: a first LoginData byte of 1 skips login
				// and goes to phase 2, and any other byte starts login phase 1. Any other login
				// state fails the boot.
				if (response.Data.LoginState == DCOLChallengeResponse.LoginStateType.ReturnKeyStatus)
				{
					if (response.Data.LoginData[0] == 1)
					{
						Context.Change(new DCOLBootPhase2State(), Param);
					}
					else
					{
						Context.Change(new DCOLLoginPhase1State(), Param);
					}
				}
				else
				{
					Context.Change(new DCOLBootFailedState(), Param);
				}
				break;

			case DCOLReceivedDataID.ACK:
				break;
			}
		}
	}

	/// <summary>
	/// Starts the challenge exchange, identifying the receiver from option page 0 stored during
	/// phase 1.
	/// </summary>
	public class DCOLLoginPhase1State : DCOLBootManagerState
	{
		public override void Change()
		{
			Log.Instance<DCOLLoginPhase1State>(this).Debug("[DCOLLoginPhase1State] Start");
			Context.State.Param.BootManager.DataReceived += OnDataReceived;
			Context.StartTimer(5000);

			DCOLRetOpt.OptionPage0 retOpt = (DCOLRetOpt.OptionPage0)Context.State.Param.ReceivedOptionPages[DCOLRetOpt.OptionPageID.Page0];
			// A ReceiverType of 0 falls back to ExtendedReceiverID, so exactly one of the two
			// identifiers is sent.
			if (retOpt.ReceiverType != 0)
			{
				Context.PublishLoginPhase1(retOpt.ReceiverType);
			}
			else
			{
				Context.PublishLoginPhase1(retOpt.ExtendedReceiverID);
			}
		}

		public override void OnFinished()
		{
			Context.StopTimer();
			Context.State.Param.BootManager.DataReceived -= OnDataReceived;
			Log.Instance<DCOLLoginPhase1State>(this).Debug("[DCOLLoginPhase1State] Stop");
		}

		private void OnDataReceived(IDCOLReceivedData receivedData)
		{
			switch (receivedData.ID)
			{
			case DCOLReceivedDataID.ChallengeResponse:
				DCOLChallengeResponse response = (DCOLChallengeResponse)receivedData;
				// Either challenge variant is accepted; any other login state ends the boot as
				// failed.
				if (response.Data.LoginState == DCOLChallengeResponse.LoginStateType.ReturnChallenge
					|| response.Data.LoginState == DCOLChallengeResponse.LoginStateType.ReturnChallengeExt)
				{
					// Keeps the challenge bytes in Param so the next state can publish them after
					// this one finishes.
					Context.State.Param.ChallengeData = response.Data.LoginData;
					Context.Change(new DCOLLoginPhase2State(), Param);
				}
				else
				{
					Context.Change(new DCOLBootFailedState(), Param);
				}
				break;

			case DCOLReceivedDataID.ACK:
				break;
			}
		}
	}

	/// <summary>
	/// Sends the stored challenge data and waits for the authentication result.
	/// </summary>
	public class DCOLLoginPhase2State : DCOLBootManagerState
	{
		public override void Change()
		{
			Log.Instance<DCOLLoginPhase2State>(this).Debug("[DCOLLoginPhase2State] Start");
			Context.State.Param.BootManager.DataReceived += OnDataReceived;
			Context.StartTimer(5000);
			Context.PublishLoginPhase2(Context.State.Param.ChallengeData);
		}

		public override void OnFinished()
		{
			Context.StopTimer();
			Context.State.Param.BootManager.DataReceived -= OnDataReceived;
			Log.Instance<DCOLLoginPhase2State>(this).Debug("[DCOLLoginPhase2State] Stop");
		}

		private void OnDataReceived(IDCOLReceivedData receivedData)
		{
			switch (receivedData.ID)
			{
			case DCOLReceivedDataID.ChallengeResponse:
				DCOLChallengeResponse response = (DCOLChallengeResponse)receivedData;
				if (response.Data.LoginState == DCOLChallengeResponse.LoginStateType.ReturnAuthenticate)
				{
					// The first LoginData byte is read as an AuthenticationStatus; only Passed
					// continues to phase 2, and every other value, including ones outside the
					// enum, fails the boot.
					switch ((DCOLChallengeResponse.AuthenticationStatus)response.Data.LoginData[0])
					{
					case DCOLChallengeResponse.AuthenticationStatus.Passed:
						Context.Change(new DCOLBootPhase2State(), Param);
						break;

					case DCOLChallengeResponse.AuthenticationStatus.Failed:
					case DCOLChallengeResponse.AuthenticationStatus.FailedNeedPosition:
						Context.Change(new DCOLBootFailedState(), Param);
						break;

					default:
						Context.Change(new DCOLBootFailedState(), Param);
						break;
					}
				}
				else
				{
					Context.Change(new DCOLBootFailedState(), Param);
				}
				break;

			case DCOLReceivedDataID.ACK:
				break;
			}
		}
	}

	/// <summary>
	/// Publishes all stored option pages, then needs an ADStat packet before the first ACK or GSOF
	/// arrives.
	/// </summary>
	public class DCOLBootPhase2State : DCOLBootManagerState
	{
		public override void Change()
		{
			Log.Instance<DCOLBootPhase2State>(this).Debug("[DCOLBootPhase2State] Start");
			Context.State.Param.BootManager.DataReceived += OnDataReceived;
			Context.StartTimer(5000);
			Context.PublishBootPhase2(Context.State.Param.ReceivedOptionPages);
		}

		public override void OnFinished()
		{
			Context.StopTimer();
			Context.State.Param.BootManager.DataReceived -= OnDataReceived;
			Log.Instance<DCOLBootPhase2State>(this).Debug("[DCOLBootPhase2State] Stop");
		}

		private void OnDataReceived(IDCOLReceivedData receivedData)
		{
			switch (receivedData.ID)
			{
			case DCOLReceivedDataID.ADStat:
				// The as cast stores null when the packet is not a DCOLADStat, which the ACK and
				// GSOF branch then treats as a missing ADStat.
				Context.State.Param.ADStat = receivedData as DCOLADStat;
				break;

			case DCOLReceivedDataID.ACK:
			case DCOLReceivedDataID.GSOF:
				// An ACK or GSOF seen before any ADStat restarts the whole boot from
				// DCOLBootStartState.
				if (Context.State.Param.ADStat == null)
				{
					Context.StopTimer();
					Log.Instance<DCOLBootPhase2State>(this).Debug("[DCOLBootPhase2State] Missing ADSTAT packet - rebooting...");
					Context.Change(new DCOLBootStartState(), Param);
				}
				else
				{
					DCOLRetOpt.OptionPage1 optionPage = (DCOLRetOpt.OptionPage1)Context.State.Param.ReceivedOptionPages[DCOLRetOpt.OptionPageID.Page1];
					// Bit 7 of option word 0 chooses the path: a word of 0x80 leads to phase 3,
					// while 0x00 completes the boot straight away.
					if ((optionPage.OptionBlockBits[0] & (1 << 7)) == (1 << 7))
					{
						Log.Instance<DCOLBootPhase2State>(this).Debug("[DCOLBootPhase3State] Binary outputs enabled, using RAWDATA for positioning.");
						Context.Change(new DCOLBootPhase3State(), Param);
					}
					else
					{
						Log.Instance<DCOLBootPhase2State>(this).Debug("[DCOLBootPhase3State] Binary outputs disabled, using GSOF for positioning.");
						Context.Change(new DCOLBootCompleteState(), Param);
					}
					break;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Requests raw data and finishes when either an ACK or a RawData packet arrives; GSOF packets
	/// are ignored while waiting.
	/// </summary>
	public class DCOLBootPhase3State : DCOLBootManagerState
	{
		public override void Change()
		{
			Log.Instance<DCOLBootPhase3State>(this).Debug("[DCOLBootPhase3State] Start");
			Context.State.Param.BootManager.DataReceived += OnDataReceived;
			Context.StartTimer(5000);
			Context.PublishBootPhase3();
		}

		public override void OnFinished()
		{
			Context.StopTimer();
			Context.State.Param.BootManager.DataReceived -= OnDataReceived;
			Log.Instance<DCOLBootPhase3State>(this).Debug("[DCOLBootPhase3State] Stop");
		}

		private void OnDataReceived(IDCOLReceivedData receivedData)
		{
			switch (receivedData.ID)
			{
			case DCOLReceivedDataID.ACK:
			case DCOLReceivedDataID.RawData:
				Log.Instance<DCOLBootPhase3State>(this).Debug("[DCOLBootPhase3State] Received RAWDATA");
				Context.Change(new DCOLBootCompleteState(), Param);
				break;

			case DCOLReceivedDataID.GSOF:
				break;
			}
		}
	}

	public class DCOLBootCompleteState : DCOLBootManagerState
	{
		/// <summary>
		/// Receiver port numbers as the receiver reports them, starting at 1; CreateReceiverPort
		/// turns these into per-type indexes.
		/// </summary>
		private enum DCOLReceiverPortID
		{
			Serial1 = 1,
			Serial2 = 2,
			Serial3 = 3,
			BluetoothGNSS = 11,
			USB = 16,
			BluetoothSPP1 = 18,
			BluetoothSPP2 = 19,
			BluetoothSPP3 = 20,
			NetworkSocket1 = 21,
			NetworkSocket2 = 22,
			NetworkSocket3 = 23,
			NetworkSocket4 = 24,
			NetworkSocket5 = 25,
			NetworkSocket6 = 26,
			NetworkSocket7 = 27,
			NetworkSocket8 = 28,
			NetworkSocket9 = 29,
			NetworkSocket10 = 30,
			iAP2NMEA = 47,
			iAP2GNSS = 48,
			iAP2Correction = 49
		}

		public override void Change()
		{
			Log.Instance<DCOLBootCompleteState>(this).Debug("[DCOLBootCompleteState] Start");
			// This state waits for no packet, so it starts no timer of its own.
			Context.StopTimer();
			ReceiverInfo info = new ReceiverInfo();
			info.Protocol = "DCOL";
			info.Chipset = "Maxwell V";
			info.DeviceID = Context.State.Param.BreakInfo.ProductName;
			info.AlphaBetaFirmware = false;
			info.ProductVersion = Context.State.Param.BreakInfo.SoftwareVersion;
			// AlphaBetaFirmware is set only when a reference version was reported.
			if (Context.State.Param.BreakInfo.RefVer != null)
			{
				info.AlphaBetaFirmware = true;
				info.ReferenceVersion = Context.State.Param.BreakInfo.RefVer;
			}
			// CoreVersion starts as ReferenceVersion and is replaced by CoreVer when present; with
			// RefVer set and CoreVer null, both report RefVer.
			info.CoreVersion = info.ReferenceVersion;
			if (Context.State.Param.BreakInfo.CoreVer != null)
			{
				info.CoreVersion = Context.State.Param.BreakInfo.CoreVer;
			}
			info.SerialID = Context.State.Param.BreakInfo.Serial;

			ReceiverCapabilities capabilities = new ReceiverCapabilities();
			capabilities.PowerLevelCapable = true;
			// ADStat is non-null here, because phase 2 moves on only after storing one, either
			// directly or through phase 3.
			capabilities.HasSmartBattery = Context.State.Param.ADStat.Data.HasSmartBattery;
			capabilities.HasInternalAntenna = true;
			capabilities.HasExternalAntenna = true;
			capabilities.BluetoothCapable = true;
			capabilities.ResetCapable = true;
			capabilities.ResetRequiresReconnect = true;
			capabilities.ResetWaitIntervalSecs = 60;
			capabilities.ConfigurationCapable = true;
			capabilities.AccuracyLevel = ReceiverCapabilitiesConstants.AccuracyLevel.Submetre;

			// Use option pages 0 and 1 of the RetOpt packet
			DCOLRetOpt.OptionPage0 k70optionPage0 = (DCOLRetOpt.OptionPage0)Context.State.Param.ReceivedOptionPages[DCOLRetOpt.OptionPageID.Page0];
			DCOLRetOpt.OptionPage1 k70optionPage1 = (DCOLRetOpt.OptionPage1)Context.State.Param.ReceivedOptionPages[DCOLRetOpt.OptionPageID.Page1];

			// Ports are populated based on option bits
			List<ReceiverPort> ports = new List<ReceiverPort>();
			// Bit 18 of option word 0 adds all four Bluetooth ports with indexes 0 to 3.
			if ((k70optionPage1.OptionBlockBits[0] & (1 << 18)) == (1 << 18))
			{
				ports.Add(new BluetoothReceiverPort(0, (byte)DCOLReceiverPortID.BluetoothGNSS));
				ports.Add(new BluetoothReceiverPort(1, (byte)DCOLReceiverPortID.BluetoothSPP1));
				ports.Add(new BluetoothReceiverPort(2, (byte)DCOLReceiverPortID.BluetoothSPP2));
				ports.Add(new BluetoothReceiverPort(3, (byte)DCOLReceiverPortID.BluetoothSPP3));
			}

			// Connected port is defined by the receiver
			byte connectedPort = (byte)Context.State.Param.BreakInfo.Port.PortID;
			capabilities.ConnectedPort = CreateReceiverPort(connectedPort);
			// A Bluetooth connected port is not added again, since those IDs are the ones the
			// option-bit block above adds; any other connected port is appended after them.
			switch (connectedPort)
			{
			case (byte)DCOLReceiverPortID.BluetoothGNSS:
			case (byte)DCOLReceiverPortID.BluetoothSPP1:
			case (byte)DCOLReceiverPortID.BluetoothSPP2:
			case (byte)DCOLReceiverPortID.BluetoothSPP3:
				break;

			default:
				ports.Add(capabilities.ConnectedPort);
				break;
			}

			capabilities.ReceiverPorts = new System.Collections.ObjectModel.ReadOnlyCollection<ReceiverPort>(ports);

			// Check option bits for supported frequencies
			// all receivers have L1 capability
			bool supportsL2 = k70optionPage0.OperationL1L2 == 2;
			// L2 comes from OperationL1L2 equal to 2 and L5 from bit 29 of option word 0; GPS
			// below counts as supported when bit 12 of word 1 is clear.
			bool supportsL5 = (k70optionPage1.OptionBlockBits[0] & (1 << 29)) == (1 << 29);
			// Check option bits for supported constellations
			bool supportsGPS = (k70optionPage1.OptionBlockBits[1] & (1 << 12)) == 0;
			// Unlike GPS, these flags mean support when the bit is set: GLONASS bit 0, Galileo bit
			// 23 and BeiDou bit 20 of word 1, and SBAS bit 2 of word 2.
			bool supportsGlonass = (k70optionPage1.OptionBlockBits[1] & (1 << 0)) == (1 << 0);
			bool supportsGalileo = (k70optionPage1.OptionBlockBits[1] & (1 << 23)) == (1 << 23);
			bool supportsBeidou = (k70optionPage1.OptionBlockBits[1] & (1 << 20)) == (1 << 20);
			bool supportsSBAS = (k70optionPage1.OptionBlockBits[2] & (1 << 2)) == (1 << 2);

			// L1 is the base and all receivers have it
			capabilities.SupportedFrequencyBands = 1u;
			if (supportsL2)
			{
				capabilities.SupportedFrequencyBands |= 2u;
			}
			if (supportsL5)
			{
				capabilities.SupportedFrequencyBands |= 4u;
			}
			// Bit 1 of SupportedGNSS is set for every receiver, and the constellation flags are
			// added on top as bits 2 to 32.
			capabilities.SupportedGNSS = 1u;
			if (supportsGPS)
			{
				capabilities.SupportedGNSS |= 2u;
			}
			if (supportsGlonass)
			{
				capabilities.SupportedGNSS |= 4u;
			}
			// Galileo adds band 8, plus 48 with L2 and 64 with L5; for example, L2 with Galileo
			// and no L5 or BeiDou gives 1|2|8|48 = 59.
			if (supportsGalileo)
			{
				capabilities.SupportedGNSS |= 8u;
				capabilities.SupportedFrequencyBands |= 8u;
				if (supportsL2)
				{
					capabilities.SupportedFrequencyBands |= 48u;
				}
				if (supportsL5)
				{
					capabilities.SupportedFrequencyBands |= 64u;
				}
			}
			// BeiDou adds 128, plus 256 with L2 and 512 with L5; a receiver with every option
			// reaches 1023 bands.
			if (supportsBeidou)
			{
				capabilities.SupportedGNSS |= 16u;
				capabilities.SupportedFrequencyBands |= 128u;
				if (supportsL2)
				{
					capabilities.SupportedFrequencyBands |= 256u;
				}
				if (supportsL5)
				{
					capabilities.SupportedFrequencyBands |= 512u;
				}
			}
			if (supportsSBAS)
			{
				capabilities.SupportedGNSS |= 32u;
			}

			// RTX capable (implies L-band)
			capabilities.RTXCapable = ((k70optionPage1.ExtraFirmwareOptions2 & (1 << 3)) == (1 << 3));
			// The L-band mask starts empty and gains value 2 only from bit 4 of
			// ExtraFirmwareOptions2, separately from the RTX flag taken from bit 3.
			capabilities.SupportedLBand = 0u;
			if ((k70optionPage1.ExtraFirmwareOptions2 & (1 << 4)) == (1 << 4))
			{
				capabilities.SupportedLBand |= 2u;
			}

			// No further Change follows, so the machine ends in this state after publishing.
			Context.PublishBootComplete(info, capabilities);
			Log.Instance<DCOLBootCompleteState>(this).Debug("[DCOLBootCompleteState] Stop");
		}

		/// <summary>
		/// Maps a one-based receiver port ID to a port object with a zero-based index per type:
		/// Serial1 to 3 become 0 to 2, BluetoothSPP2 (19) becomes 19 - 18 + 1 = 2, NetworkSocket10
		/// (30) becomes 9, and iAP2 47 to 49 become 0 to 2. BluetoothGNSS and USB use index 0, and
		/// any other ID returns null.
		/// </summary>
		public ReceiverPort CreateReceiverPort(byte oneBasedReceiverPort)
		{
			ReceiverPort port = null;
			switch ((DCOLReceiverPortID)oneBasedReceiverPort)
			{
			case DCOLReceiverPortID.Serial1:
			case DCOLReceiverPortID.Serial2:
			case DCOLReceiverPortID.Serial3:
				port = new SerialReceiverPort((byte)(oneBasedReceiverPort - 1), oneBasedReceiverPort);
				break;

			case DCOLReceiverPortID.BluetoothGNSS:
				port = new BluetoothReceiverPort(0, oneBasedReceiverPort);
				break;

			case DCOLReceiverPortID.USB:
				port = new USBReceiverPort(0, oneBasedReceiverPort);
				break;

			case DCOLReceiverPortID.BluetoothSPP1:
			case DCOLReceiverPortID.BluetoothSPP2:
			case DCOLReceiverPortID.BluetoothSPP3:
				port = new BluetoothReceiverPort((byte)(oneBasedReceiverPort - (byte)DCOLReceiverPortID.BluetoothSPP1 + 1), oneBasedReceiverPort);
				break;

			case DCOLReceiverPortID.NetworkSocket1:
			case DCOLReceiverPortID.NetworkSocket2:
			case DCOLReceiverPortID.NetworkSocket3:
			case DCOLReceiverPortID.NetworkSocket4:
			case DCOLReceiverPortID.NetworkSocket5:
			case DCOLReceiverPortID.NetworkSocket6:
			case DCOLReceiverPortID.NetworkSocket7:
			case DCOLReceiverPortID.NetworkSocket8:
			case DCOLReceiverPortID.NetworkSocket9:
			case DCOLReceiverPortID.NetworkSocket10:
				port = new NetworkSocketReceiverPort((byte)(oneBasedReceiverPort - (byte)DCOLReceiverPortID.NetworkSocket1), oneBasedReceiverPort);
				break;

			case DCOLReceiverPortID.iAP2NMEA:
			case DCOLReceiverPortID.iAP2GNSS:
			case DCOLReceiverPortID.iAP2Correction:
				port = new iAP2ReceiverPort((byte)(oneBasedReceiverPort - (byte)DCOLReceiverPortID.iAP2NMEA), oneBasedReceiverPort);
				break;

			default:
				break;
			}
			return port;
		}
	}

	/// <summary>
	/// Restarts the boot from DCOLBootStartState at once, with the same Param.
	/// </summary>
	public class DCOLAttemptTimeoutState : DCOLBootManagerState
	{
		public override void Change()
		{
			Log.Instance<DCOLAttemptTimeoutState>(this).Debug("[DCOLAttemptTimeoutState] Start");
			Log.Instance<DCOLAttemptTimeoutState>(this).Debug("[DCOLAttemptTimeoutState] Stop");
			Context.Change(new DCOLBootStartState(), Param);
		}
	}

	/// <summary>
	/// Publishes the failure and makes no further transition, so the boot stops here.
	/// </summary>
	public class DCOLBootFailedState : DCOLBootManagerState
	{
		public override void Change()
		{
			Log.Instance<DCOLBootFailedState>(this).Debug("[DCOLBootFailedState] Start");
			Context.PublishBootFailed();
			Log.Instance<DCOLBootFailedState>(this).Debug("[DCOLBootFailedState] Stop");
		}
	}
}
