using System;
using System.Globalization;

using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA.ReceivedData
{
    /// <summary>
    /// Received NMEA GPVTG data
    /// </summary>
    public sealed class NMEAGPVTG : NMEAReceivedDataBase
    {

        private double _trueHeading;
        private double _magneticHeading;
        private double _velocityKnots;
        private double _velocityKM;

        /// <summary>
        /// True course over ground in degrees
        /// </summary>
        public double TrueHeading
        {
            get
            {
                return _trueHeading;
            }
        }

        /// <summary>
        /// Magnetic course over ground in degrees
        /// </summary>
        public double MagneticHeading
        {
            get
            {
                return _magneticHeading;
            }
        }

        /// <summary>
        /// Speed oner ground in knots.
        /// </summary>
        public double VelocityKnots
        {
            get
            {
                return _velocityKnots;
            }
        }
        
        /// <summary>
        /// Speed oner ground in Km/Hr.
        /// </summary>
        public double VelocityKM
        {
            get
            {
                return _velocityKM;
            }
        }

        /// <summary>
        /// Construct a received NMEA-GPVTG data object from the specified received frame
        /// </summary>
        /// <param name="frame"></param>
        public NMEAGPVTG( INMEAReceivedFrame frame )
            : base( frame )
        {
            // Field 0 is skipped. Each value field below is followed by one field that is stepped
            // over.
            byte index = 1;
            // if we're here, we know we have the right header, if not, we would've never
            // been created, so it's safe to assume the count is NMEAReceivedFrame.INDEX_OF_FIRST_FIELD now.

            try
            {
                CSVFrameAccessor.GetField( frame, index++, ref _trueHeading, NumberStyles.Float );
                // The field after true heading is skipped and not stored.
                index++;
                CSVFrameAccessor.GetField( frame, index++, ref _magneticHeading, NumberStyles.Float );
                // The field after magnetic heading is skipped and not stored.
                index++;
                CSVFrameAccessor.GetField( frame, index++, ref _velocityKnots, NumberStyles.Float );
                // The field after the speed in knots is skipped. Speed in km/h is read from the
                // field after that.
                index++;
                CSVFrameAccessor.GetField( frame, index++, ref _velocityKM, NumberStyles.Float );
                // The object is marked valid only when all four values have parsed.
                MarkValid( frame.Timestamp );
            }
            catch( Exception e )
            {
                Log.Instance<NMEAGPVTG>( this ).Error( e.Message, e );
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new NMEAGPVTG( this );
        }

        /// <summary>
        /// Copy constructor used by Clone. All fields are doubles, so a plain copy is complete.
        /// </summary>
        private NMEAGPVTG( NMEAGPVTG other )
            : base( other )
        {
            if ( other == null )
            {
                throw new ArgumentNullException( "other" );
            }
            _trueHeading = other._trueHeading;
            _magneticHeading = other._magneticHeading;
            _velocityKnots = other._velocityKnots;
            _velocityKM = other._velocityKM;
        }
    }
}
