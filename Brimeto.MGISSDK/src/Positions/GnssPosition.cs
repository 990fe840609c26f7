/*
 * Holds a single GNSS fix: its coordinates, motion, accuracy estimates, correction status and
 * dilution-of-precision values. The Altitude, Speed and Heading setters also raise matching Has
 * flags, so callers can tell a value that was assigned from a default zero. North, east and
 * horizontal accuracy are kept consistent in both directions: north or east recomputes horizontal,
 * and horizontal splits back into north and east. The accuracy getter methods pick CEA, PPA or the
 * smaller of the horizontal pair according to an AccuracyType.
 */
using System;

namespace Brimeto.MGISSDK.Positions
{
    public class GnssPosition
    {
        private double _latitude = 0.0;
        private double _longitude = 0.0;
        private double _altitude = 0.0;
        private double _speed = 0.0;
        private double _heading = 0.0;

        private double _northAccuracy;
        private double _eastAccuracy;
        private double _horizontalAccuracy;
        private double _verticalAccuracy;
        /// <summary>
        /// Null means no PPA estimate was supplied, and the accuracy getters pass that null through
        /// to the caller.
        /// </summary>
        private double? _horizontalPPA = null;
        private double? _verticalPPA = null;
        private double _antennaHeight = 0.0;
        private double _antennaAdjustedAltitude = 0.0;

        private double _gpsTime = 0.0;
        private CorrectionStatus _correctionStatus;
        private ProviderType _providerType;

        /// <summary>
        /// These start false and are set only by the matching setters; no shown member clears them
        /// again.
        /// </summary>
        private bool _hasAltitude = false;
        private bool _hasSpeed = false;
        private bool _hasHeading = false;

        /// <summary>
        /// Null stands for an unknown DOP; the PDOP and HDOP setters also store a zero as null.
        /// </summary>
        private float? _pdop = null;
        private float? _hdop = null;

        /// <summary>
        /// Construct an empty gnss position
        /// </summary>
        public GnssPosition ()
        {
        }

        /// <summary>
        /// Construct a gnss position with latitude and longitude
        /// </summary>
        public GnssPosition (double latitude, double longitude)
        {
            // Latitude and longitude have no Has flag, so this constructor leaves HasAltitude,
            // HasSpeed and HasHeading false.
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Construct a gnss position with latitude, longitude and altitude
        /// </summary>
        public GnssPosition (double latitude, double longitude, double altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            // Going through the Altitude setter sets HasAltitude and copies the value into
            // AntennaAdjustedAltitude.
            Altitude = altitude;
        }

        /// <summary>
        /// Gets or sets the latitude of the GnssPosition.
        /// </summary>
        public double Latitude 
        { 
            get
            {
                return _latitude;
            }
            set 
            {
                _latitude = value;
            }
        }

        /// <summary>
        /// Gets or sets the longitude of the GnssPosition.
        /// </summary>
        public double Longitude 
        {
            get
            {
                return _longitude;
            }
            set 
            {
                _longitude = value;
            }
        }

        /// <summary>
        /// Sets the altitude of the GnssPosition. This is also the altitude adjusted by the
        /// antenna height.
        /// </summary>
        public double Altitude 
        {
            get
            {
                return _altitude;
            }
            // This setter overwrites AntennaAdjustedAltitude with the raw altitude. An adjusted
            // altitude assigned earlier is lost, so assign it after Altitude.
            set 
            {
                _altitude = value;
                _antennaAdjustedAltitude = _altitude;
                _hasAltitude = true;
            }
        }

        public double Speed 
        {
            get
            {
                return _speed;
            }
            set 
            {
                _speed = value;
                _hasSpeed = true;
            }
        }

        public double Heading 
        {
            get
            {
                return _heading;
            }
            set 
            {
                _heading = value;
                _hasHeading = true;
            }
        }

        /// <summary>
        /// An auto-property with no Has flag; it is independent of the Heading value and of
        /// HasHeading.
        /// </summary>
        public bool IsHeadingLocked
        {
            get;
            set;
        }

        public double NorthAccuracy
        {
            get
            {
                return _northAccuracy;
            }
            // Horizontal becomes the root-sum-square of north and east. For example, north 3 then
            // east 4 gives horizontal 5.
            set
            {
                _northAccuracy = value;
                SetHorizontalAccuracyFromNorthAndEast();
            }
        }

        public double EastAccuracy
        {
            get
            {
                return _eastAccuracy;
            }
            set
            {
                _eastAccuracy = value;
                SetHorizontalAccuracyFromNorthAndEast();
            }
        }

        public double HorizontalAccuracy
        {
            get
            {
                return _horizontalAccuracy;
            }
            // The value is split evenly between north and east. For example, horizontal 5 gives
            // about 3.54 for each, so a north of 3 set earlier is replaced. Recombining gives 5
            // again.
            set
            {
                _horizontalAccuracy = value;
                SetNorthAndEastAccuracyFromHorizontal();
            }
        }

        public double VerticalAccuracy
        {
            get
            {
                return _verticalAccuracy;
            }
            set
            {
                _verticalAccuracy = value;
            }
        }

        public double? HorizontalPPA
        {
            get
            {
                return _horizontalPPA;
            }
            set
            {
                _horizontalPPA = value;
            }
        }

        public double? VerticalPPA
        {
            get
            {
                return _verticalPPA;
            }
            set
            {
                _verticalPPA = value;
            }
        }

        public double AntennaHeight 
        {
            get
            {
                return _antennaHeight;
            }
            set 
            {
                _antennaHeight = value;
            }
        }

        public double GPSTime
        {
            get
            {
                return _gpsTime;
            }
            set 
            {
                _gpsTime = value;
            }
        }

        public CorrectionStatus CorrectionStatus
        {
            get
            {
                return _correctionStatus;
            }
            set
            {
                _correctionStatus = value;
            }
        }

        /// <summary>
        /// Only the time field of the packed status is checked. A new position has status 0, which
        /// reads as Uncorrected, so it reports false until a status is assigned.
        /// </summary>
        public bool IsCorrected
        {
            get
            {
                return _correctionStatus.TimeFlag != CorrectionStatus.Time.Uncorrected;
            }
        }

        public ProviderType ProviderType
        {
            get
            {
                return _providerType;
            }
            set 
            {
                _providerType = value;
            }
        }

        public bool HasAltitude
        {
            get
            {
                return _hasAltitude;
            }
        }

        public bool HasSpeed
        {
            get
            {
                return _hasSpeed;
            }
        }

        public bool HasHeading
        {
            get
            {
                return _hasHeading;
            }
        }

        public double AntennaAdjustedAltitude
        {
            get
            {
                return _antennaAdjustedAltitude;
            }
            set
            {
                _antennaAdjustedAltitude = value;
            }
        }

        /// <summary>
        /// The PPA cases return null when no PPA was set. HorizontalBest falls back to the CEA
        /// value when PPA is null and otherwise takes the smaller of the two; for example, PPA 0.8
        /// and CEA 1.2 give 0.8. Any other AccuracyType throws ArgumentException.
        /// </summary>
        public double? GetAccuracy(AccuracyType accuracyType)
        {
            switch (accuracyType)
            {
                case AccuracyType.HorizontalCEA:
                    return HorizontalAccuracy;

                case AccuracyType.VerticalCEA:
                    return VerticalAccuracy;

                case AccuracyType.HorizontalPPA:
                    return HorizontalPPA;

                case AccuracyType.VerticalPPA:
                    return VerticalPPA;

                case AccuracyType.HorizontalBest:
                    if (!HorizontalPPA.HasValue)
                        return HorizontalAccuracy;
                    else
                        return Math.Min(HorizontalPPA.Value, HorizontalAccuracy);

                default:
                    throw new ArgumentException();

            }
        }
        
        /// <summary>
        /// Each vertical kind maps to its horizontal counterpart, so only the CEA or PPA choice
        /// matters here. HorizontalBest delegates to GetAccuracy, so both methods share the same
        /// comparison.
        /// </summary>
        public double? GetHorizontalAccuracy(AccuracyType accuracyType)
        {
            switch (accuracyType)
            {
                case AccuracyType.HorizontalCEA:
                case AccuracyType.VerticalCEA:
                    return HorizontalAccuracy;

                case AccuracyType.HorizontalPPA:
                case AccuracyType.VerticalPPA:
                    return HorizontalPPA;

                case AccuracyType.HorizontalBest:
                    return GetAccuracy(AccuracyType.HorizontalBest);

                default:
                    throw new ArgumentException();

            }
        }

        /// <summary>
        /// There is no case for HorizontalBest, so it reaches the default branch and throws
        /// ArgumentException, as any value not listed does.
        /// </summary>
        public double? GetVerticalAccuracy(AccuracyType accuracyType)
        {
            switch (accuracyType)
            {
                case AccuracyType.HorizontalCEA:
                case AccuracyType.VerticalCEA:
                    return VerticalAccuracy;

                case AccuracyType.HorizontalPPA:
                case AccuracyType.VerticalPPA:
                    return VerticalPPA;

                default:
                    throw new ArgumentException();

            }
        }

        /// <summary>
        /// Writing through the field changes the stored status in place. The CorrectionStatus
        /// property returns a copy of the struct, so setting TypeFlag on that copy could not update
        /// this position. Only the type bits change; time, source and occupation are kept.
        /// </summary>
        public void SetCorrectionType(CorrectionStatus.Type type)
        {
            _correctionStatus.TypeFlag = type;
        }

        /// <summary>
        /// An auto-property with no default set here, and nothing else in this class reads it.
        /// </summary>
        public CorrectionEngine CorrectionEngine { get; set; }

        public float? PDOP
        {
            get { return _pdop; }
            set
            {
                // A zero is stored as null, so a zero DOP reads back the same as an unknown one.
                if (value != null && value.Value == 0)
                    _pdop = null;
                else
                    _pdop = value;
            }
        }
        public float? HDOP
        {
            get { return _hdop; }
            set
            {
                // The same rule as PDOP: an incoming 0 is turned into null.
                if (value != null && value.Value == 0)
                    _hdop = null;
                else
                    _hdop = value;
            }
        }

        /// <summary>
        /// These helpers write the backing fields directly rather than through the setters. That
        /// keeps the north/east and horizontal updates from triggering each other in a loop.
        /// </summary>
        private void SetNorthAndEastAccuracyFromHorizontal()
        {
            // Dividing by √2 gives two equal components whose root-sum-square equals the
            // horizontal value.
            _northAccuracy = _horizontalAccuracy / Math.Sqrt(2.0);
            _eastAccuracy = _northAccuracy;
        }

        private void SetHorizontalAccuracyFromNorthAndEast()
        {
            _horizontalAccuracy = Math.Sqrt((_northAccuracy * _northAccuracy) + (_eastAccuracy * _eastAccuracy));
        }

    }
}
