/*
 * Encodes an SBAS control request whose payload depends on the request code. The code byte always
 * goes first, and two parameter bytes follow only for the two set requests. Get requests therefore
 * carry just the code byte, even though the constructor stores both parameters. Clone duplicates
 * the request through a private copy constructor.
 */
using System;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
    public sealed class DCOLSBASControl : DCOLSendDataBase
    {
        public enum RequestType
        {
            SetSBASMode = 0x0000,
            GetSBASMode = 0x0002,
            SetSVMask   = 0x0004,
            GetSVMask   = 0x0006,
        }

        public enum SBASModeType
        {
            Off          = 0x00,
            Reserved     = 0x01,
            TrackOnly    = 0x02,
            Auto         = 0x03,
            On           = 0x04,
            TrackL1AndL5 = 0x05
        }

        /// <summary>
        /// Bits combine: for example, UseInPositionSolution | IncludeSBASObservables gives 0x0C for
        /// a flags byte.
        /// </summary>
        [Flags]
        public enum SBASFlagsType : byte
        {
            None                    = 0x00,
            Reserved                = 0x01,
            NoLongTermPositioning   = 0x02,
            UseInPositionSolution   = 0x04,
            IncludeSBASObservables  = 0x08,
            RawOutputForRT17        = 0x10,
            RawOutputForStorage     = 0x20,
            AllowMaximumSVs         = 0x40,
        }

        private byte    _requestType;
        private byte    _param1;
        private byte    _param2;

        public DCOLSBASControl(byte requestType, byte param1, byte param2)
            : base(DCOLSendDataID.SBASControl)
        {
            _requestType = requestType;
            _param1 = param1;
            _param2 = param2;
        }

        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            // The request code is written before the switch, so every request type sends at least
            // this one byte.
            FrameAccessor.Add(frame, _requestType);

            // The byte is cast to RequestType without a check. Any value other than 0x00 or 0x04
            // matches no case, and that includes GetSBASMode, GetSVMask and undefined codes. Such
            // a frame holds only the request byte.
            switch ((RequestType) _requestType)
            {
                case RequestType.SetSBASMode:
                    FrameAccessor.Add(frame, _param1);
                    FrameAccessor.Add(frame, _param2);
                    break;
                case RequestType.SetSVMask:
                     FrameAccessor.Add(frame, _param1);
                     FrameAccessor.Add(frame, _param2);
                    break;
            }
        }
        /// <summary>
        /// Copies all three bytes, including parameters that get requests never send.
        /// </summary>
        private DCOLSBASControl(DCOLSBASControl other)
            : base(other)
        {
            _requestType = other._requestType;
            _param1 = other._param1;
            _param2 = other._param2;
        }

        public override object Clone()
        {
            return new DCOLSBASControl(this);
        }
    }
}
