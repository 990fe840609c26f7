/*
 * Wraps a byte payload together with a sub-type byte. Each constructor inverts every byte of the
 * chosen range of the caller's array in place. BuildFrame then writes the sub-type followed by
 * that inverted range. Clone shares the same array reference, so the clone sends the
 * already-inverted bytes without inverting them again.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

    /// <summary>
    /// Summary description for DCOLGeneralMsg.
    /// </summary>
    public sealed class DCOLGeneralMsg : DCOLSendDataBase
    {
        public const int MaxPacketSize = 250;

        public enum SubTypes : byte
        {
            Common = 11
        };

        /// <summary>
        /// Inverts the whole array in place, so the caller's array is changed: a byte 0x12 becomes
        /// 0x12 ^ 0xFF = 0xED. Wrapping the same array a second time restores the original bytes.
        /// </summary>
        public DCOLGeneralMsg(byte subType, byte[] dataBytes)
            : base(DCOLSendDataID.GeneralMsg)
        {
            _subType = subType;
            _dataBytes = dataBytes;
            _index = 0;
            _count = dataBytes.Length;
            // Complement the buffer.
            for (int i = 0; i < _dataBytes.Length; i++)
            {
                _dataBytes[i] ^= 0xFF;
            }
        }

        /// <summary>
        /// Inverts only dataBytes[index] through dataBytes[index + count - 1]; for index 2 and
        /// count 3, bytes 2, 3 and 4 change and the rest stay as they were.
        /// </summary>
        public DCOLGeneralMsg(byte subType, byte[] dataBytes, int index, int count)
            : base(DCOLSendDataID.GeneralMsg)
        {
            _subType = subType;
            _dataBytes = dataBytes;
            _index = index;
            _count = count;
            // Complement the buffer.
            for (int i = 0; i < _count; i++)
            {
                _dataBytes[index + i] ^= 0xFF;
            }
        }

        #region ICloneableObject Members

        public override object Clone()
        {
            return new DCOLGeneralMsg(this);
        }

        #endregion

        #region IFrameSendData Members

        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            frame.Add(_subType);
            frame.Add(_dataBytes, _index, _count);
        }

        #endregion

        #region Private members

        private DCOLGeneralMsg(DCOLGeneralMsg other)
            : base(other)
        {
            this._subType = other._subType;
            this._dataBytes = other._dataBytes;
            this._index = other._index;
            this._count = other._count;
        }

        #endregion

        #region Private vars

        byte _subType;
        byte[] _dataBytes;
        int _index = -1;
        int _count = -1;

        #endregion
    }
}
