using System;
using System.Collections.Generic;
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef;


namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    ///<summary>Receives an arbitrary amount of data from a given port or datastream, and 
    ///determines whether or not it is a recognised OysterFrame. This class also maintains 
    ///buffers for each OysterFrame that can be received.</summary>
    public class FrameInputHandler : IDisposable
    {
        private EventWaitHandle _startedEvent = new ManualResetEvent(false);
        private Dictionary<KeyValuePair<int, int>, IFrameInputConverter> _converters;
        
        private int _unknownDataCount;
        #region Events

        ///<summary>This is fired when binary data is received that is not part of a recognised 
        ///Oyster Frame.</summary>
        public event ProtectedEventHandler<int> UnknownDataReceived;

        #endregion
        #region Properties

        public bool Started
        {
            // A zero timeout polls without blocking. The manual-reset event stays signalled until
            // Stop resets it.
            get { return _startedEvent.WaitOne(0, false); }
        }

        #endregion
        #region Public


        ///<summary>Begins processing data written to this class.</summary>
        public void Start()
        {
            _startedEvent.Set();
        }

        ///<summary>Stops processing of data written to this class.</summary>
        public void Stop()
        {
            _startedEvent.Reset();
        }

        ///<summary>Process the given byte of binary data.</summary>
        public void OnConnectionDataReceived(byte data)
        {
            if (!Started)
                return;
            Process(data);
            PublishUnrecognisedDataCount();
        }

        ///<summary>Install the given frame input converter. This must be added before Start
        ///is called.</summary>
        public void InstallConverter(IFrameInputConverter converter)
        {
            // The converter set is fixed while running. Dictionary.Add throws ArgumentException
            // for a second converter with the same key.
            if (Started)
                throw new InvalidOperationException("Cannot add converters when started.");
            if (_converters == null)
                _converters = new Dictionary<KeyValuePair<int, int>, IFrameInputConverter> {{converter.ConverterKey, converter}};
            else
                _converters.Add(converter.ConverterKey, converter);
        }

        #endregion
        #region Private

        private void Process(byte data)
        {
            if (_converters == null)
                return;

            var state = FrameBuildState.UnknownData;
            var partialConversions = 0;
            // An exception from one converter is logged and the rest of the loop is skipped for
            // this byte. Converters that already claimed the byte still keep it out of the unknown
            // count.
            try
            {
                foreach (var converter in _converters)
                {
                    // Every converter sees every byte, so several frame types can be tracked at
                    // once. A byte counts as unknown only when no converter reports a partial or
                    // complete frame.
                    state = converter.Value.Process(data);
                    switch (state)
                    {
                        case FrameBuildState.PartialFrame:
                            ++partialConversions;
                            break;
                        case FrameBuildState.CompleteFrame:
                            ++partialConversions;
                            // Reset after a complete frame so this converter starts its next frame
                            // at the following byte.
                            converter.Value.Reset();
                            break;
                        case FrameBuildState.UnknownData:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance<FrameInputHandler>(this).Error(ex.Message, ex);
            }
            if (partialConversions == 0)
                ++_unknownDataCount;
        }

        private void PublishUnrecognisedDataCount()
        {
            if (_unknownDataCount == 0)
                return;
            // Copied locally so an unsubscribe between the check and the call cannot leave a null
            // handler.
            var handler = UnknownDataReceived;
            if (handler != null)
                handler(_unknownDataCount);
            // Cleared even when nobody is subscribed, so bytes are never carried into a later
            // report. Each call adds at most one, so a report made after each byte always carries
            // 1.
            _unknownDataCount = 0;
        }

        #endregion
        #region IDisposable


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            if (_startedEvent != null)
            {
                _startedEvent.Reset();
                _startedEvent.Close();
                _startedEvent = null;
            }
        }

        #endregion
    }
}
