using System;
using System.Collections.Generic;

using Brimeto.BRANELOR.GalneNix.Oyster.Frame;


namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
    /// <summary>
    /// Record of one measured tracker message: GPS time followed by one entry per tracked channel,
    /// each holding its own signal strength values.
    /// </summary>
    public sealed class SiRFMeasuredTracker : SiRFReceivedDataBase
    {

        /// <summary>
        /// SV Channel status
        /// </summary>
        [Flags]
        public enum ChannelStatus
        {
            /// <summary>
            /// Acquisition over bit sync not confirmed yet
            /// </summary>
            AcquisitionCompleted = 0x01,
            /// <summary>
            /// Bit 0x02 has no description. Its meaning is given only by its name.
            /// </summary>
            CarrierPhaseValid = 0x02,
            /// <summary>
            /// bit sync completed but subframe sync not confirmed yet
            /// </summary>
            BitSyncCompleted = 0x04,
            /// <summary>
            /// for GPS
            /// </summary>
            SubframeSyncCompleted = 0x08,
            /// <summary>
            /// carrier pull-in has completed
            /// </summary>
            CarrierPullInCompleted = 0x10,
            /// <summary>
            /// code lock only in spoof detection mode
            /// </summary>
            CodeLocked = 0x20,
            /// <summary>
            /// not in a valid state  -  reacqulsition in progress
            /// </summary>
            AcquisitionFailed = 0x40,
            /// <summary>
            /// ephemerus available
            /// </summary>
            EphemerisAvailable = 0x80
        }

        #region Fields

        private UInt16 _gpsWeek;
        private UInt32 _gpsTimeOfWeek;
        /// <summary>
        /// Its length equals the channel count byte read from the frame.
        /// </summary>
        private SVEntry[] _svEntries;

        #endregion

        #region Properties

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
        /// Gets the list of SV entries.
        /// </summary>
        /// <value>The SV entries.</value>
        public System.Collections.ObjectModel.ReadOnlyCollection<SVEntry> SVEntries
        {
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<SVEntry>(_svEntries); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SiRFMeasuredTracker"/> class.
        /// </summary>
        /// <param name="frame">The frame.</param>
        public SiRFMeasuredTracker(ISiRFReceivedFrame frame)
            : base(frame, SiRFReceivedDataID.MeasuredTracker)
        {
            // extract values
            FrameAccessor.GetValue(frame, out _gpsWeek);
            FrameAccessor.GetValue(frame, out _gpsTimeOfWeek);

            // A one-byte channel count comes before the entries, so there are at most 255.
            byte numSVs;
            FrameAccessor.GetValue(frame, out numSVs);

            _svEntries = new SVEntry[numSVs];

            for (byte i = 0; i < numSVs; i++)
            {
                // C# evaluates the arguments left to right, which follows the frame order: PRN,
                // azimuth, elevation, a 16-bit state, then 10 SNR bytes. Reordering the arguments
                // would change which bytes are read into each one.
                _svEntries[i] = new SVEntry(
                    FrameAccessor.GetValue(frame),
                    FrameAccessor.GetValue(frame),
                    FrameAccessor.GetValue(frame),
                    FrameAccessor.GetUInt16Value(frame),
                    FrameAccessor.GetValue(frame, 10));
            }

            // Marked valid only once every channel entry has been read.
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
            return new SiRFMeasuredTracker(this);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="SiRFMeasuredTracker"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        private SiRFMeasuredTracker(SiRFMeasuredTracker other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            this._gpsWeek = other._gpsWeek;
            this._gpsTimeOfWeek = other._gpsTimeOfWeek;
            // Only the array itself is copied. The SVEntry objects are shared with the original,
            // but they expose no setters.
            this._svEntries = new SVEntry[other._svEntries.Length];
            other._svEntries.CopyTo(this._svEntries, 0);
        }

        #endregion

        #region SVEntry class

        /// <summary>
        /// SV entry data for a single SV.
        /// </summary>
        public class SVEntry
        {
            #region Fields

            /// <summary>
            /// Values are set only in the constructor and exposed read-only.
            /// </summary>
            private byte _prn;
            private byte _azimuth;
            private byte _elevation;
            private UInt16 _state;
            private byte[] _snrs;

            #endregion

            #region Properties

            /// <summary>
            /// Gets the PRN.
            /// </summary>
            public byte PRN
            {
                get { return _prn; }
            }

            /// <summary>
            /// Gets the azimuth (0-255). Range is 0 to 1.40625 deg in steps of 1.40625 deg
            /// </summary>
            public byte Azimuth
            {
                get { return _azimuth; }
            }

            /// <summary>
            /// Gets the elevation. Range is 0 to 85.3125 deg in steps of 0.3355 deg
            /// </summary>
            public byte Elevation
            {
                get { return _elevation; }
            }


            /// <summary>
            /// Gets the state mask.
            /// </summary>
            public UInt16 State
            {
                get { return _state; }
            }

            /// <summary>
            /// Gets the SNRs.
            /// </summary>
            public System.Collections.ObjectModel.ReadOnlyCollection<byte> SNRs
            {
                // Wraps the array that was passed to the constructor without copying it.
                get { return new System.Collections.ObjectModel.ReadOnlyCollection<byte>(this._snrs); }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="SVEntry"/> class.
            /// </summary>
            /// <param name="prn">The PRN.</param>
            /// <param name="azimuth">The azimuth.</param>
            /// <param name="elevation">The elevation.</param>
            /// <param name="state">The state.</param>
            /// <param name="snrs">The SNRs.</param>
            public SVEntry(byte prn, byte azimuth, byte elevation, UInt16 state, byte[] snrs)
            {
                this._prn = prn;
                this._azimuth = azimuth;
                this._elevation = elevation;
                this._state = state;
                this._snrs = snrs;
            }

            #endregion

        }

        #endregion
    }


}
