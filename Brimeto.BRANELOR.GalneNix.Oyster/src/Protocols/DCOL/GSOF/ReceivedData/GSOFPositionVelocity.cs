/*
 * Decodes a GSOF velocity record: a flags byte, then three single-precision values widened to
 * double, read in a fixed order from the frame. The result is stored in Data and marked valid with
 * the frame's timestamp only if all four reads succeed. A failure is logged, and the object is
 * left unmarked with Data at its default. Clone duplicates it through a private copy constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData
{
    public sealed class GSOFPositionVelocity : GSOFReceivedDataBase
    {
        public struct VelocityData
        {
            public byte Flags { get; set; }
            public double HorizontalVelocity { get; set; }
            public double Heading { get; set; }
            public double VerticalVelocity { get; set; }
        }

        public GSOFPositionVelocity.VelocityData Data { get; private set; }

        public GSOFPositionVelocity(IGSOFReceivedFrame frame)
            : base(frame, GSOFReceivedDataID.PositionVelocity)
        {
            try
            {
                GSOFPositionVelocity.VelocityData data = default(GSOFPositionVelocity.VelocityData);
                data.Flags = FrameAccessor.GetValue(frame);
                // Widening a float to double is exact; it adds no precision beyond what the float
                // read provides.
                data.HorizontalVelocity = (double)FrameAccessor.GetSingleValue(frame);
                data.Heading = (double)FrameAccessor.GetSingleValue(frame);
                data.VerticalVelocity = (double)FrameAccessor.GetSingleValue(frame);
                Data = data;
                MarkValid(((IPublishable)frame).Timestamp);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so construction still completes and the caller
                // must check validity.
                Log.Instance<GSOFPositionVelocity>(this).Error((object)ex.Message, ex);
            }
        }

        public override object Clone()
        {
            return (object)new GSOFPositionVelocity(this);
        }

        /// <summary>
        /// Data is a struct, so the copy holds its own field values, independent of the source.
        /// </summary>
        private GSOFPositionVelocity(GSOFPositionVelocity other)
            : base((GSOFReceivedDataBase)other)
        {
            if (other == null)
                throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
            Data = other.Data;
        }
    }
}
