/*
 * Parses a GSOF position-type-info record from a received frame into a snapshot struct, reading
 * fields in a fixed order from the frame's current Index. The error scale is always read. Each
 * later group of fields is read only while PayloadLength exceeds the frame's Index minus two, so a
 * shorter record leaves those fields at zero. Only after every read succeeds is the struct stored
 * and the object marked valid with the frame's timestamp. Any exception is logged instead, and
 * Clone copies the parsed struct through a private copy constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData
{
    public sealed class GSOFPositionTypeInfo : GSOFReceivedDataBase
    {
        /// <summary>
        /// A value type, so assigning it to Data or copying Data duplicates every field, and any
        /// field the payload does not reach stays zero.
        /// </summary>
        public struct PositionTypeInfoData
        {
            public float ErrorScale { get; set; }
            public byte SolutionFlags { get; set; }
            public byte RTKCondition { get; set; }
            public float CorrectionAge { get; set; }
            public byte NetworkFlags1 { get; set; }
            public byte NetworkFlags2 { get; set; }
            public byte FrameFlag { get; set; }
            public short Epoch { get; set; }
            public byte TectonicPlate { get; set; }
            public int RTXStdSubMinsLeft { get; set; }
            public byte PoleWobbleStatusFlag { get; set; }
            public float PoleWobbleDistance { get; set; }
            public byte PositionFixType { get; set; }
        }

        public GSOFPositionTypeInfo.PositionTypeInfoData Data { get; private set; }

        public GSOFPositionTypeInfo(IGSOFReceivedFrame frame)
            : base(frame, GSOFReceivedDataID.PositionTypeInfo)
        {
            try
            {
                // The fields are built in a local and assigned to Data only after all reads
                // succeed, so a read that throws leaves Data at its default.
                GSOFPositionTypeInfo.PositionTypeInfoData data = default(GSOFPositionTypeInfo.PositionTypeInfoData);
                data.ErrorScale = FrameAccessor.GetSingleValue(frame);
                // For example, with PayloadLength 20 and Index 6 after the first read, num is 4
                // and 20 > 4, so all four fields of the next group are read together; otherwise
                // none of them are.
                int num = frame.Index - 2;
                if (frame.PayloadLength > num)
                {
                    data.SolutionFlags = FrameAccessor.GetValue(frame);
                    data.RTKCondition = FrameAccessor.GetValue(frame);
                    data.CorrectionAge = FrameAccessor.GetSingleValue(frame);
                    data.NetworkFlags1 = FrameAccessor.GetValue(frame);
                }
                // Recomputed before each group, so each test uses the Index that the preceding
                // reads left behind.
                num = frame.Index - 2;
                if (frame.PayloadLength > num)
                {
                    data.NetworkFlags2 = FrameAccessor.GetValue(frame);
                }
                num = frame.Index - 2;
                if (frame.PayloadLength > num)
                {
                    data.FrameFlag = FrameAccessor.GetValue(frame);
                    data.Epoch = FrameAccessor.GetInt16Value(frame);
                    data.TectonicPlate = FrameAccessor.GetValue(frame);
                    data.RTXStdSubMinsLeft = FrameAccessor.GetInt32Value(frame);
                }
                num = frame.Index - 2;
                if (frame.PayloadLength > num)
                {
                    data.PoleWobbleStatusFlag = FrameAccessor.GetValue(frame);
                    data.PoleWobbleDistance = FrameAccessor.GetSingleValue(frame);
                }
                num = frame.Index - 2;
                // When the payload ends before this byte, the value stays 0, which is None in the
                // enum below.
                data.PositionFixType = (byte)0;
                if (frame.PayloadLength > num)
                {
                    data.PositionFixType = FrameAccessor.GetValue(frame);
                }
                Data = data;
                // Reached only if every read succeeded, because the catch skips it; after a failed
                // parse the object is never marked valid.
                MarkValid(((IPublishable)frame).Timestamp);
                Log.Instance<GSOFPositionTypeInfo>(this).DebugFormat("[GSOF] Position Type Info: Correction Age = {0}", new object[1] { (object)data.CorrectionAge });
            }
            catch (Exception ex)
            {
                // The exception is logged, not rethrown, so the caller still receives an object
                // whose Data is at its default.
                Log.Instance<GSOFPositionTypeInfo>(this).Error((object)ex.Message, ex);
            }
        }

        public override object Clone()
        {
            return (object)new GSOFPositionTypeInfo(this);
        }

        /// <summary>
        /// Used only by Clone; because Data is a struct, the assignment below copies its fields,
        /// not a reference.
        /// </summary>
        private GSOFPositionTypeInfo(GSOFPositionTypeInfo other)
            : base((GSOFReceivedDataBase)other)
        {
            if (other == null)
                throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
            Data = other.Data;
        }

        /// <summary>
        /// Values are numbered in declaration order from 0, so the raw byte in Data.PositionFixType
        /// maps by position; for example, 9 is RTKFixedSync. Data stores a byte, not this enum, so
        /// callers cast it.
        /// </summary>
        public enum PositionFixType : byte
        {
            None,
            Autonomous,
            AutonomousProp,
            SBAS,
            SBASProp,
            DGNSS,
            DGNSSProp,
            RTKFloatSync,
            RTKFloatProp,
            RTKFixedSync,
            RTKFixedProp,
            OmniSTAR_HP,
            OmniSTAR_XP,
            LocationRTK,
            OmniSTAR_VBS,
            BeaconDGPS,
            OmniSTAR_HPXP,
            OmniSTAR_HPG2,
            OmniSTAR_G2,
            RTXStdSync,
            RTXStdProp,
            OmniSTAR_MS,
            OmniSTAR_L1Only,
            INS_Autonomous,
            INS_SBAS,
            INS_DGNSS,
            INS_RTXCode,
            INS_RTXStd,
            INS_OmniSTAR_Precise,
            INS_RTK,
            INS_DeadReckoning,
            RTXCode,
            RTXFastSync,
            RTXFastProp,
            OmniSTAR_G3,
            OmniSTAR_G4,
            xFill,
            RTXLiteProp,
            RTXLiteSync,
            RTXLiteL1Prop,
            RTXLiteL1Sync,
        }
    }
}
