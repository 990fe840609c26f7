/*
 * Encodes an RTK control command. The constructor captures seven caller values, and BuildFrame
 * writes them into a DCOL send frame after a preamble of constant bytes. The nested enums name
 * settings for this command, but BuildFrame reads only StartType and ReservedType, and only as
 * fixed bytes. Clone goes through a private copy constructor, so the duplicate carries the same
 * payload.
 */
using System;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
    public sealed class DCOLRTKCtrl : DCOLSendDataBase
    {
        public enum FlagsType
        {
            DontRestartRoverRTK = 0x02,
            UseCMRFromStationOnly = 0x04
        }

        public enum INSMode
        {
            RTK,
            INSRTK,
            INS
        }

        public enum PDOPAlarm
        {
            On,
            Off
        }

        public enum RTKType
        {
            Output,
            Input,
            Network
        }

        /// <summary>
        /// Bits combine: for example, DisallowxFill | AllowGVBS gives 0x09 as one byte.
        /// </summary>
        [Flags]
        public enum RTXControlType : byte
        {
            DisallowxFill = 0x01,
            DisallowRTX   = 0x02,
            AllowxFillX   = 0x04,
            AllowGVBS     = 0x08
        }

        public enum ReservedType
        {
            Reserved = 0x02
        }

        public enum StartType
        {
            Static = 0x01,
            Roving
        }

        /// <summary>
        /// Each field is stored and written as the raw number passed in, with no check against the
        /// enums above.
        /// </summary>
        private byte   _startType;
        private short  _antennaType;
        private byte   _rtxControlMode;
        private byte   _frameFlag;
        private short  _itrfEpoch;
        private byte   _itrfTectonicPlate;
        private ushort _applyFlag;

        public DCOLRTKCtrl(byte startType, short antennaType, byte rtxControlMode,
                           byte frameFlag, short itrfEpoch, byte itrfTectonicPlate,
                           ushort applyFlag) : base(DCOLSendDataID.RTKCtrl)
        {
            _startType          = startType;
            _antennaType        = antennaType;
            _rtxControlMode     = rtxControlMode;
            _frameFlag          = frameFlag;
            _itrfEpoch          = itrfEpoch;
            _itrfTectonicPlate  = itrfTectonicPlate;
            _applyFlag          = applyFlag;
        }

        /// <summary>
        /// The order of the Add calls is the payload layout, so reordering or inserting a call
        /// shifts every later byte.
        /// </summary>
        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            // The payload opens with 0x01, 0x02, 0x01, then the caller's start type, then 0x02 and
            // three zero bytes. Only the fourth byte varies.
            FrameAccessor.Add(frame, (byte)StartType.Static);
            FrameAccessor.Add(frame, (byte)ReservedType.Reserved);
            FrameAccessor.Add(frame, (byte)StartType.Static);
            FrameAccessor.Add(frame, _startType);
            FrameAccessor.Add(frame, (byte)ReservedType.Reserved);
            FrameAccessor.Add(frame, (byte)0x00);
            FrameAccessor.Add(frame, (byte)0x00);
            FrameAccessor.Add(frame, (byte)0x00);
            // The short and ushort fields bind to the Add overloads for those types, so
            // FrameAccessor decides their width in the frame.
            FrameAccessor.Add(frame, _antennaType);
            FrameAccessor.Add(frame, _rtxControlMode);
            FrameAccessor.Add(frame, _frameFlag);
            FrameAccessor.Add(frame, _itrfEpoch);
            FrameAccessor.Add(frame, _itrfTectonicPlate);
            FrameAccessor.Add(frame, _applyFlag);
        }

        /// <summary>
        /// All fields are value types, so the copy shares nothing with the original through them.
        /// </summary>
        private DCOLRTKCtrl(DCOLRTKCtrl other) : base(other)
        {
            _startType          = other._startType;
            _antennaType        = other._antennaType;
            _rtxControlMode     = other._rtxControlMode;
            _frameFlag          = other._frameFlag;
            _itrfEpoch          = other._itrfEpoch;
            _itrfTectonicPlate  = other._itrfTectonicPlate;
            _applyFlag          = other._applyFlag;
        }

        /// <summary>
        /// Returns a new object with the same payload, built by the private copy constructor.
        /// </summary>
        public override object Clone()
        {
            return new DCOLRTKCtrl(this);
        }
    }
}
