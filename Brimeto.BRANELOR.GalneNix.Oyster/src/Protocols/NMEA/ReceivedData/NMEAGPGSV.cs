using System;
using System.Globalization;
using System.Collections.ObjectModel;

using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA.ReceivedData
{
    /// <summary>
    /// Received NMEA GPGSV data
    /// </summary>
    public sealed class NMEAGPGSV : NMEAReceivedDataBase
    {
        
        private byte _msgCount;
        private byte _msgIndex;
        private byte _prnCount;
        private ReadOnlyCollection<SVEntry> _svEntries;

        /// <summary>
        /// The total number of messages of this type in this cycle
        /// </summary>
        public byte MsgCount
        {
            get
            {
                return _msgCount;
            }
        }

        /// <summary>
        /// The number of this message in this cycle
        /// </summary>
        public byte MsgIndex
        {
            get
            {
                return _msgIndex;
            }
        }

        /// <summary>
        /// The total number of SVs seen
        /// </summary>
        public byte PRNCount
        {
            get
            {
                return _prnCount;
            }
        }

        /// <summary>
        /// The SV entries
        /// </summary>
        public ReadOnlyCollection<SVEntry> SVEntries
        {
            get
            {
                return _svEntries;
            }
        }
        
        /// <summary>
        /// Construct a received NMEA-GPGSV data object from the specified received frame
        /// </summary>
        /// <param name="frame"></param>
        public NMEAGPGSV( INMEAReceivedFrame frame )
            : base( frame )
        {
            // Field 0 is skipped. Each read below moves the index forward, so the reads must stay
            // in sentence order.
            byte index = 1; 
            // if we're here, we know we have the right header, if not, we would've never
            // been created, so it's safe to assume the count is NMEAReceivedFrame.INDEX_OF_FIRST_FIELD now.
            
            try
            {
                byte tempByte = 0;
                SVEntry tempEntry = null;
                
                CSVFrameAccessor.GetField( frame, index++, ref _msgCount, NumberStyles.Integer );
                CSVFrameAccessor.GetField( frame, index++, ref _msgIndex, NumberStyles.Integer );
                // The count is read through a temporary byte and then stored.
                CSVFrameAccessor.GetField( frame, index++, ref tempByte, NumberStyles.Integer );
                _prnCount = tempByte;
                // Every message carries up to four satellite blocks of four fields each: PRN,
                // elevation, azimuth and SNR. The last message of a cycle may carry fewer.
                const int MAX_SVS = 4;
                int svCount = Math.Min( MAX_SVS, Math.Max( 0, _prnCount - ( _msgIndex - 1 ) * MAX_SVS ) );
                SVEntry[] entries = new SVEntry[svCount];
                // The loop fills the entries this message carries. If a read fails partway, the exception
                // leaves the loop and the object is not marked valid.
                for ( byte i = 0; i < svCount; i++ )
                {
                    tempEntry = new SVEntry();
                    // Elevation and SNR are read as signed bytes and azimuth as a 16-bit integer.
                    // A value outside those ranges makes the read fail.
                    tempEntry.PRN = CSVFrameAccessor.GetFieldByte( frame, index++, NumberStyles.Integer );
                    tempEntry.Elevation = CSVFrameAccessor.GetFieldSByte( frame, index++, NumberStyles.Integer );
                    tempEntry.Azimuth = CSVFrameAccessor.GetFieldInt16( frame, index++, NumberStyles.Integer );
                    tempEntry.SNR = CSVFrameAccessor.GetFieldSByte( frame, index++, NumberStyles.Integer );
                    entries[i] = tempEntry;
                }
                // The collection is set only after all entries have parsed. On failure
                // SVEntries stays null.
                _svEntries = new ReadOnlyCollection<SVEntry>( entries );
                MarkValid( frame.Timestamp );
            }
            catch( Exception e )
            {
                Log.Instance<NMEAGPGSV>( this ).Error( e.Message, e );
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new NMEAGPGSV( this );
        }

        /// <summary>
        /// Copy constructor used by Clone. The base constructor runs before the null check in this
        /// body.
        /// </summary>
        private NMEAGPGSV( NMEAGPGSV other )
            : base( other )
        {
            if ( other == null )
            {
                throw new ArgumentNullException( "other" );
            }
            _msgCount = other._msgCount;
            _msgIndex = other._msgIndex;
            _prnCount = other._prnCount;
            // The array is new, but the SVEntry objects in it are the same instances as in the
            // source. SVEntry is mutable, so a change through one object is seen by both.
            if ( other._svEntries != null )
            {
                SVEntry[] entries = new SVEntry[other._svEntries.Count];
                other._svEntries.CopyTo( entries, 0 );
                _svEntries = new ReadOnlyCollection<SVEntry>( entries);
            }
        }

        /// <summary>
        /// List of structured data representing the satellites in view
        /// </summary>
        public class SVEntry
        {
            private byte _prn;
            private sbyte _elevation;
            private Int16 _azimuth;
            private sbyte _snr;

            public byte PRN
            {
                get
                {
                    return _prn;
                }
                set
                {
                    _prn = value;
                }
            }

            public sbyte Elevation
            {
                get
                {
                    return _elevation;
                }
                set
                {
                    _elevation = value;
                }
            }

            public Int16 Azimuth
            {
                get
                {
                    return _azimuth;
                }
                set
                {
                    _azimuth = value;
                }
            }

            public sbyte SNR
            {
                get
                {
                    return _snr;
                }
                set
                {
                    _snr = value;
                }
            }
        }
    }
}
