using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF
{
    using CoralReef;
    using Oyster.Frame;
    using ReceivedData;

    /// <summary>
	/// The class <see cref="GSOFBasicReceivedDataFactory"/> creates GSOF
	/// received data instances from received frames.
	/// </summary>
	public class GSOFBasicReceivedDataFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GSOFBasicReceivedDataFactory"/> class.
        /// </summary>
        public GSOFBasicReceivedDataFactory()
        {
            //cannot have a static factory as broadcast and request data can co-exist.
        }


        /// <summary>
        /// Accepts a complete received frame and converts it to a data object.
        /// </summary>
        /// <param name="frame">The frame.</param>
        /// <returns>The received data<see cref="IGSOFReceivedData"/></returns>
        public IGSOFReceivedData OnDataReceived(IGSOFReceivedFrame frame)
        {
            IGSOFReceivedData retVal = null;

            // Catch any exceptions thrown by parsing, and just throw the invalid data away, thus leaving retVal==null and IsValid==false.
            // (This keeps the thread alive in the event of a poorly formed frame.)
            try
            {
                // An ID with no case here leaves retVal null with no log entry, so unknown record
                // types are dropped silently.
                switch ((GSOFReceivedDataID)frame.ID)
                {
                    case GSOFReceivedDataID.None:
                        // An ID of None is raised as an exception so the catch below logs it and
                        // discards the frame.
                        throw new InvalidOperationException("[GSOF] Invalid ID");

                    case GSOFReceivedDataID.PositionTime:
                        retVal = new GSOFPositionTime(frame);
                        break;

                    case GSOFReceivedDataID.PositionLLH:
                        retVal = new GSOFPositionLLH(frame);
                        break;

                    case GSOFReceivedDataID.PositionVelocity:
                        retVal = new GSOFPositionVelocity(frame);
                        break;

                    case GSOFReceivedDataID.PositionDOPInfo:
                        retVal = new GSOFPositionDOPInfo(frame);
                        break;

                    case GSOFReceivedDataID.PositionClockInfo:
                        retVal = new GSOFPositionClockInfo(frame);
                        break;

                    case GSOFReceivedDataID.PositionSigmas:
                        retVal = new GSOFPositionSigmas(frame);
                        break;

                    case GSOFReceivedDataID.CurrentTime:
                        retVal = new GSOFCurrentTime(frame);
                        break;

                    case GSOFReceivedDataID.AllSVDetailedInfo:
                        retVal = new GSOFAllSVDetailedInfo(frame);
                        break;

                    case GSOFReceivedDataID.PositionTypeInfo:
                        retVal = new GSOFPositionTypeInfo(frame);
                        break;

                    case GSOFReceivedDataID.AllSVDetailedInfoMP:
                        retVal = new GSOFAllSVDetailedInfoMP(frame);
                        break;
                }
            }
            catch (Exception e)
            {
                // Parse exceptions are logged and swallowed so that a malformed frame does not end
                // the receiving thread; the result is then null.
                Log.Instance(this).Error(e.Message, e);
            }

            // A record that parsed without error but reports itself invalid is also discarded, so
            // callers only ever get valid data or null.
            if (retVal != null && !retVal.IsValid)
            {
                Log.Instance(this).ErrorFormat("Throwing away invalid GSOF received data, ID: {0}", (GSOFReceivedDataID)frame.ID);
                retVal = null;
            }

            return retVal;
        }
    }
}
