/*
 * Turns raw NMEA sentences into typed received-data objects and publishes them. OnDataReceived
 * strips the framing characters and reads the first field as the sentence ID. It builds the
 * matching object for seven GP sentence types and publishes it through DataReceived if it is
 * valid. An unknown ID, a constructor exception or an invalid object each leave nothing published;
 * the last two also log an error.
 */
using System;
using System.Text;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA
{
    public class NMEABasicReceivedDataFactory : IBasicReceivedDataFactory<NMEAReceivedFrame, INMEAReceivedData>
    {
        /// <summary>
        /// The event uses an explicit backing field, so OnDataReceived can publish through it
        /// directly.
        /// </summary>
        private ProtectedEventHandler<INMEAReceivedData> _dataReceived;
        public event ProtectedEventHandler<INMEAReceivedData> DataReceived
        {
            add { _dataReceived += value; }
            remove { _dataReceived -= value; }
        }

        public void OnDataReceived(NMEAReceivedFrame frame)
        {
            // Stripping runs before the try block. A frame under six bytes makes Substring throw,
            // and that exception reaches the caller.
            NMEAReceivedFrame receivedFrame = ExtractFields(frame);

            string dataReceivedID;
            CSVFrameAccessor.GetField(receivedFrame, (byte) 0, out dataReceivedID);

            INMEAReceivedData data = null;
            try
            {
                // An ID not listed here leaves data null, so the sentence is dropped without a log
                // entry.
                switch (dataReceivedID)
                {
                    case "GPGGA":
                        data = new NMEAGPGGA(receivedFrame);
                        break;
                    case "GPGLL":
                        data = new NMEAGPGLL(receivedFrame);
                        break;
                    case "GPGSA":
                        data = new NMEAGPGSA(receivedFrame);
                        break;
                    case "GPGSV":
                        data = new NMEAGPGSV(receivedFrame);
                        break;
                    case "GPRMC":
                        data = new NMEAGPRMC(receivedFrame);
                        break;
                    case "GPVTG":
                        data = new NMEAGPVTG(receivedFrame);
                        break;
                    case "GPZDA":
                        data = new NMEAGPZDA(receivedFrame);
                        break;
                }
            } catch (Exception ex) {
                // When a constructor throws, data stays null, so the exception is logged and
                // nothing is published.
                Log.Instance(this).Error(ex.Message, ex);
            }

            // An object that parsed but reports itself invalid is logged by ID and discarded.
            if (data != null  &&  ! data.IsValid)
            {
                Log.Instance(this).ErrorFormat("Throwing away invalid NMEA received data, ID: {0}", dataReceivedID);
                data = null;
            }

            if (data != null)
                _dataReceived.Publish(data);
        }

        public void Reset()
        {
        }

        private NMEAReceivedFrame ExtractFields(NMEAReceivedFrame frame)
        {
            // The payload is trimmed by position. "$GPGGA,1*4F\r\n" is 13 characters, and
            // Substring(1, 7) yields "GPGGA,1".
            string buffer = ASCIIEncoding.ASCII.GetString(frame.Store(), 0, frame.Count);
            buffer = buffer.Substring(1, buffer.Length - 6);                        // Remove "$" and "<CR><LF>" and "*<xx>"
            // The timestamp is carried over, so consumers see when the original frame arrived, not
            // when this copy was made.
            return new NMEAReceivedFrame(ASCIIEncoding.ASCII.GetBytes(buffer))
                {
                    Timestamp = frame.Timestamp
                };
        }
    }
}
