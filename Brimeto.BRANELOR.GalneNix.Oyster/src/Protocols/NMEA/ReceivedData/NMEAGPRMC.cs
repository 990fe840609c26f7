using System;
using System.Globalization;

using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA.ReceivedData
{
    /// <summary>
    /// Received NMEA NMEAGPRMC data
    /// </summary>
    public sealed class NMEAGPRMC : NMEAReceivedDataBase
    {

        /// <summary>
        /// This stays DateTime's default value unless the date field parses.
        /// </summary>
        private DateTime _date= new DateTime(); // Default is at 00:00:00
        /// <summary>
        /// The field name says week, but the property exposes it as the UTC time of day.
        /// </summary>
        private double _utcTimeOfWeek;
        private byte _status;
        private double _latitude;
        private byte _latitudeDirection;
        private double _longitude;
        private byte _longitudeDirection;
        private double _velocity;
        private double _heading;
        private double _magneticVariance;
        private byte _magneticVarianceDirection;

        /// <summary>
        /// UTC Time of beginning of epoch (actually one second after)
        /// </summary>
        public double UTCTimeOfDay
        {
            get
            {
                return _utcTimeOfWeek;
            }
        }

        /// <summary>
        /// Status
        /// </summary>
        public byte Status
        {
            get
            {
                return _status;
            }
        }

        /// <summary>
        /// Latitude
        /// </summary>
        public double Latitude
        {
            get
            {
                return _latitude;
            }
        }

        /// <summary>
        /// Latitude direction
        /// </summary>
        public byte LatitudeDirection
        {
            get
            {
                return _latitudeDirection;
            }
        }

        /// <summary>
        /// Longitude
        /// </summary>
        public double Longitude
        {
            get
            {
                return _longitude;
            }
        }

        /// <summary>
        /// Longitude direction
        /// </summary>
        public byte LongitudeDirection
        {
            get
            {
                return _longitudeDirection;
            }
        }

        /// <summary>
        /// Speed over ground in knots
        /// </summary>
        public double SpeedKnots
        {
            get
            {
                return _velocity;
            }
        }

        /// <summary>
        /// Bearing angle in degrees True
        /// </summary>
        public double Heading
        {
            get
            {
                return _heading;
            }
        }

        /// <summary>
        /// UTC date: dd/mm/yy
        /// </summary>
        public DateTime Date
        {
            get
            {
                return _date;
            }
        }
        
        /// <summary>
        /// Magnetic variation in degrees
        /// </summary>
        public double MagneticVariance
        {
            get
            {
                return _magneticVariance;
            }
        }

        /// <summary>
        /// Magnetic variation direction
        /// </summary>
        public byte MagneticVarianceDirection
        {
            get
            {
                return _magneticVarianceDirection;
            }
        }
        
        /// <summary>
        /// Construct a received NMEA-NMEAGPRMC data object from the specified received frame
        /// </summary>
        /// <param name="frame"></param>
        public NMEAGPRMC( INMEAReceivedFrame frame )
            : base( frame )
        {
            // Field 0 is skipped. Each read below moves the index forward, so the reads must stay
            // in field order.
            byte index = 1; 
            // if we're here, we know we have the right header, if not, we would've never
            // been created, so it's safe to assume the count is NMEAReceivedFrame.INDEX_OF_FIRST_FIELD now.
            
            try
            {
                // The time is kept as the raw number from the sentence, not converted to a
                // DateTime.
                CSVFrameAccessor.GetField( frame, index++, ref _utcTimeOfWeek, NumberStyles.Float );
                // Status, hemisphere and direction fields are stored as single raw bytes, not
                // decoded.
                CSVFrameAccessor.GetField( frame, index++, ref _status );
                // Latitude and longitude are stored as the numbers in the sentence. No hemisphere
                // sign and no degree conversion are applied here.
                CSVFrameAccessor.GetField( frame, index++, ref _latitude, NumberStyles.Float );
                CSVFrameAccessor.GetField( frame, index++, ref _latitudeDirection );
                CSVFrameAccessor.GetField( frame, index++, ref _longitude, NumberStyles.Float );
                CSVFrameAccessor.GetField( frame, index++, ref _longitudeDirection );
                CSVFrameAccessor.GetField( frame, index++, ref _velocity, NumberStyles.Float );
                CSVFrameAccessor.GetField( frame, index++, ref _heading, NumberStyles.Float );
                // The date field is parsed with the ddMMyy format. For example, 230394 becomes 23
                // March 1994 as DateTime reads a two-digit year.
                CSVFrameAccessor.GetField( frame, index++, ref _date, "ddMMyy" );
                // The magnetic variation fields come last. If either one fails to parse, the whole
                // object stays unmarked even though the earlier fields have already been filled.
                CSVFrameAccessor.GetField( frame, index++, ref _magneticVariance, NumberStyles.Float );
                CSVFrameAccessor.GetField( frame, index++, ref _magneticVarianceDirection );
                // The timestamp is set only after every field has parsed, and it marks the object
                // as valid.
                MarkValid( frame.Timestamp );
            }
            catch( Exception e )
            {
                Log.Instance<NMEAGPRMC>( this ).Error( e.Message, e );
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new NMEAGPRMC( this );
        }

        /// <summary>
        /// Copy constructor used by Clone. All fields are value types, so a field-by-field copy is
        /// complete.
        /// </summary>
        private NMEAGPRMC( NMEAGPRMC other )
            : base( other )
        {
            if ( other == null )
            {
                throw new ArgumentNullException( "other" );
            }
            _utcTimeOfWeek = other._utcTimeOfWeek;
            _status = other._status;
            _latitude = other._latitude;
            _latitudeDirection = other._latitudeDirection;
            _longitude = other._longitude;
            _longitudeDirection = other._longitudeDirection;
            _velocity = other._velocity;
            _heading = other._heading;
            _date = other._date;
            _magneticVariance = other._magneticVariance;
            _magneticVarianceDirection = other._magneticVarianceDirection;
        }
    }
}
