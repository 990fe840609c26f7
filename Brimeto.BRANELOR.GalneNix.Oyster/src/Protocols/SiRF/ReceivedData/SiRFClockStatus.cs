using System;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;


namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
    /// <summary>
    /// Received SiRF OSP Clock Status data object
    /// </summary>
    public sealed class SiRFClockStatus : SiRFReceivedDataBase
    {
        private UInt16 _gpsWeek;
        private UInt32 _gpsTimeOfWeek;
        private byte _svCount;
        private Int32 _clockDrift;
        private Int32 _clockBias;
        private UInt32 _estimatedGPSTime;

        /// <summary>
        /// GPS Week
        /// </summary>
        public UInt16 GPSWeek
        {
            get
            {
                return _gpsWeek;
            }
        }

        /// <summary>
        /// GPS time of the week, in units of seconds to two decimal places
        /// </summary>
        public UInt32 GPSTimeOfWeek
        {
            get
            {
                return _gpsTimeOfWeek;
            }
        }

        /// <summary>
        /// Number of SVs used in nav. solution
        /// </summary>
        public byte SVCount
        {
            get
            {
                return _svCount;
            }
        }

        /// <summary>
        /// Internal clock drift (in Hz)
        /// </summary>
        public Int32 ClockDrift
        {
            get
            {
                return _clockDrift;
            }
        }

        /// <summary>
        /// Internal clock bias (in m)
        /// </summary>
        public Int32 ClockBias
        {
            get
            {
                return _clockBias;
            }
        }

        /// <summary>
        /// Time of accumulated measurement.  (ms)
        /// </summary>
        public UInt32 EstimatedGPSTime
        {
            get
            {
                return _estimatedGPSTime;
            }
        }
        
        /// <summary>
        /// Construct a received clock status data object from the specified received frame
        /// </summary>
        /// <param name="frame"></param>
        public SiRFClockStatus( ISiRFReceivedFrame frame )
            : base( frame, SiRFReceivedDataID.ClockStatus )
        {
            // Each read moves forward from the payload start, so these reads must match the
            // payload's field order and sizes.
            FrameAccessor.GetValue( frame, out _gpsWeek );
            FrameAccessor.GetValue( frame, out _gpsTimeOfWeek );
            // SVCount is one byte, and it sets the position of every field after it.
            FrameAccessor.GetValue( frame, out _svCount );
            FrameAccessor.GetValue( frame, out _clockDrift );
            FrameAccessor.GetValue( frame, out _clockBias );
            FrameAccessor.GetValue( frame, out _estimatedGPSTime );
            
            // MarkValid is reached only if every read above succeeds. A failing read throws out of
            // the constructor.
            MarkValid( frame.Timestamp );
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new SiRFClockStatus(this);
        }
        
        /// <summary>
        /// Copy constructor used by Clone. All fields are value types.
        /// </summary>
        private SiRFClockStatus( SiRFClockStatus other )
            : base( other )
        {
            if ( other == null )
            {
                throw new ArgumentNullException( "other" );
            }
            _gpsWeek = other._gpsWeek;
            _gpsTimeOfWeek = other._gpsTimeOfWeek;
            _svCount = other._svCount;
            _clockDrift = other._clockDrift;
            _clockBias = other._clockBias;
            _estimatedGPSTime = other._estimatedGPSTime;
        }
    }
}
