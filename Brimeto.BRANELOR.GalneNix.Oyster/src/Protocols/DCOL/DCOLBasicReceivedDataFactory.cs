using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    /// <summary>
    /// Turns received DCOL frames into typed data by their ID: replies (ACK/NAK, BreakRet, RetOpt,
    /// ChallengeResponse), status (ADStat, RecStat1, RTKStat, OmniSTAR status), the GSOF records of
    /// a GENOUT page and the records of RAWDATA pages. Only valid data is published; unknown IDs
    /// are dropped.
    /// </summary>
    public class DCOLBasicReceivedDataFactory : IBasicReceivedDataFactory<DCOLReceivedFrame, IDCOLReceivedData>
    {
        /// <summary>
        /// Both factories keep state across frames. Reset replaces them with new instances.
        /// </summary>
        private DCOLGenOutDataFactory _genOutFactory = new DCOLGenOutDataFactory();
        private DCOLRawDataFactory _rawDataFactory = new DCOLRawDataFactory();

        public event ProtectedEventHandler<IDCOLReceivedData> DataReceived;

        public void OnDataReceived(DCOLReceivedFrame frame)
        {
            // Any exception while decoding a frame is logged and swallowed, so later frames are
            // still handled.
            try
            {
                // The raw ID is cast to the enum. An ID with no case falls through, and nothing is
                // published.
                switch ((DCOLReceivedDataID)frame.ID)
                {
                    case DCOLReceivedDataID.ACK:
                    case DCOLReceivedDataID.NAK:
                    // LoginIncomplete is decoded as an ack/nak reply as well.
                    case DCOLReceivedDataID.LoginIncomplete:
                        Publish(new DCOLAckNak(frame));
                        break;
                    case DCOLReceivedDataID.BreakRet:
                        Publish(new DCOLBreakRet(frame));
                        break;
                    case DCOLReceivedDataID.RetOpt:
                        Publish(new DCOLRetOpt(frame));
                        break;
                    case DCOLReceivedDataID.ADStat:
                        Publish(new DCOLADStat(frame));
                        break;
                    case DCOLReceivedDataID.RecStat1:
                        Publish(new DCOLRecStat1(frame));
                        break;
                    case DCOLReceivedDataID.RTKStat:
                        Publish(new DCOLRTKStat(frame));
                        break;
                    case DCOLReceivedDataID.OmniSTARStatus:
                        Publish(new DCOLOmniSTARStatus(frame));
                        break;
                    case DCOLReceivedDataID.ChallengeResponse:
                        Publish(new DCOLChallengeResponse(frame));
                        break;
                    case DCOLReceivedDataID.GSOF:
                        // One GENOUT page can carry several GSOF records.
                        if (_genOutFactory.Process(frame))
                        {
                            IDCOLReceivedData record;
                            // Create is called until it returns null, and each record is
                            // published.
                            while ((record = _genOutFactory.Create()) != null)
                            {
                                Publish(record);
                            }
                        }
                        break;
                    case DCOLReceivedDataID.RawData:
                        // A null from Create is dropped by Publish.
                        Publish(_rawDataFactory.Create(frame));
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Instance(this).Error(ex.Message, ex);
            }
        }

        public void Reset()
        {
            _genOutFactory = new DCOLGenOutDataFactory();
            _rawDataFactory = new DCOLRawDataFactory();
        }

        private void Publish(IDCOLReceivedData data)
        {
            // Null or invalid data is never published.
            if (data != null && data.IsValid)
            {
                DataReceived.Publish(data);
            }
        }
    }
}
