/*
 * Decodes a received navigation-parameters frame into a read-only record of the receiver's
 * altitude-hold, degraded-mode, DOP, elevation, power, real-time-correction and low-power
 * settings. The public constructor reads every field from the frame in declaration order through
 * FrameAccessor, including four reserved blocks, and then marks itself valid with the frame's
 * timestamp. Settings are kept as raw bytes and integers, with no range checks and no enum
 * conversion. Clone uses a private copy constructor that copies each value and copies each
 * reserved block into the clone's own arrays.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

    public sealed class SiRFNavigationParameters : SiRFReceivedDataBase
    {
        /// <summary>
        /// Names the values a caller can compare with the raw RTSource byte by casting: None is 0,
        /// SBAS 1, ExternalRTCM 2, InternalBeacon 3 and UserSoftware 4. The class never converts to
        /// this enum, so a byte of 5 or more simply has no name.
        /// </summary>
        public enum RealTimeSource
        {
            None,
            SBAS,
            ExternalRTCM,
            InternalBeacon,
            UserSoftware
        }

        private Byte _subID;
        /// <summary>
        /// Sized 3 to match the count passed to the reader. The constructor replaces this array
        /// with the one the reader returns, while a clone keeps it and copies into it.
        /// </summary>
        private Byte[] _reserved1 = new Byte[3];

        private Byte _altHoldMode;
        private Byte _altHoldSource;
        private UInt16 _altSourceInput;

        private Byte _degradedMode;
        private Byte _degradedTimeout;
        private Byte _drTimeout;
        private Byte _trackSmoothMode;
        private Byte _staticNavigation;
        private Byte _threeSVLeastSquares;

        /// <summary>
        /// Like the other reserved blocks, these four bytes are read and kept so that every field
        /// after them is taken from the right position.
        /// </summary>
        private Byte[] _reserved2 = new Byte[4];

        private Byte _dopMaskMode;
        
        private UInt16 _elevationMask;
        
        private Byte _powerMask;

        private Byte[] _reserved3 = new Byte[4];

        private Byte _rtSource;
        private Byte _rtMode;
        private Byte _rtTimeout;

        private Byte[] _reserved4 = new Byte[4];

        private Byte _lpPushToFix;
        
        private UInt32 _lpOnTime;
        
        private UInt32 _lpInterval;
        
        private Byte _userTasksEnabled;
        
        private UInt32 _userTaskInterval;
        
        private Byte _lpPowerCyclingEnabled;
        
        private UInt32 _lpMaxAcqSearchTime;
        
        private UInt32 _lpMaxOffTime;

        private Byte _apmEnabledOrPowerDutyCycle;

        private UInt16 _numberOfFixes;
        private UInt16 _timeBetweenFixes;

        private Byte _horizVertErrorMax;
        
        private Byte _responseTimeMax;

        private Byte _timeAccuAndTimeDutyCyclePriority;

        public Byte SubID
        {
            get { return _subID; }
        }

        /// <summary>
        /// Each call builds a new read-only wrapper over the stored array. Reserved2, Reserved3 and
        /// Reserved4 behave the same way.
        /// </summary>
        public ReadOnlyCollection<Byte> Reserved1
        {
            get { return new ReadOnlyCollection<Byte>(_reserved1); }
        }

        public Byte AltHoldMode
        {
            get { return _altHoldMode; }
        }

        public Byte AltHoldSource
        {
            get { return _altHoldSource; }
        }

        public UInt16 AltSourceInput
        {
            get { return _altSourceInput; }
        }

        public Byte DegradedMode
        {
            get { return _degradedMode; }
        }

        public Byte DegradedTimeout
        {
            get { return _degradedTimeout; }
        }

        public Byte DRTimeout
        {
            get { return _drTimeout; }
        }

        public Byte TrackSmoothMode
        {
            get { return _trackSmoothMode; }
        }

        public Byte StaticNavigation
        {
            get { return _staticNavigation; }
        }

        public Byte ThreeSVLeastSquares
        {
            get { return _threeSVLeastSquares; }
        }

        public ReadOnlyCollection<Byte> Reserved2
        {
            get { return new ReadOnlyCollection<Byte>(_reserved2); }
        }

        public Byte DOPMaskMode
        {
            get { return _dopMaskMode; }
        }
        
        public UInt16 ElevationMask
        {
            get { return _elevationMask; }
        }
        
        public Byte PowerMask
        {
            get { return _powerMask; }
        }

        public ReadOnlyCollection<Byte> Reserved3
        {
            get { return new ReadOnlyCollection<Byte>(_reserved3); }
        }

        /// <summary>
        /// Returned as the raw byte. Compare it with a cast RealTimeSource value; for example,
        /// RTSource == (Byte)RealTimeSource.SBAS holds when the byte is 1.
        /// </summary>
        public Byte RTSource
        {
            get { return _rtSource; }
        }

        public Byte RTMode
        {
            get { return _rtMode; }
        }

        public Byte RTTimeout
        {
            get { return _rtTimeout; }
        }

        public ReadOnlyCollection<Byte> Reserved4
        {
            get { return new ReadOnlyCollection<Byte>(_reserved4); }
        }

        public Byte LPPushToFix
        {
            get { return _lpPushToFix; }
        }
        
        public UInt32 LPOnTime
        {
            get { return _lpOnTime; }
        }
        
        public UInt32 LPInterval
        {
            get { return _lpInterval; }
        }
        
        public Byte UserTasksEnabled
        {
            get { return _userTasksEnabled; }
        }
        
        public UInt32 UserTaskInterval
        {
            get { return _userTaskInterval; }
        }
        
        public Byte LPPowerCyclingEnabled
        {
            get { return _lpPowerCyclingEnabled; }
        }
        
        public UInt32 LPMaxAcqSearchTime
        {
            get { return _lpMaxAcqSearchTime; }
        }
        
        public UInt32 LPMaxOffTime
        {
            get { return _lpMaxOffTime; }
        }

        public Byte APMEnabledOrPowerDutyCycle
        {
            get { return _apmEnabledOrPowerDutyCycle; }
        }

        public UInt16 NumberOfFixes
        {
            get { return _numberOfFixes; }
        }

        public UInt16 TimeBetweenFixes
        {
            get { return _timeBetweenFixes; }
        }

        public Byte HorizVertErrorMax
        {
            get { return _horizVertErrorMax; }
        }

        public Byte ResponseTimeMax
        {
            get { return _responseTimeMax; }
        }

        public Byte TimeAccuAndTimeDutyCyclePriority
        {
            get { return _timeAccuAndTimeDutyCyclePriority; }
        }

        /// <summary>
        /// Reads the payload strictly in the order below, because each GetValue call takes the next
        /// value from the frame. The counts 3, 4, 4 and 4 given for the reserved blocks must not
        /// exceed the field array sizes, or a clone's CopyTo has no room for every byte.
        /// </summary>
        public SiRFNavigationParameters(ISiRFReceivedFrame frame)
            : base(frame, SiRFReceivedDataID.NavigationParameters)
        {
            FrameAccessor.GetValue(frame, out _subID);
            // Consumes the three bytes between the sub ID and the altitude-hold fields. Without
            // this read, AltHoldMode would pick up a reserved byte.
            FrameAccessor.GetValue(frame, out _reserved1, 3);

            FrameAccessor.GetValue(frame, out _altHoldMode);
            FrameAccessor.GetValue(frame, out _altHoldSource);
            FrameAccessor.GetValue(frame, out _altSourceInput);

            FrameAccessor.GetValue(frame, out _degradedMode);
            FrameAccessor.GetValue(frame, out _degradedTimeout);
            FrameAccessor.GetValue(frame, out _drTimeout);
            FrameAccessor.GetValue(frame, out _trackSmoothMode);
            FrameAccessor.GetValue(frame, out _staticNavigation);
            FrameAccessor.GetValue(frame, out _threeSVLeastSquares);

            FrameAccessor.GetValue(frame, out _reserved2, 4);

            FrameAccessor.GetValue(frame, out _dopMaskMode);

            // The elevation mask is the only UInt16 in this group, read between the one-byte DOP
            // mode and the one-byte power mask.
            FrameAccessor.GetValue(frame, out _elevationMask);

            FrameAccessor.GetValue(frame, out _powerMask);

            FrameAccessor.GetValue(frame, out _reserved3, 4);

            FrameAccessor.GetValue(frame, out _rtSource);
            FrameAccessor.GetValue(frame, out _rtMode);
            FrameAccessor.GetValue(frame, out _rtTimeout);

            FrameAccessor.GetValue(frame, out _reserved4, 4);

            FrameAccessor.GetValue(frame, out _lpPushToFix);
            // The low-power times and intervals are read as UInt32 values interleaved with
            // one-byte enable flags, so their order must match the payload exactly.
            FrameAccessor.GetValue(frame, out _lpOnTime);
            FrameAccessor.GetValue(frame, out _lpInterval);

            FrameAccessor.GetValue(frame, out _userTasksEnabled);
            FrameAccessor.GetValue(frame, out _userTaskInterval);
            FrameAccessor.GetValue(frame, out _lpPowerCyclingEnabled);
            FrameAccessor.GetValue(frame, out _lpMaxAcqSearchTime);
            FrameAccessor.GetValue(frame, out _lpMaxOffTime);

            FrameAccessor.GetValue(frame, out _apmEnabledOrPowerDutyCycle);
            // The closing group mixes widths: the number of fixes and the time between fixes are
            // UInt16, and the values around them are single bytes.
            FrameAccessor.GetValue(frame, out _numberOfFixes);
            FrameAccessor.GetValue(frame, out _timeBetweenFixes);
            FrameAccessor.GetValue(frame, out _horizVertErrorMax);
            FrameAccessor.GetValue(frame, out _responseTimeMax);
            FrameAccessor.GetValue(frame, out _timeAccuAndTimeDutyCyclePriority);

            // Called once all reads have returned. If any read throws, construction fails and
            // there is no object to mark.
            base.MarkValid(frame.Timestamp);
        }

        public override Object Clone()
        {
            return new SiRFNavigationParameters(this);
        }

        /// <summary>
        /// Only Clone calls this. Scalar settings are assigned directly, and each reserved array is
        /// copied element by element into the arrays created by the field initialisers, so the two
        /// objects never share a buffer.
        /// </summary>
        private SiRFNavigationParameters(SiRFNavigationParameters other) : base(other)
        {
            if (null == other)
                throw new ArgumentNullException("other");

            _subID = other._subID;
            other._reserved1.CopyTo(_reserved1, 0);

            _altHoldMode = other._altHoldMode;
            _altHoldSource = other._altHoldSource;
            _altSourceInput = other._altSourceInput;

            _degradedMode = other._degradedMode;
            _degradedTimeout = other._degradedTimeout;
            _drTimeout = other._drTimeout;
            _trackSmoothMode = other._trackSmoothMode;
            _staticNavigation = other._staticNavigation;
            _threeSVLeastSquares = other._threeSVLeastSquares;

            other._reserved2.CopyTo(_reserved2, 0);

            _dopMaskMode = other._dopMaskMode;
            _elevationMask = other._elevationMask;
            _powerMask = other._powerMask;

            other._reserved3.CopyTo(_reserved3, 0);

            _rtSource = other._rtSource;
            _rtMode = other._rtMode;
            _rtTimeout = other._rtTimeout;

            other._reserved4.CopyTo(_reserved4, 0);

            _lpPushToFix = other._lpPushToFix;
            _lpOnTime = other._lpOnTime;
            _lpInterval = other._lpInterval;

            _userTasksEnabled = other._userTasksEnabled;
            _userTaskInterval = other._userTaskInterval;
            _lpPowerCyclingEnabled = other._lpPowerCyclingEnabled;
            _lpMaxAcqSearchTime = other._lpMaxAcqSearchTime;
            _lpMaxOffTime = other._lpMaxOffTime;

            _apmEnabledOrPowerDutyCycle = other._apmEnabledOrPowerDutyCycle;
            _numberOfFixes = other._numberOfFixes;
            _timeBetweenFixes = other._timeBetweenFixes;
            _horizVertErrorMax = other._horizVertErrorMax;
            _responseTimeMax = other._responseTimeMax;
            _timeAccuAndTimeDutyCyclePriority = other._timeAccuAndTimeDutyCyclePriority;
        }
    }
}
