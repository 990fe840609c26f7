using System;

using Brimeto.BRANELOR.GalneNix.Oyster.Frame;


namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
    /// <summary>
    /// Record of one DGPS correction message for a single satellite.
    /// </summary>
    public sealed class SiRFNavigationDGPS : SiRFReceivedDataBase
    {
        /// <summary>
        /// SiRFNavigationDGPS RTSource values
        /// </summary>
        public enum RealTimeSource
        {
            None = 0,
            SBAS = 1,
            ExternalRTCM = 2,
            InternalBeacon = 3,
            UserSoftware = 4
        }

        #region Fields
      
        private UInt16 _satelliteID;
        private UInt16 _iod;        
        private Byte _rtSource;
        private Single _prc;
        private Single _prrc;
        private Single _correctionAge;        
        /// <summary>
        /// Always two elements, created when the field is declared. The copy constructor writes
        /// into this array rather than replacing it.
        /// </summary>
        private Single[] _reserved = new Single[2];
 
        #endregion

        #region Properties

        /// <summary>
        /// Gets the SV ID
        /// </summary>
        public UInt16 SatelliteID
        {
            get { return _satelliteID; }
        }

        /// <summary>
        /// Gets the SV IOD (Issue Of Data)
        /// </summary>
        public UInt16 IOD
        {
            get { return _iod; }
        }
        /// <summary>
        /// Gets the RealTimeSource.
        /// </summary>
        public Byte RTSource
        {
            // Kept as a raw byte, not as RealTimeSource, so values outside the enum are kept as
            // received.
            get { return _rtSource; }
        }

        /// <summary>
        /// Gets the PRC
        /// </summary>
        public Single PRC
        {
            get { return _prc; }
        }

        /// <summary>
        /// Gets the PRRC
        /// </summary>
        public Single PRRC
        {
            get { return _prrc; }
        }

        /// <summary>
        /// Gets the CorrectionAge
        /// </summary>
        public Single CorrectionAge
        {
            get { return _correctionAge; }
        }

        /// <summary>
        /// Gets the Reserved.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<Single> Reserved
        {
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<Single>(_reserved); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SiRFNavigationDGPS"/> class.
        /// </summary>
        /// <param name="frame">The frame.</param>
        public SiRFNavigationDGPS(ISiRFReceivedFrame frame)
            : base(frame, SiRFReceivedDataID.NavigationDGPS)
        {
             // extract values
             FrameAccessor.GetValue(frame, out _satelliteID);
             // The read order follows the frame layout: 16-bit ID, 16-bit IOD, one source byte,
             // then three singles, then two reserved singles.
             FrameAccessor.GetValue(frame, out _iod);
             FrameAccessor.GetValue(frame, out _rtSource);
             FrameAccessor.GetValue(frame, out _prc);
             FrameAccessor.GetValue(frame, out _prrc);
             FrameAccessor.GetValue(frame, out _correctionAge);
             // The two reserved singles are read so that the frame is consumed to the end of this
             // message.
             _reserved[0] = FrameAccessor.GetSingleValue(frame);
             _reserved[1] = FrameAccessor.GetSingleValue(frame);
 
            // Marked valid only after all fields, including the reserved ones, have been read.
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
            // The clone keeps the original's timestamp through the copy constructor.
            return new SiRFNavigationDGPS(this);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="SiRFNavigationDGPS"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        private SiRFNavigationDGPS(SiRFNavigationDGPS other) : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            _satelliteID = other._satelliteID;
            _iod = other._iod;
            _rtSource = other._rtSource;
            _prc = other._prc;
            _prrc = other._prrc;
            _correctionAge = other._correctionAge;
            // Copied element by element into this instance's own array, so the clone does not
            // share its reserved values with the original.
            _reserved[0] = other._reserved[0];
            _reserved[1] = other._reserved[1];
        }

        #endregion
    }
}
