/*
 * Turns a raw-data frame into a typed received-data object by switching on the frame's ID, then
 * keeps the result only if it reports IsValid. Errors, including the explicit None case, are
 * logged and yield null. Callers therefore receive either a valid object or null.
 */
using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData
{
    public class RawDataBasicReceivedDataFactory
    {
        public IRawDataReceivedData OnDataReceived(IRawDataReceivedFrame frame)
        {
            IRawDataReceivedData rawDataReceivedData = (IRawDataReceivedData)null;
            try
            {
                // An ID that matches no case leaves the result null without logging anything.
                switch ((RawDataReceivedDataID)((IFrameReceivedData)frame).ID)
                {
                    case RawDataReceivedDataID.None:
                        // Thrown only so that the catch below logs it; the method then returns
                        // null.
                        throw new InvalidOperationException("[RawData] Invalid ID");
                    case RawDataReceivedDataID.RealtimeGNSSSurveyData:
                        rawDataReceivedData = (IRawDataReceivedData)new RawDataRealtimeGNSSSurveyData(frame);
                        break;
                    case RawDataReceivedDataID.EnhancedPosition:
                        rawDataReceivedData = (IRawDataReceivedData)new RawDataEnhancedPosition(frame);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Instance<RawDataBasicReceivedDataFactory>(this).Error((object)ex.Message, ex);
            }
            // Catches constructors that handle their own parse errors and so return an object
            // whose IsValid is false.
            if (rawDataReceivedData != null && !((IBasicData)rawDataReceivedData).IsValid)
            {
                Log.Instance<RawDataBasicReceivedDataFactory>(this).ErrorFormat("Throwing away invalid RawData received data, ID: {0}", new object[1] { (object)(RawDataReceivedDataID)((IFrameReceivedData)frame).ID });
                rawDataReceivedData = (IRawDataReceivedData)null;
            }
            return rawDataReceivedData;
        }
    }
}
