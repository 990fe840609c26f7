/*
 * Base for outgoing commands. Each subclass supplies its ID through the protected constructor and
 * writes its payload in BuildFrame. ConstructFrame creates a frame for that ID, initialises it,
 * calls BuildFrame and completes it.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    using System;

    using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
    using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData;

    public abstract class SiRFSendDataBase : BasicSendDataBase, ISiRFSendData
    {
        /// <summary>
        /// This takes the ID from index 4 of a raw frame. A store of four or fewer bytes yields ID
        /// 0.
        /// </summary>
        public static SiRFSendDataID ExtractID(Byte[] store)
        {
            Byte id = 0x00;

            if (4 < store.Length)
                id = store[4];

            return (SiRFSendDataID) id;
        }

        public SiRFSendDataID ID
        {
            get; private set;
        }

        public SiRFSendDataBase()
        {

        }

        protected abstract void BuildFrame(ISiRFSendFrame frame);

        /// <summary>
        /// These three steps run in this order for every command, so BuildFrame always writes into
        /// a frame that has been initialised but not yet completed.
        /// </summary>
        public override IFrameSendData ConstructFrame()
        {
            var frame = new SiRFSendFrame(ID);
            
            frame.Initialise();

            BuildFrame(frame);

            frame.Complete();

            return frame;
        }

        public T ConstructFrame<T>() where T : SiRFSendFrame, new()
        {
            // Activator is given the ID as a constructor argument, so T needs a public constructor
            // taking a SiRFSendDataID besides the parameterless one that new() requires. Without
            // it, Activator throws MissingMethodException.
            T frame = (T)Activator.CreateInstance(typeof(T), ID);

            frame.Initialise();

            BuildFrame(frame);

            frame.Complete();

            return frame;
        }

        protected SiRFSendDataBase(SiRFSendDataID id)
        {
            ID = id;
            Timestamp = new Timestamp();
        }

        protected SiRFSendDataBase(SiRFSendDataBase other) : base(other)
        {
            ID = other.ID;
        }
    }
}
