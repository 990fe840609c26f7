/*
 * Decodes a receiver status reply into two antenna flags. Each flag is true only when its byte
 * equals 1, so 0, 2 or any other value gives false. A read failure is logged and leaves the object
 * unmarked. Clone goes through the private copy constructor, which builds a fresh RecStatData when
 * the source has one.
 */
using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
{
    public sealed class DCOLRecStat1 : DCOLReceivedDataBase
    {
        #region Public Properties

        public RecStatData Data { get; private set; }

        #endregion

        #region Constructor(s)

        public DCOLRecStat1(IDCOLReceivedFrame frame) : base(frame, DCOLReceivedDataID.RecStat1)
        {
            try
            {
                var antSwitchableState = FrameAccessor.GetValue(frame);
                var usingExternalAntennaState = FrameAccessor.GetValue(frame);

                Data = new RecStatData();

                Data.AntennaSwitchable = FrameAccessor.GetValue(frame) == 1;
                Data.UsingExternalAntenna = FrameAccessor.GetValue(frame) == 1;

                MarkValid(frame.Timestamp);
            }
            catch (Exception e)
            {
                Log.Instance<DCOLRecStat1>(this).Error(e.Message, e);
            }
        }

        public override object Clone()
        {
            return new DCOLRecStat1(this);
        }

        /// <summary>
        /// Copy constructor used by Clone. Data is copied to the clone.
        /// </summary>
        private DCOLRecStat1(DCOLRecStat1 other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // If the source's constructor threw before Data was set, Data is null, and the clone
            // keeps it null.
            if (other.Data != null)
            {
                Data = new RecStatData
                {
                    AntennaSwitchable = other.Data.AntennaSwitchable,
                    UsingExternalAntenna = other.Data.UsingExternalAntenna
                };
            }
        }

        #endregion

        #region Supporting Types

        /// <summary>
        /// Both properties are bools, so copying them field by field gives the clone fully separate
        /// data.
        /// </summary>
        public class RecStatData
        {
            #region Public Properties

            public bool AntennaSwitchable { get; set; }

            public bool UsingExternalAntenna { get; set; }

            #endregion
        }

        #endregion
    }
}
