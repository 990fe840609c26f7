/*
 * Reads the fields of a GSA-style NMEA sentence into a switch mode byte, a fix mode, a list of
 * satellite IDs of varying length, and three dilution-of-precision values, then stamps the object
 * with the frame's timestamp. A running index reads the fields strictly in order. The length of
 * the satellite list comes from the frame's field count. Any failure while reading is logged and
 * swallowed, so MarkValid is skipped. Clone goes through a private copy constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;

using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA.ReceivedData
{
    /// <summary>
    /// Received NMEA GPGSA data
    /// </summary>
    public sealed class NMEAGPGSA : NMEAReceivedDataBase
    {
        private byte _switchMode;
        private byte _fixMode;
        private ReadOnlyCollection<byte> _positionSVs;
        private double _pdop;
        private double _hdop;
        private double _vdop;

        /// <summary>
        /// Switching mode for GPS SV. A = automatic, M = Manual
        /// </summary>
        public byte SwitchMode
        {
            get
            {
                return _switchMode;
            }
        }

        /// <summary>
        /// Current Fix Mode
        /// </summary>
        public byte FixMode
        {
            get
            {
                return _fixMode;
            }
        }

        /// <summary>
        /// The IDs of the SVs used in the position fix
        /// </summary>
        public ReadOnlyCollection<byte> PositionSVs
        {
            get
            {
                return _positionSVs;
            }
        }

        /// <summary>
        /// PDOP issued by the SirfStar-II receiver.
        /// </summary>
        public double PDOP
        {
            get
            {
                return _pdop;
            }
        }

        /// <summary>
        /// HDOP issued by the SirfStar-II receiver.
        /// </summary>
        public double HDOP
        {
            get
            {
                return _hdop;
            }
        }

        /// <summary>
        /// VDOP issued by the SirfStar-II receiver.
        /// </summary>
        public double VDOP
        {
            get
            {
                return _vdop;
            }
        }
        
        /// <summary>
        /// Construct a received NMEA-GPGSA data object from the specified received frame
        /// </summary>
        /// <param name="frame"></param>
        public NMEAGPGSA( INMEAReceivedFrame frame )
            : base( frame )
        {
            // Each GetField call uses the current index and then advances it, so the order of the
            // calls below must match the order of the fields in the sentence.
            byte index = 1;

            try
            {
                CSVFrameAccessor.GetField( frame, index++, ref _switchMode );
                CSVFrameAccessor.GetField( frame, index++, ref _fixMode, NumberStyles.Integer );
                byte[] positionSVs;
                // The interface is cast to the concrete NMEAReceivedFrame to read FieldCount. A
                // frame of another type throws InvalidCastException, which the catch below logs.
                byte count = ( (NMEAReceivedFrame)(object)frame ).FieldCount;
                // Every field other than a satellite ID comes out of the count. For example,
                // FieldCount 18 gives 12 IDs at indices 3 to 14, so PDOP, HDOP and VDOP land at
                // 15, 16 and 17, the last field.
                count -= 6;
                positionSVs = new byte[count];
                for ( byte i = 0; i < count; i++ )
                {
                    CSVFrameAccessor.GetField( frame, index++, ref positionSVs[i], NumberStyles.Integer );
                }
                CSVFrameAccessor.GetField( frame, index++, ref _pdop, NumberStyles.Float );
                CSVFrameAccessor.GetField( frame, index++, ref _hdop, NumberStyles.Float );
                CSVFrameAccessor.GetField( frame, index++, ref _vdop, NumberStyles.Float );
                // The collection is built only after all three DOP values have parsed. If any read
                // fails, PositionSVs stays null.
                _positionSVs = new ReadOnlyCollection<byte>( positionSVs );
                MarkValid( frame.Timestamp );
            }
            catch ( Exception e )
            {
                // The exception is not rethrown, so the caller gets an object whose fields parsed
                // before the failure keep their values and the rest keep their defaults.
                Log.Instance<NMEAGPGSA>( this ).Error( e.Message, e );
            }
        }
        /// <inheritdoc/>
        public override object Clone()
        {
            return new NMEAGPGSA( this );
        }

        private NMEAGPGSA( NMEAGPGSA other )
            : base( other )
        {
            if ( other == null )
            {
                throw new ArgumentNullException( "other" );
            }
            _switchMode = other._switchMode;
            _fixMode = other._fixMode;
            // A null satellite list stays null in the clone. Otherwise the IDs go into a new
            // array, so the clone and the source share no backing array.
            if ( other._positionSVs != null )
            {
                byte[] posSvs = new byte[other._positionSVs.Count];
                other._positionSVs.CopyTo( posSvs, 0 );
                _positionSVs = new ReadOnlyCollection<byte>( posSvs );
            }
            _pdop = other._pdop;
            _hdop = other._hdop;
            _vdop = other._vdop;
        }
    }
}
