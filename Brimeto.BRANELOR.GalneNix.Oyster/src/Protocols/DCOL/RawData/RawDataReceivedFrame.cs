/*
 * A raw-data frame in system byte order, labelled with the protocol "RawData". SetID records the
 * record ID and then completes the frame. GetFlags reads a variable-length sequence of flag bytes
 * from the frame's current position.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData
{
    public class RawDataReceivedFrame : FrameReceivedDataBase, IRawDataReceivedFrame, IFrameReceivedData, IFrameData, IPublishable, ICloneable
    {
        public RawDataReceivedFrame()
            : base(ByteOrderType.SystemOrder)
        {
            Protocol = "RawData";
        }

        public void SetID(byte id)
        {
            ID = id;
            // The ID is assigned before Complete is called, so the completed frame carries it.
            Complete();
        }

        /// <summary>
        /// Keeps reading bytes while the top bit (128) is set; the first byte below 128 ends the
        /// sequence and is included. For example, 0x81 then 0x05 yields two bytes, while a leading
        /// 0x05 yields one. The array is replaced, not filled in.
        /// </summary>
        public void GetFlags(ref byte[] flags)
        {
            byte num1 = 0;
            List<byte> byteList = new List<byte>();
            bool flag;
            do
            {
                FrameAccessor.GetValue(this, out num1);
                byteList.Add(num1);
                flag = ((int)num1 & 128) == 128;
            }
            while (flag);
            flags = byteList.ToArray();
        }

        public override object Clone()
        {
            return (object)new RawDataReceivedFrame(this);
        }

        protected RawDataReceivedFrame(RawDataReceivedFrame other)
            : base((FrameReceivedDataBase)other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            // The clone keeps the source frame's PayloadLength.
            PayloadLength = other.PayloadLength;
        }

        protected void CheckState(bool stateOK, string msg)
        {
            // Logs only when the state check fails and at least one frame has completed; before
            // then, a failure is silent, and nothing is ever thrown.
            if (stateOK || CompletedFramesCount == 0U)
                return;
            Log.Instance<RawDataReceivedFrame>((object)this).Debug((object)("[RawData] " + msg));
        }
    }
}
