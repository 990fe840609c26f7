using System;
using System.Collections.Generic;

using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
    /// <summary>
    /// Record of one measured navigation message: an X/Y/Z position and velocity, mode bytes, GPS
    /// time, and a variable-length list of the satellites used.
    /// </summary>
    public sealed class SiRFMeasuredNagivation : SiRFReceivedDataBase
    {

        /// <summary>
        ///  Flags defining DOP Mask used to select appropriate navigation mode.
        ///  DOP is multiplied by a factor of 5.
        /// </summary>
        public enum DOPMask
        {
            /// <summary>
            /// DOP masking not exceeded - No acquisition
            /// </summary>
            NotExceeded = 0,
            /// <summary>
            /// DOP masking exceeded - Acquisition possible
            /// </summary>
            Exceeded = 1
        }

        /// <summary>
        /// Flags defining the Positon Mode #1
        /// </summary>
        [Flags]
        public enum PositionMode1Mask
        {
            /// <summary>
            /// None set
            /// </summary>
            None = 0,

            /// <summary>
            /// Position mode - Least squares
            /// </summary>
            PMode = 7,

            /// <summary>
            /// Time pass weighting applied
            /// </summary>
            TPMode = 8,

            /// <summary>
            /// Altitude mode
            /// </summary>
            ALTMode = 48,

            /// <summary>
            /// Altitude hold 0
            ///  not aplicable in nav mode
            /// </summary>
            DOPMask = 64,
            /// <summary>
            /// Dead Recoknoling
            /// </summary>      
            DGPS = 128
        }

        /// <summary>
        /// Flags about Position Mode
        /// </summary>
        public enum PositionMode
        {
            /// <summary>
            /// Not enogh data available
            /// </summary>
            NoPosition = 0,

            /// <summary>
            /// One SV solution
            /// </summary>
            OneSV,

            /// <summary>
            /// Two SV solution
            /// </summary>
            TwoSVs,

            /// <summary>
            /// Three Sv Solution
            /// </summary>
            ThreeSVs,

            /// <summary>
            /// more than 3 Svs soltion
            /// </summary>
            MoreThanThreeSVs,

            /// <summary>
            /// 2 D Gps Solution
            /// </summary>
            Point2D,

            /// <summary>
            /// 3 D gps solution
            /// </summary>
            Point3D,

            /// <summary>
            /// 1 SV Solution
            /// </summary>
            DeadReckoning
        }

        #region Fields

        private Int32 _posX;
        private Int32 _posY;
        private Int32 _posZ;
        private Int16 _velX;
        private Int16 _velY;
        private Int16 _velZ;
        private Byte _mode1;
        private Byte _HDOP;
        private Byte _mode2;
        private UInt16 _gpsWeek;
        private UInt32 _gpsTimeOfWeek;
        /// <summary>
        /// Its length always equals the count byte read from the frame. A count of zero gives an
        /// empty array, never null.
        /// </summary>
        private Byte[] _usedSVs;
        
        #endregion

        #region Properties

        /// <summary>
        /// Gets the PosX.
        /// </summary>
        public Int32 PosX
        {
            get { return _posX; }
        }

        /// <summary>
        /// Gets the PosY.
        /// </summary>
        public Int32 PosY
        {
            get { return _posY; }
        }

        /// <summary>
        /// Gets the PosZ.
        /// </summary>
        public Int32 PosZ
        {
            get { return _posZ; }
        }

        /// <summary>
        /// Gets the VelocityX.
        /// </summary>
        public Int16 VelX
        {
            get { return _velX; }
        }

        /// <summary>
        /// Gets the VelocityY.
        /// </summary>
        public Int16 VelY
        {
            get { return _velY; }
        }

        /// <summary>
        /// Gets the VelocityZ.
        /// </summary>
        public Int16 VelZ
        {
            get { return _velZ; }
        }

        /// <summary>
       /// Gets the Mode1 value
        /// </summary>
        public Byte Mode1
        {
            get { return _mode1; }
        }


        /// <summary>
       /// Gets the HDOP.
        /// </summary>
        public Byte HDOP
        {
            get { return _HDOP; }
        }

        /// <summary>
        /// Gets the Mode2.
        /// </summary>
        public Byte Mode2
        {
            get { return _mode2; }
        }

        /// <summary>
        /// Gets the GPSWeek in Number of weeks since Jan 6th, 1980. 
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
        /// Gets the SVsUsed.
        /// </summary>
        public  System.Collections.ObjectModel.ReadOnlyCollection<Byte> SVsUsed 
        {
            // Each call wraps the private array in a new read-only view, so callers cannot replace
            // elements. No copy is made.
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<Byte>(_usedSVs); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SiRFMeasuredNagivation"/> class.
        /// </summary>
        /// <param name="frame">The frame.</param>
        public SiRFMeasuredNagivation(ISiRFReceivedFrame frame)
            : base(frame, SiRFReceivedDataID.MeasuredNagivation)
        {            
            // extract values
            FrameAccessor.GetValue(frame, out this._posX);
            // The order of these reads follows the frame layout. Each call takes the bytes for the
            // out field's type from the next position in the frame.
            FrameAccessor.GetValue(frame, out this._posY);
            FrameAccessor.GetValue(frame, out this._posZ);
            FrameAccessor.GetValue(frame, out this._velX);
            FrameAccessor.GetValue(frame, out this._velY);
            FrameAccessor.GetValue(frame, out this._velZ);
            FrameAccessor.GetValue(frame, out this._mode1);
            FrameAccessor.GetValue(frame, out this._HDOP);
            FrameAccessor.GetValue(frame, out this._mode2);
            FrameAccessor.GetValue(frame, out this._gpsWeek);
            FrameAccessor.GetValue(frame, out this._gpsTimeOfWeek);

            // A one-byte count comes just before the list of satellite numbers, so at most 255
            // entries can be read.
            byte svsUsed;

            FrameAccessor.GetValue(frame, out svsUsed);
            this._usedSVs = new byte[svsUsed];

            byte prn;

            // The loop variable is a byte to match the count. Because i < svsUsed with both as
            // bytes, the loop cannot overflow.
            for (byte i = 0; i < svsUsed; i++)
            {
                FrameAccessor.GetValue(frame, out prn);
                this._usedSVs[i] = prn;
            }

            // Marked valid only after the variable-length list has been read completely.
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
            // The clone comes from the copy constructor, not from the frame.
            return new SiRFMeasuredNagivation(this);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="SiRFMeasuredNagivation"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        private SiRFMeasuredNagivation(SiRFMeasuredNagivation other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            this._posX = other._posX;
            this._posY = other._posY;
            this._posZ = other._posZ;
            this._velX = other._velX;
            this._velY = other._velY;
            this._velZ = other._velZ;
            this._mode1 = other._mode1;
            this._HDOP = other._HDOP;
            this._mode2 = other._mode2;
            this._gpsWeek = other._gpsWeek;
            this._gpsTimeOfWeek = other._gpsTimeOfWeek;

            // The array is copied into a new buffer, so the clone and the original never share the
            // satellite list.
            this._usedSVs = new byte[other._usedSVs.Length];
            other._usedSVs.CopyTo(this._usedSVs, 0);
        }

        #endregion
    }
}
