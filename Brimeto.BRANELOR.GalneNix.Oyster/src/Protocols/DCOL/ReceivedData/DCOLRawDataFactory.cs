using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
{
    /// <summary>
    /// Joins multi-page raw data into one packet. Page index and count share a single flags byte,
    /// and the third header byte is stored as PageID.
    /// </summary>
    public sealed class DCOLRawDataFactory
    {
        #region Public Properties

        public int PageID { get; set; }

        public int PageIndex { get; set; }

        public int PageCount { get; set; }

        #endregion

        #region Private Properties

        private IRawDataReceivedFrame PendingFrame { get; set; }

        private RawDataBasicReceivedDataFactory BasicFactory { get; set; }

        private bool IsValid { get; set; }

        /// <summary>
        /// All three fields at -1 means no page has been accepted yet. That is the initial state
        /// and the state after each reset.
        /// </summary>
        private bool SeenFirstValidFrame
        {
            get
            {
                if (PageID == -1 && PageIndex == -1 && PageCount == -1)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region Constructor(s)

        public DCOLRawDataFactory()
        {
            PageID = -1;
            PageIndex = -1;
            PageCount = -1;

            PendingFrame = new RawDataReceivedFrame();
            BasicFactory = new RawDataBasicReceivedDataFactory();

            IsValid = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Does nothing; all the work happens in Create.
        /// </summary>
        public bool Process()
        {
            return true;
        }

        public IRawDataReceivedData Create(IDCOLReceivedFrame frame)
        {
            IRawDataReceivedData data = null;

            try
            {
                // Payload reading starts at byte 4. The header is record ID, flags, then the
                // length byte.
                frame.Index = 4;

                var id = frame.GetValue();

                var flags = frame.GetValue();

                var totalLength = frame.GetValue();

                // The high nibble is the page index and the low nibble is the count. For example,
                // 0x23 gives page 2 of 3.
                var pageIndex = (flags & 0xF0) >> 4;

                var pageCount = (flags & 0x0F);

                // Make sure it's the first page we've seen so far, or that the page index is 
                // sequential, and that it matches the count

                if (!Validate(totalLength, pageIndex, pageCount, PageID, PageIndex, PageCount))
                {
                    // Failing validation drops any partly assembled sequence state. PendingFrame
                    // keeps whatever bytes it already has.
                    PageID = -1;
                    PageIndex = -1;
                    PageCount = -1;

                    return null;
                }

                // A first page always starts a new packet, so drop any bytes left from an
                // unfinished earlier sequence.
                if (pageIndex == 1)
                {
                    PendingFrame = new RawDataReceivedFrame();
                }

                // The first page of a multi-page sequence carries one more header byte than the
                // other pages. With a payload of 40, that page gives 37 data bytes and the rest
                // give 38.
                var isFirstFrameAndNotLast = (pageIndex == 1 && pageCount > 1);

                var dataLength = isFirstFrameAndNotLast
                    ? frame.PayloadLength - 3
                    : frame.PayloadLength - 2;

                for (var i = 0; i < dataLength; i++)
                {
                    PendingFrame.Add(frame.GetValue());
                }

                // If we get the last frame in sequence, build the final packet and send
                // it back for processing

                if ((totalLength == PageID && pageIndex == pageCount) || (pageIndex == 1 && pageIndex == pageCount))
                {
                    if (BasicFactory != null)
                    {
                        PendingFrame.SetID(id);

                        data = BasicFactory.OnDataReceived(PendingFrame);

                        // A fresh frame for the next packet, so the bytes already handed to
                        // BasicFactory are not reused.
                        PendingFrame = new RawDataReceivedFrame();

                        // Wipe the stored info to be ready for the next message

                        PageID = -1;
                        PageIndex = -1;
                        PageCount = -1;
                    }
                }
                else
                {
                    // Store the current frame so we can validate on the next 

                    PageID = totalLength;
                    PageIndex = pageIndex;
                    PageCount = pageCount;
                }
            }
            catch (Exception e)
            {
                Log.Instance<DCOLRawDataFactory>(this).Error(e.Message, e);
            }

            return data;
        }

        /// <summary>
        /// Checks page order in the same way as general output, except that a new sequence must
        /// start at index 1. Rejections are not logged until a valid page has been seen.
        /// </summary>
        public bool Validate(int pageID, int pageIndex, int pageCount, int prevPageID, int prevPageIndex,
            int prevPageCount)
        {
            IsValid = false;

            if (pageID != prevPageID)
            {
                // First valid page

                if (pageIndex != 1)
                {
                    if (!SeenFirstValidFrame)
                    {
                        // Haven't gotten a valid frame yet, so we just have to keep waiting for one...

                        return false;
                    }

                    Log.Instance<DCOLRawDataFactory>(this)
                        .ErrorFormat(
                            "[RawData] [Frame] Missing page(s) detected (Curr: ID: {0}, Index: {1}, Count: {2}) (Prev: ID: {3}, Index: {4}, Count: {5})",
                            pageID, pageIndex, pageCount, prevPageID, prevPageIndex, prevPageCount);

                    return false;
                }

                if (pageIndex > pageCount)
                {
                    if (!SeenFirstValidFrame)
                    {
                        // Haven't gotten a valid frame yet, so we just have to keep waiting for one...

                        return false;
                    }

                    Log.Instance<DCOLRawDataFactory>(this)
                        .ErrorFormat(
                            "[RawData] [Frame] Page index exceeds page count (Curr: ID: {0}, Index: {1}, Count: {2}) (Prev: ID: {3}, Index: {4}, Count: {5})",
                            pageID, pageIndex, pageCount, prevPageID, prevPageIndex, prevPageCount);

                    return false;
                }
            }
            else
            {
                // Not the first valid page

                if (pageIndex != (prevPageIndex + 1))
                {
                    if (!SeenFirstValidFrame)
                    {
                        // Haven't gotten a valid frame yet, so we just have to keep waiting for one...

                        return false;
                    }

                    Log.Instance<DCOLRawDataFactory>(this)
                        .ErrorFormat(
                            "[RawData] [Frame] Page index is out of sequence (Curr: ID: {0}, Index: {1}, Count: {2}) (Prev: ID: {3}, Index: {4}, Count: {5})",
                            pageID, pageIndex, pageCount, prevPageID, prevPageIndex, prevPageCount);

                    return false;
                }

                if (pageIndex > pageCount)
                {
                    if (!SeenFirstValidFrame)
                    {
                        // Haven't gotten a valid frame yet, so we just have to keep waiting for one...

                        return false;
                    }

                    Log.Instance<DCOLRawDataFactory>(this)
                        .ErrorFormat(
                            "[RawData] [Frame] Page index exceeds page count (Curr: ID: {0}, Index: {1}, Count: {2}) (Prev: ID: {3}, Index: {4}, Count: {5})",
                            pageID, pageIndex, pageCount, prevPageID, prevPageIndex, prevPageCount);

                    return false;
                }
            }

            IsValid = true;

            return true;
        }

        #endregion
    }
}
