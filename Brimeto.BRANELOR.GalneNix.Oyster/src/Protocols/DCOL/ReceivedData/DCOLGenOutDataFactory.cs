/*
 * Reassembles GSOF records that arrive split across a numbered sequence of DCOL pages. Process
 * checks each page's ID, index and count against the last accepted page, copies the page's payload
 * into InputData and rewinds the read position. Create then feeds those bytes one at a time into a
 * GSOF frame builder and returns the first record that completes. Process does not reset
 * PendingFrame, so a record whose bytes run past the end of one page keeps building from the next
 * accepted page. Create returns at most one record per call, and null once the page's bytes are
 * used up, so one page may need several Create calls.
 */
using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
{
    public sealed class DCOLGenOutDataFactory
    {
        #region Public Properties

        public int PageID { get; set; }

        public int PageIndex { get; set; }

        public int PageCount { get; set; }

        #endregion

        #region Private Properties

        /// <summary>
        /// Holds the payload of the last accepted page without its three header bytes, and is
        /// replaced on every accepted page.
        /// </summary>
        private byte[] InputData { get; set; }

        /// <summary>
        /// Points to the next byte of InputData that Create hands to PendingFrame. It is -1 until a
        /// page is accepted, and Process resets it to 0.
        /// </summary>
        private int _currIndex = -1;

        /// <summary>
        /// Holds a partial GSOF frame that lives across Create calls and across pages. It is set to
        /// null after each completed frame and recreated on the next byte.
        /// </summary>
        private IGSOFReceivedFrame PendingFrame { get; set; }

        private GSOFBasicReceivedDataFactory BasicFactory { get; set; }

        private bool IsValid { get; set; }

        #endregion

        #region Constructor(s)

        public DCOLGenOutDataFactory()
        {
            // -1 means no page sequence is in progress, so Validate judges the next page by the
            // new-ID rules.
            PageID = -1;
            PageIndex = -1;
            PageCount = -1;

            PendingFrame = new GSOFReceivedFrame();
            BasicFactory = new GSOFBasicReceivedDataFactory();

            IsValid = false;
        }

        #endregion

        #region Public Methods

        public bool Process(IDCOLReceivedFrame frame)
        {
            // The page header starts at byte 4 of the frame. The three reads below advance the
            // frame's cursor, so the payload loop starts right after them.
            frame.Index = 4;

            var pageID = frame.GetValue();
            var pageIndex = frame.GetValue();
            var pageCount = frame.GetValue();

            // The stored PageID, PageIndex and PageCount are updated when a page is accepted;
            // Create resets them once the last page is reached. A rejected page returns false and
            // leaves InputData and _currIndex as they were.
            if (!Validate(pageID, pageIndex, pageCount, PageID, PageIndex, PageCount))
            {
                return false;
            }

            PageID = pageID;
            PageIndex = pageIndex;
            PageCount = pageCount;

            // The payload length includes the three header bytes just read; for example, a payload
            // length of 120 leaves 117 data bytes.
            var length = frame.PayloadLength - 3;

            InputData = new byte[length];

            for (var i = 0; i < length; i++)
            {
                InputData[i] = frame.GetValue();
            }

            _currIndex = 0;

            return true;
        }

        public IGSOFReceivedData Create()
        {
            IGSOFReceivedData data = null;

            // The loop runs while this is true. It turns false when the page runs out or a record
            // is produced.
            var done = true;

            try
            {
                while (done)
                {
                    // Running out of bytes ends the call with null, and PendingFrame keeps any
                    // partial frame for the next page.
                    if (_currIndex >= InputData.Length)
                    {
                        done = false;
                        continue;
                    }

                    if (PendingFrame == null)
                    {
                        PendingFrame = new GSOFReceivedFrame();
                    }

                    // Build takes one byte and reports the frame state. Every byte is used up
                    // whatever the state, because _currIndex advances before the state is checked.
                    var state = PendingFrame.Build(InputData[_currIndex]);

                    _currIndex++;

                    // Only ValidData with a complete frame produces a record. The other states are
                    // ignored, and the loop goes on with the next byte.
                    switch (state)
                    {
                        case FrameReceivedState.None:
                            break;

                        case FrameReceivedState.ValidData:

                            if (PendingFrame.IsComplete)
                            {
                                if (BasicFactory != null)
                                {
                                    data = BasicFactory.OnDataReceived(PendingFrame);

                                    // The page state is kept while later pages of this set are
                                    // due, and cleared once the last page is reached.
                                    if (PageIndex >= PageCount)
                                    {
                                        PageID = -1;
                                        PageIndex = -1;
                                        PageCount = -1;
                                    }

                                    // Stopping here leaves _currIndex just past the finished
                                    // frame, so the next Create call continues from there.
                                    done = false;
                                }

                                PendingFrame = null;
                            }

                            break;

                        case FrameReceivedState.InvalidData:
                            break;

                        case FrameReceivedState.InvalidID:
                            break;

                        case FrameReceivedState.InvalidLength:
                            break;

                        case FrameReceivedState.InvalidChecksum:
                            break;

                        case FrameReceivedState.ChecksumMismatch:
                            break;

                        case FrameReceivedState.MissingTerminator:
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Instance<DCOLGenOutDataFactory>(this).Error(e.Message, e);
            }

            return data;
        }

        /// <summary>
        /// Checks a page header against the last accepted one and logs why a page is refused. It
        /// only reads its arguments and sets IsValid; Process stores the header afterwards.
        /// </summary>
        public bool Validate(int pageID, int pageIndex, int pageCount, int prevPageID, int prevPageIndex,
            int prevPageCount)
        {
            IsValid = false;

            // A changed ID starts a new sequence, which must begin at index 0 or be a lone page
            // with index 1 and count 1. For example, after ID 6, ID 7 with index 0 and count 2 is
            // accepted, while ID 7 with index 1 and count 2 is refused as missing pages.
            if (pageID != prevPageID)
            {
                // First valid page
                if (pageIndex != 0 && !(pageIndex == 1 && pageCount == 1))
                {
                    Log.Instance<DCOLGenOutDataFactory>(this)
                        .ErrorFormat(
                            "[GSOF] [Frame] Missing page(s) detected (Curr: ID: {0}, Index: {1}, Count: {2}) (Prev: ID: {3}, Index: {4}, Count: {5})",
                            pageID, pageIndex, pageCount, prevPageID, prevPageIndex, prevPageCount);

                    return false;
                }

                // The count acts as the highest allowed index, so pages 0, 1 and 2 with count 2
                // all pass this check.
                if (pageIndex > pageCount)
                {
                    Log.Instance<DCOLGenOutDataFactory>(this)
                        .ErrorFormat(
                           "[GSOF] [Frame] Page index exceeds page count (Curr: ID: {0}, Index: {1}, Count: {2}) (Prev: ID: {3}, Index: {4}, Count: {5})",
                            pageID, pageIndex, pageCount, prevPageID, prevPageIndex, prevPageCount);

                    return false;
                }
            }
            else
            {
                // Not the first valid page

                if (pageIndex != (prevPageIndex + 1))
                {
                    // Within a sequence, each page must follow the last by exactly one. After
                    // index 1 only index 2 is accepted, so a repeated index 1 is refused too.
                    Log.Instance<DCOLGenOutDataFactory>(this)
                        .ErrorFormat(
                            "[GSOF] [Frame] Page index is out of sequence (Curr: ID: {0}, Index: {1}, Count: {2}) (Prev: ID: {3}, Index: {4}, Count: {5})",
                            pageID, pageIndex, pageCount, prevPageID, prevPageIndex, prevPageCount);

                    return false;
                }

                // Once index 2 of count 2 is accepted, Create clears the stored header after the
                // next completed record, so a further page with the same ID is judged as a new
                // sequence.
                if (pageIndex > pageCount)
                {
                    Log.Instance<DCOLGenOutDataFactory>(this)
                        .ErrorFormat(
                            "[GSOF] [Frame] Page index exceeds page count (Curr: ID: {0}, Index: {1}, Count: {2}) (Prev: ID: {3}, Index: {4}, Count: {5})",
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
