/*
 * Reads a recorded data stream back as connection packets and can pace them by their recorded time
 * gaps. ReplayConnection keeps a typed ReplayConnectionSettings for its FastReplay flag next to
 * the base settings. GNSSReplayConnection overrides ReadData to read each record as a two-byte
 * length and a four-byte time delta, both converted as big-endian, followed by that many data
 * bytes. Unless FastReplay is set, each read then waits until the recorded delta, in milliseconds,
 * has passed since the header was decoded.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;

using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;

using Brimeto.BRANELOR.GalneNix.Oyster;
using Brimeto.BRANELOR.GalneNix.Oyster.Connections;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Connections
{
    /// <summary>
    /// Replay receiver for data files recorded with Oyster.AndroidApp trial and other apps. 
    /// Replays all packets of one connection.
    /// </summary>    
    public class ReplayConnection : StreamConnection
    {        
        /// <summary>
        /// Typed view of the settings for FastReplay; SetSettings keeps it non-null even when the
        /// base class is given another settings type.
        /// </summary>
        protected ReplayConnectionSettings _settings;
	    public ReplayConnectionSettings Settings
	    {
            get { return _settings; }
            set { SetSettings(value); }
	    }
        
        public ReplayConnection(Stream stream) : base(stream)
        {
            // Starts with FastReplay off, so replay is paced until other settings are assigned.
            _settings = new ReplayConnectionSettings(false);
            base._settings = _settings;
        }

        protected override void SetSettings(ConnectionSettings settings)
        {
            // Settings of another type leave FastReplay false here, while the base class still
            // receives the caller's object as given.
            _settings = settings as ReplayConnectionSettings ?? new ReplayConnectionSettings(false);
            base._settings = settings;
        }		
    }

    /// <summary>
    /// Connection for data files recorded with Oyster.AndroidApp trial and other apps. Replays all packets of one connection.
    /// Events in the data record are replayed to the channels with a minimum segregation.
    /// </summary>
    public class GNSSReplayConnection : ReplayConnection
    {
        private Stopwatch _dataTimer;

        public GNSSReplayConnection(Stream stream) : 
            base(stream)
        {
        }

        /// <summary>
        /// Monitors timing when reading data record file.
        /// </summary>
        protected override bool ReadData(ref byte [] connectionData)
        {
            UInt16 blockSize = 0;
            UInt32 timeDelta = 0;
            int resultLen = 0;

            var blockLengthBuffer = new byte[2];
            var timeDeltaBuffer = new byte[4];
            if (Stream == null)
            {
                return false;
            }            

            try
            {
                // A zero-byte read at the length header ends reading without setting an error
                // status.
                resultLen = Stream.Read(blockLengthBuffer, 0, 2);
                if (resultLen == 0)
                {
                    return false;
                }

                // Once a length has been read, a missing time delta is an error; the exception is
                // caught below and reported as TransmitError.
                resultLen = Stream.Read(timeDeltaBuffer, 0, 4);
                if (resultLen == 0)
                {
                    throw new Exception("[GNSSReplayConnection] timeDeltaBuffer: Zero read length.");
                }

                blockSize = ByteOrdering.Convert(BitConverter.ToUInt16(blockLengthBuffer, 0), ByteOrderType.BigEndian);
                timeDelta = ByteOrdering.Convert(BitConverter.ToUInt32(timeDeltaBuffer, 0), ByteOrderType.BigEndian);
      
                // The stopwatch is created for the first record and restarted for each later one,
                // so elapsed time covers only reading this block.
                if (_dataTimer == null)
                {
                    _dataTimer = Stopwatch.StartNew();
                }
                else
                {
                    _dataTimer.Restart();
                }

                connectionData = new byte[blockSize];
                
                // A single Read may return fewer bytes than asked; the buffer is then shrunk to
                // what arrived instead of reading again.
                resultLen = Stream.Read(connectionData, 0, blockSize);
                if (resultLen == 0)
                {
                    throw new Exception("[GNSSReplayConnection] blockLength: Zero read length.");
                }

                if (blockSize != resultLen)
                {
                    Array.Resize(ref connectionData, resultLen);
                }

                long passTime = _dataTimer.ElapsedMilliseconds;

                // Waits out the rest of the recorded delta: with a delta of 100 ms and 30 ms spent
                // reading the block, the thread blocks about 70 ms.
                if (Settings.FastReplay == false)
                {
                    if (passTime < timeDelta)
                    {
                        // The event is never set, so WaitOne just blocks for the timeout.
                        EventWaitHandle waitHandle = new ManualResetEvent(false);
                        waitHandle.WaitOne((int)(timeDelta - passTime), false);
                    }
                }

            }
            catch (System.Exception) 
            {
                // Any failure, including the zero-length reads thrown above, publishes
                // TransmitError, clears the output and stops reading.
                ConnectionStatus.ErrorStatus = ErrorStatus.TransmitError;
                PublishStatus(ConnectionStatus);
                connectionData = null;
                return false;
            }

            return true;
        }

    }
}
