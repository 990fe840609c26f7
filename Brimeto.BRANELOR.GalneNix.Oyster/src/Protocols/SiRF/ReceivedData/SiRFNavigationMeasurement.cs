/*
 * Turns one received navigation-measurement frame into a read-only set of per-channel tracking
 * values. The public constructor reads each field from the frame in a fixed order through
 * FrameAccessor, then marks the object valid with the frame's timestamp. The getters only return
 * what was read. Clone goes through a private copy constructor that duplicates every field and
 * gives the copy its own SNR array.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

    public sealed class SiRFNavigationMeasurement : SiRFReceivedDataBase
    {
        /// <summary>
        /// Number of SNR bytes taken from the frame, and the length of the array a clone copies
        /// into. Changing it changes where every field read after the SNRs starts.
        /// </summary>
        private const byte MaxSNRs = 10;

        private byte _channelID;

        private UInt32 _timeTagMS;
        
        private byte _prn;
        
        private Double _gpsTimeOfWeek;

        private Double _pseudoRange;
        
        private Single _carrierFrequency;
        
        private Double _carrierPhase;

        private UInt16 _timeInTrackMS;

        /// <summary>
        /// Bit values for testing the raw SyncMask byte, since the class stores and returns the
        /// byte itself. A caller checks (SyncMask &amp; (Byte)SyncMasks.DataSync) != 0, which is
        /// true for a byte of 0x0F and false for 0x07.
        /// </summary>
        [Flags]
        public enum SyncMasks
        {
            None = 0x00,
            DataSync = 0x08
        }

        private Byte _syncMask;
        /// <summary>
        /// The constructor replaces this array with the one the accessor hands back. The copy
        /// constructor keeps this ten-byte array and fills it instead.
        /// </summary>
        private Byte[] _snrs = new Byte[MaxSNRs];

        private UInt16 _deltaRangeInterval;

        private UInt16 _meanDeltaRangeTimeMS;
        
        private UInt16 _extrapolationTimeMS;

        private Byte _phaseErrorCount;
        
        private Byte _lowPowerCount;

        public Byte ChannelID
        {
            get { return _channelID; }
        }

        public UInt32 TimeTagMS
        {
            get { return _timeTagMS; }
        }

        public Byte PRN
        {
            get { return _prn; }
        }

        public Double GPSTimeOfWeek
        {
            get { return _gpsTimeOfWeek; }
        }

        public Double PseudoRange
        {
            get { return _pseudoRange; }
        }

        public Single CarrierFrequency
        {
            get { return _carrierFrequency; }
        }

        public Double CarrierPhase
        {
            get { return _carrierPhase; }
        }

        public UInt16 TimeInTrackMS
        {
            get { return _timeInTrackMS; }
        }

        public Byte SyncMask
        {
            get { return _syncMask; }
        }

        /// <summary>
        /// Each read wraps the stored array in a new read-only view. Callers cannot write through
        /// the view, but it reads the same array rather than a snapshot.
        /// </summary>
        public ReadOnlyCollection<Byte> SNRs
        {
            get { return new ReadOnlyCollection<Byte>(_snrs); }
        }

        public UInt16 DeltaRangeInterval
        {
            get { return _deltaRangeInterval; }
        }
        
        public UInt16 MeanDeltaRangeTimeMS
        {
            get { return _meanDeltaRangeTimeMS; }
        }
        
        public UInt16 ExtrapolationTimeMS
        {
            get { return _extrapolationTimeMS; }
        }
        
        public Byte PhaseErrorCount
        {
            get { return _phaseErrorCount; }
        }
        
        public Byte LowPowerCount
        {
            get { return _lowPowerCount; }
        }

        /// <summary>
        /// Each GetValue call takes the next value from the frame, so the order of the calls below
        /// is the payload layout. Moving or dropping one call shifts every later field.
        /// </summary>
        public SiRFNavigationMeasurement(ISiRFReceivedFrame frame)
            : base(frame, SiRFReceivedDataID.NavigationMeasurement)
        {
            FrameAccessor.GetValue(frame, out _channelID);

            FrameAccessor.GetValue(frame, out _timeTagMS);

            FrameAccessor.GetValue(frame, out _prn);
            FrameAccessor.GetValue(frame, out _gpsTimeOfWeek);

            FrameAccessor.GetValue(frame, out _pseudoRange);
            FrameAccessor.GetValue(frame, out _carrierFrequency);
            FrameAccessor.GetValue(frame, out _carrierPhase);

            FrameAccessor.GetValue(frame, out _timeInTrackMS);
            FrameAccessor.GetValue(frame, out _syncMask);

            FrameAccessor.GetValue(frame, out _snrs, MaxSNRs);

            FrameAccessor.GetValue(frame, out _deltaRangeInterval);
            FrameAccessor.GetValue(frame, out _meanDeltaRangeTimeMS);
            FrameAccessor.GetValue(frame, out _extrapolationTimeMS);

            FrameAccessor.GetValue(frame, out _phaseErrorCount);
            FrameAccessor.GetValue(frame, out _lowPowerCount);

            // Reached only after every read has returned, so a frame that fails part-way through
            // never yields an object.
            base.MarkValid(frame.Timestamp);
        }

        public override Object Clone()
        {
            return new SiRFNavigationMeasurement(this);
        }

        /// <summary>
        /// Only Clone calls this. Value fields are assigned directly and the SNR bytes are copied,
        /// so the two objects never share an array.
        /// </summary>
        private SiRFNavigationMeasurement(SiRFNavigationMeasurement other) : base(other)
        {
            if (null == other)
                throw new ArgumentNullException("other");

            _channelID = other._channelID;
            
            _timeTagMS = other._timeTagMS;

            _prn = other._prn;
            _gpsTimeOfWeek = other._gpsTimeOfWeek;

            _pseudoRange = other._pseudoRange;
            _carrierFrequency = other._carrierFrequency;
            _carrierPhase = other._carrierPhase;

            _timeInTrackMS = other._timeInTrackMS;
            _syncMask = other._syncMask;

            other._snrs.CopyTo(_snrs, 0);

            _deltaRangeInterval = other._deltaRangeInterval;
            _meanDeltaRangeTimeMS = other._meanDeltaRangeTimeMS;
            _extrapolationTimeMS = other._extrapolationTimeMS;

            _phaseErrorCount = other._phaseErrorCount;
            _lowPowerCount = other._lowPowerCount;
        }
    }
}
