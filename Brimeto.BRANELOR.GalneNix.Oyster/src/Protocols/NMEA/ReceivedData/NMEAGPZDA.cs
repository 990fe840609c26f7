using System;
using System.Globalization;


using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA.ReceivedData
{
    /// <summary>
    /// Received NMEA GPZDA data
    /// </summary>
    public sealed class NMEAGPZDA : NMEAReceivedDataBase
    {

        private double _utcTimeOfWeek;
        private byte _utcDay;
        private byte _utcMonth;
        private UInt16 _utcYear;
        private sbyte _localOffsetHours;
        private sbyte _localOffsetMinutes;
        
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
        /// UTC day: 1-31
        /// </summary>
        public byte UTCDay
        {
            get
            {
                return _utcDay;
            }
        }
        
        /// <summary>
        /// UTC month: 1-12
        /// </summary>
        public byte UTCMonth
        {
            get
            {
                return _utcMonth;
            }
        }

        /// <summary>
        /// UTC year (i.e. 2004)
        /// </summary>
        public UInt16 UTCYear
        {
            get
            {
                return _utcYear;
            }
        }

        /// <summary>
        /// Local zone hours
        /// </summary>
        public sbyte LocalOffsetHours
        {
            get
            {
                return _localOffsetHours;
            }
        }

        /// <summary>
        /// Local zone minutes
        /// </summary>
        public sbyte LocalOffsetMinutes
        {
            get
            {
                return _localOffsetMinutes;
            }
        }

        /// <summary>
        /// Construct a received NMEA-GPZDA data object from the specified received frame
        /// </summary>
        /// <param name="frame"></param>
        public NMEAGPZDA( INMEAReceivedFrame frame )
            : base( frame )
        {
            // Field 0 is skipped. Each read below moves the index forward, so the reads must stay
            // in field order.
            byte index = 1; 
            // if we're here, we know we have the right header, if not, we would've never
            // been created, so it's safe to assume the count is NMEAReceivedFrame.INDEX_OF_FIRST_FIELD now.
            
            try
            {
                CSVFrameAccessor.GetField( frame, index++, ref _utcTimeOfWeek, NumberStyles.Float );
                // Day, month and year are stored separately, and no check is made that they form a
                // real date.
                CSVFrameAccessor.GetField( frame, index++, ref _utcDay, NumberStyles.Integer );
                CSVFrameAccessor.GetField( frame, index++, ref _utcMonth, NumberStyles.Integer );
                // The year is read as a 16-bit unsigned value, so a four-digit year fits.
                CSVFrameAccessor.GetField( frame, index++, ref _utcYear, NumberStyles.Integer );
                // The local offset fields are signed bytes, so a western zone's negative offset
                // such as -05 parses.
                CSVFrameAccessor.GetField( frame, index++, ref _localOffsetHours, NumberStyles.Integer );
                CSVFrameAccessor.GetField( frame, index++, ref _localOffsetMinutes, NumberStyles.Integer );
                // The object is marked valid only when all six fields have parsed.
                MarkValid( frame.Timestamp );
            }
            catch( Exception e )
            {
                Log.Instance<NMEAGPZDA>( this ).Error( e.Message, e );
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new NMEAGPZDA( this );
        }

        /// <summary>
        /// Copy constructor used by Clone. All fields are value types.
        /// </summary>
        private NMEAGPZDA( NMEAGPZDA other )
            : base( other )
        {
            if ( other == null )
            {
                throw new ArgumentNullException( "other" );
            }
            _utcTimeOfWeek = other._utcTimeOfWeek;
            _utcDay = other._utcDay;
            _utcMonth = other._utcMonth;
            _utcYear = other._utcYear;
            _localOffsetHours = other._localOffsetHours;
            _localOffsetMinutes = other._localOffsetMinutes;
        }
    }
}
