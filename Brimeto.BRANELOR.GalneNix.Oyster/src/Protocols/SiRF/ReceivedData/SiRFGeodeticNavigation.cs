using System;

using Brimeto.BRANELOR.GalneNix.Oyster.Frame;


namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
    /// <summary>
    /// Read-only record of one geodetic navigation message. It is filled once from a frame and
    /// copied only through Clone.
    /// </summary>
    public sealed class SiRFGeodeticNavigation : SiRFReceivedDataBase
    {
        #region Fields

        /// <summary>
        /// The field order and width match the byte layout the constructor reads. Keep these
        /// declarations in step with the GetValue calls.
        /// </summary>
        private UInt16 _navValidMask;
        private UInt16 _navTypeMask;
        private UInt16 _gpsWeek;
        private UInt32 _gpsTimeOfWeek;
        private UInt16 _utcYear;
        private Byte _utcMonth;
        private Byte _utcDay;
        private Byte _utcHour;
        private Byte _utcMinute;
        private UInt16 _utcMilliseconds;
        private UInt32 _usedSVs;
        /// <summary>
        /// Raw integer values exactly as received. No scaling to degrees or metres is applied
        /// anywhere in this class.
        /// </summary>
        private Int32 _latitude;
        private Int32 _longitude;
        private Int32 _altitudeHAE;
        private Int32 _altitudeMSL;
        private Byte _mapDatum;
        private UInt16 _speedOverGround;
        private UInt16 _courseOverGround;
        private Int16 _magneticVariation;
        private Int16 _climbRate;
        private Int16 _headingRate;
        private UInt32 _ehpe;
        private UInt32 _evpe;
        private UInt32 _ete;
        private UInt16 _ehve;
        private Int32 _clockBias;
        private UInt32 _clockBiasError;
        private Int32 _clockDrift;
        private UInt32 _clockDriftError;
        private UInt32 _distanceTraveledSinceReset;
        private UInt16 _distanceTraveledError;
        private UInt16 _headingError;
        private Byte _usedSVsCount;
        private Byte _hdop;
        /// <summary>
        /// Read as well, even though nothing uses it, so that the frame is consumed up to the end
        /// of this message.
        /// </summary>
        private Byte _reserved;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the NavValMask defined by SiRF.
        /// Navigation Valid Mask
        /// </summary>
        /// <value>
        /// The const indicating the SiRF measured channel tracker data packet was received intact.
        /// </value>
        /// <seealso cref="SiRFSolutionValidMask"/>
        public UInt16 NavValidMask
        {
            get { return _navValidMask; }
        }

        /// <summary>
        /// Gets the NavType defined by SiRF.
        /// Navigation Type.
        /// </summary>
        /// <value>The nav type defined by SiRF.</value>
        /// <seealso cref="SiRFNavigationType"/>
        public UInt16 NavTypeMask
        {
            get { return _navTypeMask; }
        }

        /// <summary>
        ///  Gets the GPSWeek in Number of weeks since Jan 6th, 1980. 
        /// </summary>
        public UInt16 GPSWeek
        {
            get { return _gpsWeek; }
        }

        /// <summary>
        /// Gets the GPSTimeOfWeek in Seconds
        /// </summary>
        public UInt32 GPSTimeOfWeek
        {
            get { return _gpsTimeOfWeek; }
        }

        /// <summary>
        /// Gets the Year (such as 2002).
        /// </summary>
        public UInt16 UTCYear
        {
            get { return _utcYear; }
        }

        /// <summary>
        /// Gets the Month in the range of 1 to 12
        /// </summary>
        public Byte UTCMonth
        {
            get { return _utcMonth; }
        }

        /// <summary>
        /// Gets the Day in the range of 1 to 31
        /// </summary>
        public Byte UTCDay
        {
            get { return _utcDay; }
        }

        /// <summary>
        /// Hour (UTC) in the range of 0 to 23 
        /// </summary>
        public Byte UTCHour
        {
            get { return _utcHour; }
        }

        /// <summary>
        /// Minute (UTC) in the range of 0 to 59
        /// </summary>
        public Byte UTCMinute
        {
            get { return _utcMinute; }
        }

        /// <summary>
        /// Gets the utcMilliseconds in the range of 0 to 59999 in steps of 1
        /// </summary>
        public UInt16 UTCMilliseconds
        {
            // Counts milliseconds within the minute, so it carries the seconds too. For example,
            // 42500 means 42.5 s past the minute.
            get { return _utcMilliseconds; }
        }

        /// <summary>
        /// Gets the UsedSVs.
        /// </summary>
        public UInt32 UsedSVs
        {
            get { return _usedSVs; }
        }

        /// <summary>
        /// Gets the Latitude.
        /// </summary>
        public Int32 Latitude
        {
            get { return _latitude; }
        }

        /// <summary>
        /// Gets the Longitude.
        /// </summary>
        public Int32 Longitude
        {
            get { return _longitude; }
        }

        /// <summary>
        /// Gets the AltitudeHAE.
        /// </summary>
        public Int32 AltitudeHAE
        {
            get { return _altitudeHAE; }
        }

        /// <summary>
        /// Gets the AltitudeMSL.
        /// </summary>
        public Int32 AltitudeMSL
        {
            get { return _altitudeMSL; }
        }

        /// <summary>
        /// Gets the map datum. Datum for lat/lon (powers of 2)
        /// </summary>
        public Byte MapDatum
        {
            get { return _mapDatum; }
        }

        /// <summary>
        /// Gets the SpeedOverGround.
        /// </summary>
        public UInt16 SpeedOverGround
        {
            get { return _speedOverGround; }
        }

        /// <summary>
        /// Gets the CourseOverGround.
        /// </summary>
        public UInt16 CourseOverGround
        {
            get { return _courseOverGround; }
        }

        /// <summary>
        /// Gets the MagneticVariation. Easterly variation  (E) is (+).
        /// </summary>
        public Int16 MagneticVariation
        {
            get { return _magneticVariation; }
        }

        /// <summary>
        /// Gets the ClimbRate.
        /// </summary>
        public Int16 ClimbRate
        {
            get { return _climbRate; }
        }

        /// <summary>
        /// Gets the HeadingRate.
        /// </summary>
        public Int16 HeadingRate
        {
            get { return _headingRate; }
        }

        /// <summary>
        /// Gets the estimated horizontal position error.
        /// </summary>
        public UInt32 EHPE
        {
            get { return _ehpe; }
        }

        /// <summary>
        /// Gets the estimated vertical position error.
        /// </summary>
        public UInt32 EVPE
        {
            get { return _evpe; }
        }

        /// <summary>
        /// Gets the estimated time error.
        /// </summary>
        public UInt32 ETE
        {
            get { return _ete; }
        }

        /// <summary>
        /// Gets the estimated horizontal velocity error.
        /// </summary>
        public UInt16 EHVE
        {
            get { return _ehve; }
        }

        /// <summary>
        /// Gets the clock bias.
        /// </summary>
        public Int32 ClockBias
        {
            get { return _clockBias; }
        }

        /// <summary>
        /// Gets the clock bias error.
        /// </summary>
        public UInt32 ClockBiasError
        {
            get { return _clockBiasError; }
        }

        /// <summary>
        /// Gets the clock drift.
        /// </summary>
        public Int32 ClockDrift
        {
            get { return _clockDrift; }
        }

        /// <summary>
        /// Gets the clock drift error.
        /// </summary>
        public UInt32 ClockDriftError
        {
            get { return _clockDriftError; }
        }

        /// <summary>
        /// Gets the distance traveled since reset.
        /// </summary>
        public UInt32 DistanceTraveledSinceReset
        {
            get { return _distanceTraveledSinceReset; }
        }

        /// <summary>
        /// Gets the distance traveled error.
        /// </summary>
        public UInt16 DistanceTraveledError
        {
            get { return _distanceTraveledError; }
        }

        /// <summary>
        /// Gets the heading error.
        /// </summary>
        public UInt16 HeadingError
        {
            get { return _headingError; }
        }

        /// <summary>
        /// Gets the number of SV's used in computing the solution.
        /// </summary>
        public Byte UsedSVCount
        {
            get { return _usedSVsCount; }
        }

        /// <summary>
        /// Gets the HDOP.
        /// </summary>
        public Byte HDOP
        {
            get { return _hdop; }
        }

        /// <summary>
        /// Gets the reserved.
        /// </summary>
        public Byte Reserved
        {
            get { return _reserved; }
        }


        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SiRFGeodeticNavigation"/> class.
        /// </summary>
        /// <param name="frame">The frame.</param>
        public SiRFGeodeticNavigation(ISiRFReceivedFrame frame) : base(frame, SiRFReceivedDataID.GeodeticNavigation)
        {
            // extract values
            FrameAccessor.GetValue(frame, out _navValidMask);
            // Fields are read strictly in the order they appear in the frame, since each GetValue
            // call takes the next bytes and their width comes from the type of the out field.
            // Changing a field's type or moving a call shifts every value read after it.
            FrameAccessor.GetValue(frame, out _navTypeMask);
            FrameAccessor.GetValue(frame, out _gpsWeek);
            FrameAccessor.GetValue(frame, out _gpsTimeOfWeek);
            FrameAccessor.GetValue(frame, out _utcYear);
            FrameAccessor.GetValue(frame, out _utcMonth);
            FrameAccessor.GetValue(frame, out _utcDay);
            FrameAccessor.GetValue(frame, out _utcHour);
            FrameAccessor.GetValue(frame, out _utcMinute);
            FrameAccessor.GetValue(frame, out _utcMilliseconds);
            FrameAccessor.GetValue(frame, out _usedSVs);
            FrameAccessor.GetValue(frame, out _latitude);
            FrameAccessor.GetValue(frame, out _longitude);
            FrameAccessor.GetValue(frame, out _altitudeHAE);
            FrameAccessor.GetValue(frame, out _altitudeMSL);
            FrameAccessor.GetValue(frame, out _mapDatum);
            FrameAccessor.GetValue(frame, out _speedOverGround);
            FrameAccessor.GetValue(frame, out _courseOverGround);
            FrameAccessor.GetValue(frame, out _magneticVariation);
            FrameAccessor.GetValue(frame, out _climbRate);
            FrameAccessor.GetValue(frame, out _headingRate);
            FrameAccessor.GetValue(frame, out _ehpe);
            FrameAccessor.GetValue(frame, out _evpe);
            FrameAccessor.GetValue(frame, out _ete);
            FrameAccessor.GetValue(frame, out _ehve);
            FrameAccessor.GetValue(frame, out _clockBias);
            FrameAccessor.GetValue(frame, out _clockBiasError);
            FrameAccessor.GetValue(frame, out _clockDrift);
            FrameAccessor.GetValue(frame, out _clockDriftError);
            FrameAccessor.GetValue(frame, out _distanceTraveledSinceReset);
            FrameAccessor.GetValue(frame, out _distanceTraveledError);
            FrameAccessor.GetValue(frame, out _headingError);
            FrameAccessor.GetValue(frame, out _usedSVsCount);
            FrameAccessor.GetValue(frame, out _hdop);
            FrameAccessor.GetValue(frame, out _reserved);

            // The record is marked valid only after every field has been read, using the frame's
            // timestamp rather than the current time, so the timestamp reflects when the data
            // arrived.
            MarkValid(frame.Timestamp);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Goes through the private copy constructor, so a clone never re-reads a frame and
            // keeps the original's timestamp and valid state.
            return new SiRFGeodeticNavigation(this);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="SiRFGeodeticNavigation"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        private SiRFGeodeticNavigation(SiRFGeodeticNavigation other):base(other)
        {
            // This check runs only after base(other) has already been called, so it guards only
            // the field copy below.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // Every field is a value type, so copying each one field by field gives a fully
            // independent clone. Add new fields here as well, or clones will leave them at zero.
            _navValidMask = other._navValidMask;
            _navTypeMask = other._navTypeMask;
            _gpsWeek = other._gpsWeek;
            _gpsTimeOfWeek = other._gpsTimeOfWeek;
            _utcYear = other._utcYear;
            _utcMonth = other._utcMonth;
            _utcDay = other._utcDay;
            _utcHour = other._utcHour;
            _utcMinute = other._utcMinute;
            _utcMilliseconds = other._utcMilliseconds;
            _usedSVs = other._usedSVs;
            _latitude = other._latitude;
            _longitude = other._longitude;
            _altitudeHAE = other._altitudeHAE;
            _altitudeMSL = other._altitudeMSL;
            _mapDatum = other._mapDatum;
            _speedOverGround = other._speedOverGround;
            _courseOverGround = other._courseOverGround;
            _magneticVariation = other._magneticVariation;
            _climbRate = other._climbRate;
            _headingRate = other._headingRate;
            _ehpe = other._ehpe;
            _evpe = other._evpe;
            _ete = other._ete;
            _ehve = other._ehve;
            _clockBias = other._clockBias;
            _clockBiasError = other._clockBiasError;
            _clockDrift = other._clockDrift;
            _clockDriftError =other._clockDriftError;
            _distanceTraveledSinceReset = other._distanceTraveledSinceReset;
            _distanceTraveledError = other._distanceTraveledError;
            _headingError = other._headingError;
            _usedSVsCount = other._usedSVsCount;
            _hdop = other._hdop;
            _reserved = other._reserved;
        }

        #endregion
    }    
}
