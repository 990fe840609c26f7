using System.Collections.ObjectModel;
using System.Linq;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection;

namespace Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection
{
    /// <summary>An IDeviceRecogniser implementation from which other more detailed DeviceRecognisers can inherit</summary>
    public abstract class DeviceRecogniserBase : IDeviceRecogniser
    {
        #region Enumerations
        /// <summary>Internal states</summary>
        private enum State
        {
            /// <summary>
            /// Tracks how far recognition has progressed; None is the starting value.
            /// </summary>
            None, Recognised, Unrecognised, Unsupported
        }
        #endregion

        #region Members
        /// <summary>Installation flag</summary>
        private bool IsInstalled = false;
        #endregion

        /// <summary>
        /// Derived recognisers raise this with the device info when a reply identifies their
        /// device.
        /// </summary>
        public abstract event ProtectedEventHandler<IDeviceInfo> Recognised;
        /// <summary>
        /// Raised when the device answers but cannot be handled; the detector maps this to the not
        /// supported outcome.
        /// </summary>
        public abstract event ProtectedEventHandler<IDeviceInfo> NotSupported;
        /// <summary>
        /// The converters whose received data is routed to OnBasicDataReceived once installed.
        /// </summary>
        public abstract ReadOnlyCollection<IBasicInputConverter> InputConverters { get; }
        /// <summary>
        /// Called once per attempt by the detector, and only when the connection can send data.
        /// </summary>
        public abstract void PromptDevice();

        /// <summary>Description</summary>
        public string Description { get; protected set; }

        /// <summary>Connection used for communication</summary>
        public IConnection Connection { get; protected set; }

        /// <summary>Attempt time</summary>
        public int MinAttemptTimeMS { get; protected set; }

        /// <summary>Default constructor</summary>
        public DeviceRecogniserBase()
        {
            // Thirty seconds is the default for connections that only listen; the detector times
            // each attempt with the smallest value among all recognisers.
            MinAttemptTimeMS = 30000;
        }

        /// <summary>End of installation</summary>
        public virtual void OnInstalled()
        {
            // Installation may be signalled more than once; repeating the subscription would
            // deliver each message twice.
            if (IsInstalled == true)
            {
                return;
            }
            // The flag is set before subscribing, so a second call made during subscription also
            // returns early.
            IsInstalled = true;
            // InputConverters must be available by now, since the subscription reads them.
            SubscribeToEvents();
        }

        /// <summary>Sets the connection to a given instance</summary>
        /// <param name="connection">Connection instance</param>
        public virtual void SetConnection(IConnection connection)
        {
            // Set member
            Connection = connection;

            // Communicating
            if (Connection.CanSendData)
            {
                // Five seconds
                MinAttemptTimeMS = 5000;
            }
        }

        /// <summary>Subscribe to events</summary>
        protected virtual void SubscribeToEvents()
        {
            // The same collection must be returned here and when unsubscribing, or handlers stay
            // attached.
            foreach (IBasicInputConverter inputConverter in this.InputConverters)
            {
                inputConverter.BasicDataReceived += OnBasicDataReceived;
            }
        }

        /// <summary>Unsubscribe from events</summary>
        protected virtual void UnsubscribeFromEvents()
        {
            // Removing a handler that was never added leaves the event unchanged.
            foreach (IBasicInputConverter inputConverter in this.InputConverters)
            {
                inputConverter.BasicDataReceived -= OnBasicDataReceived;
            }
        }

        /// <summary>Handle basic data receipt</summary>
        /// <param name="data">Received data</param>
        protected abstract void OnBasicDataReceived(IBasicReceivedData data);
        
        /// <summary>Sends the data within a given instance</summary>
        /// <param name="sendData">Send data instance</param>
        protected void SendData(IBasicSendData sendData)
        {
            // No connection
            if (this.Connection == null || this.Connection.IsOpen == false)
            {
                // With no open connection the frame is dropped quietly and the attempt simply
                // times out.
                return;
            }

            // Store the constructed frame
            IFrameSendData frameSendData = sendData.ConstructFrame();

            // Send the stored frame using the connection
            this.Connection.SendData(frameSendData.Store());
        }
    }
}
