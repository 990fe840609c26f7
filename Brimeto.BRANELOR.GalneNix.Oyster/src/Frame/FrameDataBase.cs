/*
 * Keeps a frame's bytes in one growing array with a single shared position, Index, used both while
 * filling the frame and while reading it back. Writers grow the array and store at Index. Complete
 * marks the frame finished, rewinds Index to 0 and stamps the time, so reading starts from the
 * first byte. Reads advance Index and raise IsEOF at the end, and Reset empties the frame for
 * reuse.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    using System;
    using Brimeto.BRANELOR.GalneNix.CoralReef;

    public abstract class FrameDataBase : PublishableBase, IFrameData
    {
        #region Members
        private ByteOrderType _byteOrder;
        private bool _isComplete;
        private byte[] _store;
        private int _index;
        #endregion Members

        #region Properties
        public string Protocol
        {
            get; protected set;
        }

        /// <summary>
        /// A frame counts as valid only after Complete has been called and the base checks pass.
        /// </summary>
        public override bool IsValid
        {
            get { return base.IsValid && IsComplete; }
        }

        public virtual bool IsComplete
        {
            get { return this._isComplete; }
        }

        public bool IsEOF
        {
            get; protected set;
        }

        public ByteOrderType ByteOrder
        {
            get { return this._byteOrder; }
        }

        public byte[] Store()
        {
            return _store;
        }

        public int Count
        {
            // Zero before any storage has been allocated.
            get { return _store == null ? 0 : _store.Length; }
        }

        public int Index
        {
            get { return _index; }

            set
            {
                // Index may equal the store length, one past the last byte, but not exceed it. An
                // over-long move sets Index to -1 before throwing.
                if (value > _store.Length)
                {
                    _index = -1;
                    throw new IndexOutOfRangeException("FrameDataBase: Attempt to move Index property past end of data");
                }

                _index = value;
            }
        }
        #endregion Properties

        #region Constructors
        public FrameDataBase()
        {
            Protocol = "Not Set";
            this._byteOrder = ByteOrderType.LittleEndian;
        }

        public FrameDataBase(ByteOrderType byteOrder)
        {
            Protocol = "Not Set";
            this._byteOrder = byteOrder;
            IsEOF = false;
        }

        // Copy Constructor
        public FrameDataBase(FrameDataBase frame)
        {
            Protocol = frame.Protocol;
            this._byteOrder = frame._byteOrder;
            this._isComplete = frame._isComplete;
            IsEOF = frame.IsEOF;
            // Clones the store so the copy and the source don't share bytes. The source must
            // already have storage for Clone to succeed.
            this._store = (byte[])frame.Store().Clone();
            this._index = frame.Index;
            this.Timestamp = frame.Timestamp;
        }
        #endregion Constructors

        #region Methods
        public virtual byte GetValue()
        {
            if (IsEOF)
            {
                throw new InvalidOperationException("End of Frame (EOF) has been reached");
            }

            // Example: with a store of 3 bytes, the third read moves Index to 3 and sets IsEOF, so
            // a fourth call throws instead of indexing past the end.
            byte value = _store[Index++];
            if (this.Index == this.Store().Length)
            {
                IsEOF = true;
            }
            return value;
        }

        public void AddStorage(int length)
        {
            if (_store == null)
            {
                _store = new byte[length];
            }
            else
            {
                // Array.Resize keeps the existing bytes and adds zeroed ones at the end.
                Array.Resize(ref _store, _store.Length + length);
            }
        }

        public virtual void Add(byte newval)
        {
            AddStorage(1);
            // Writes at Index, which lands on the new byte only when Index was at the old end.
            _store[Index++] = newval;
        }

        public virtual void Add(byte[] dataBuffer, int startIndex, int count)
        {
            AddStorage(count);
            for (int i = 0; i < count; ++i)
            {
                _store[Index++] = dataBuffer[startIndex + i];
            }
        }

        public virtual void Complete()
        {
            this._isComplete = true;
            // Rewinds to the start so the filled frame can be read from its first byte.
            this.Index = 0;
            Timestamp = new Timestamp();
        }

        /// <summary>
        /// Clears the store, timestamp and IsEOF but leaves ByteOrder and Protocol unchanged.
        /// </summary>
        public virtual void Reset()
        {
            _store = null;
            Timestamp = null;
            // The field is set directly because the Index setter reads _store.Length, and _store
            // is now null.
            this._index = 0;
            this._isComplete = false;
            IsEOF = false;
        }
        #endregion Methods
    }
}
