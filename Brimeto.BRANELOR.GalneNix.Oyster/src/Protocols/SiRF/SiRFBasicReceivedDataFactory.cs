/*
 * Turns each received SiRF frame into a typed data object chosen by the frame's ID. Objects that
 * report themselves invalid are logged as errors and dropped. The rest are published through the
 * DataReceived event. An ID with no matching case produces nothing, while the None ID throws. The
 * factory keeps no state between frames, so the empty Reset has nothing to clear.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary>
    /// Implements IBasicReceivedDataFactory<T> which creates Basic Data.
    /// </summary>
    public class SiRFBasicReceivedDataFactory : IBasicReceivedDataFactory<SiRFReceivedFrame, ISiRFReceivedData>
    {
        /// <summary>
        /// Triggered when received data is created.
        /// </summary>
        public event ProtectedEventHandler<ISiRFReceivedData> DataReceived;

        public SiRFBasicReceivedDataFactory()
        { }

        #region IBasicReceivedDataFactory Members

        /// <summary>
        /// Creates basic data from frame data. Throughs away unsupported frames and invalid 
        /// frames.
        /// </summary>
        public void OnDataReceived(SiRFReceivedFrame frame)
        {
            ISiRFReceivedData receivedData = null;
            // The cast does not check that frame.ID is a defined enum value; an undefined value
            // matches no case and leaves receivedData null, so the frame is silently ignored.
            SiRFReceivedDataID id = (SiRFReceivedDataID)frame.ID;

            switch (id)
            {
                case SiRFReceivedDataID.None:
                    // None is treated as an error rather than skipped: the exception reaches the
                    // caller of OnDataReceived and nothing is published.
                    throw new System.InvalidOperationException("[SiRF] Invalid ID");
                case SiRFReceivedDataID.MeasuredNagivation:
                    receivedData = new SiRFMeasuredNagivation(frame);
                    break;
                case SiRFReceivedDataID.MeasuredTracker:
                    receivedData = new SiRFMeasuredTracker(frame);
                    break;
                case SiRFReceivedDataID.SoftwareVersion:
                    receivedData = new SiRFSoftwareVersion(frame);
                    break;
                case SiRFReceivedDataID.ClockStatus:
                    receivedData = new SiRFClockStatus(frame);
                    break;
                case SiRFReceivedDataID.NavigationMeasurement:
                    receivedData = new SiRFNavigationMeasurement(frame);
                    break;
                case SiRFReceivedDataID.NavigationDGPS:
                    receivedData = new SiRFNavigationDGPS(frame);
                    break;
                case SiRFReceivedDataID.CommandACK:
                    receivedData = new SiRFCommandACK(frame);
                    break;
                case SiRFReceivedDataID.CommandNAK:
                    receivedData = new SiRFCommandNAK(frame);
                    break;
                case SiRFReceivedDataID.NavigationParameters:
                    receivedData = new SiRFNavigationParameters(frame);
                    break;
                case SiRFReceivedDataID.GeodeticNavigation:
                    receivedData = new SiRFGeodeticNavigation(frame);
                    break;
                case SiRFReceivedDataID.SBASParameters:
                    receivedData = new SiRFSBASParameters(frame);
                    break;
            }

            // The null check covers unsupported IDs; IsValid is read only for objects that were
            // actually built.
            if (receivedData != null && !receivedData.IsValid)
            {
                Log.Instance(this).ErrorFormat("Throwing away invalid SiRF received data, ID: {0}", (SiRFReceivedDataID)frame.ID);
                receivedData = null;
            }

            // Subscribers see only objects that were built and passed validation, so they need no
            // IsValid check of their own.
            if (receivedData != null)
            {
                ProtectedEventHandlerHelper.Publish(DataReceived, receivedData);
            }
        }
        #endregion

        /// <summary>
        /// No state is kept between frames, so there is nothing to clear.
        /// </summary>
        public void Reset()
        {
        }
    }
}
