/*
 * Runs the boot sequence of a SiRF receiver as a chain of states that share one Param object,
 * handed on with every Context.Change. The start state waits for a software version, phase 1
 * checks the navigation parameters' power mask against the required SNR mask, phase 2 waits for a
 * second version reply, and the complete state publishes receiver info and capabilities. The
 * listening states subscribe to BootManager.DataReceived in Change and unsubscribe in OnFinished.
 * The timeout state spends one boot attempt, then either restarts the sequence or fails.
 */
using System;

using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    public class SiRFBootStartState : SiRFBootManagerState
    {
        public override void Change()
        {
            // With no attempts left, the state fails at once, without subscribing or publishing
            // anything.
            if (0 == Param.BootAttemptsRemaining)
            {
                Context.Change(new SiRFBootFailedState(), Param);
            }
	    else
	    {
                Context.State.Param.BootManager.DataReceived += new CoralReef.ProtectedEventHandler<ISiRFReceivedData>(OnDataReceived);
                Context.PublishBootStart();
            }
        }

        /// <summary>
        /// Removing the handler added in Change keeps a replaced state from reacting to later data.
        /// </summary>
        public override void OnFinished()
        {
            Context.State.Param.BootManager.DataReceived -= new CoralReef.ProtectedEventHandler<ISiRFReceivedData>(OnDataReceived);
        }

        private void OnDataReceived(ISiRFReceivedData receivedData)
        {
            // Other message IDs are ignored, so this state stays current until a software version
            // arrives.
            switch (receivedData.ID)
            {
                case SiRFReceivedDataID.SoftwareVersion:
                    {
                            // Phase 2 and the complete state both read this stored version to
                            // derive the chipset and receiver strings.
                            Param.SoftwareVersion = (SiRFSoftwareVersion)receivedData;
                            Context.Change(new SiRFBootPhase1State(), Param);
                    }
                    break;
            }
        }
    }

    public class SiRFBootPhase1State : SiRFBootManagerState
    {
        public override void Change()
        {
            Context.State.Param.BootManager.DataReceived += new CoralReef.ProtectedEventHandler<ISiRFReceivedData>(OnDataReceived);
            Context.PublishBootPhase1();
        }

        public override void OnFinished()
        {
            Context.State.Param.BootManager.DataReceived -= new CoralReef.ProtectedEventHandler<ISiRFReceivedData>(OnDataReceived);
        }

        private void OnDataReceived(ISiRFReceivedData receivedData)
        {
            switch (receivedData.ID)
            {
                case SiRFReceivedDataID.NavigationParameters:
                    {
                        SiRFNavigationParameters navigationParameters = (SiRFNavigationParameters)receivedData;

                        // Example: if MaxSNRResetAttempts were 3, mismatches seen at counts 0, 1
                        // and 2 republish phase 1 and raise the count to 3. The fourth mismatch
                        // then fails the boot.
                        if (SiRFBootManagerStateData.RequiredSNRMask != navigationParameters.PowerMask)
                        {
                            if (SiRFBootManagerStateData.MaxSNRResetAttempts <= Param.SNRResetAttempts)
                            {
                                Context.Change(new SiRFBootFailedState(), Param);
                            }
                            else
                            {
                                // Republishing phase 1 asks again while this state stays
                                // subscribed, so the next navigation parameters come back to this
                                // same handler.
                                Context.PublishBootPhase1();
                                Param.SNRResetAttempts = Param.SNRResetAttempts + 1;
                            }
                        }
                        else
                        {
                            Context.Change(new SiRFBootPhase2State(), Param);
                        }
                    }
                    break;
            }
        }
    }

    public class SiRFBootPhase2State : SiRFBootManagerState
    {
        public override void Change()
        {
            string chipset;
            // This relies on Param.SoftwareVersion, which is set in the start state before the
            // sequence reaches phase 2.
            SiRFSupportInfo.ChipsetFromVersionString(Param.SoftwareVersion.Version, out chipset);
            Context.State.Param.BootManager.DataReceived += new CoralReef.ProtectedEventHandler<ISiRFReceivedData>(OnDataReceived);
            Context.PublishBootPhase2(chipset);
        }

        public override void OnFinished()
        {
            Context.State.Param.BootManager.DataReceived -= new CoralReef.ProtectedEventHandler<ISiRFReceivedData>(OnDataReceived);
        }

        private void OnDataReceived(ISiRFReceivedData receivedData)
        {
            switch (receivedData.ID)
            {
                // The content of this reply is not read. Its arrival alone completes the boot, and
                // the version stored by the start state stays in use.
                case SiRFReceivedDataID.SoftwareVersion:
                    Context.Change(new SiRFBootCompleteState(), Param);
                    break;
            }
        }
    }

    public class SiRFBootCompleteState : SiRFBootManagerState
    {
        public override void Change()
        {
            string receiver = "";
            string chipset = "";
            ReceiverInfo info = new ReceiverInfo();
            info.Protocol = "SiRF";
            SiRFSupportInfo.ReceiverFromVersionString(Param.SoftwareVersion.Version, out receiver);
            SiRFSupportInfo.ChipsetFromVersionString(Param.SoftwareVersion.Version, out chipset);
            info.DeviceID = receiver;
            info.Chipset = chipset;

            ReceiverCapabilities caps = new ReceiverCapabilities();
            caps.HasInternalAntenna = true;

            // The Bluetooth flag depends on an exact match with one device ID string. Every other
            // capability below is set the same way for every receiver.
            if ("#8762#" == info.DeviceID)
            {
                caps.BluetoothCapable = true;
            }

            caps.ResetCapable = true;
            caps.ResetRequiresReconnect = true;
            caps.ResetWaitIntervalSecs = 0;
            caps.ConfigurationCapable = true;
            caps.AccuracyLevel = ReceiverCapabilitiesConstants.AccuracyLevel.Metre;
            caps.SupportedGNSS = 3;
            caps.SupportedFrequencyBands = 1;

            Context.PublishBootComplete(info, caps);
        }
    }

    public class SiRFAttemptTimeoutState : SiRFBootManagerState
    {
        public override void Change()
        {
            // The count drops before the check: 1 remaining leads to failure, while 3 restarts
            // with 2 left.
            Param.BootAttemptsRemaining = Param.BootAttemptsRemaining - 1;
            if (0 == Param.BootAttemptsRemaining)
            {
                Context.Change(new SiRFBootFailedState(), Param);
            }
            else
            {
                Context.Change(new SiRFBootStartState(), Param);
            }
        }
    }

    public class SiRFBootFailedState : SiRFBootManagerState
    {
        public override void Change()
        {
            // This is a terminal state: it never subscribes, so no further received data is
            // handled.
            Context.PublishBootFailed();
        }
    }
}
