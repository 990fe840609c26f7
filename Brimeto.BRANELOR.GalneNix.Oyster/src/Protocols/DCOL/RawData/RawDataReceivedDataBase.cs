/*
 * Base class for typed raw-data records. The constructor throws unless the frame is valid and
 * carries the expected ID, then rewinds the frame's Index to 0 so that subclass constructors parse
 * the payload from its start. Its base class sets the DCOL ID to RawData.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData
{
    public abstract class RawDataReceivedDataBase : DCOLRawDataBase, IRawDataReceivedData, IBasicReceivedData<RawDataReceivedFrame>, IDCOLReceivedData, IBasicReceivedData<DCOLReceivedFrame>, IBasicReceivedData, IBasicData, ICloneable
    {
        public RawDataReceivedDataID RawDataID { get; private set; }

        public RawDataReceivedDataBase(IRawDataReceivedFrame frame, RawDataReceivedDataID id)
        {
            // Set before the checks, because the ID comparison reads it.
            RawDataID = id;
            // Throws rather than logging; in the factory, the catch logs the exception and returns
            // null.
            if (!((IPublishable)frame).IsValid)
                throw new Exception("[RawData] The parameter 'frame' is invalid");
            if (((IFrameReceivedData)frame).ID != (int)RawDataID)
                throw new Exception("[RawData] The parameter 'frame' has a bad ID");
            ((IFrameData)frame).Index = 0;
        }

        protected RawDataReceivedDataBase(RawDataReceivedDataBase other)
            : base((DCOLRawDataBase)other)
        {
            if (other == null)
                throw new ArgumentNullException("[RawData] The parameter 'other' is null");
            RawDataID = other.RawDataID;
        }
    }
}
