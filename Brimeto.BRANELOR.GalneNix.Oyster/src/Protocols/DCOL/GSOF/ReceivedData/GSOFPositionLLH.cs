/*
 * Decodes one GSOF position record from a frame into a PositionLLHData value made of three
 * doubles, read in latitude, longitude, height order. It then marks the object valid with the
 * frame's timestamp, and Clone copies the result through a private constructor.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData
{
    /// <summary>
    /// This class represents the GSOF sub type 2
    /// It is the latitude, longitude and height at the current epoch.
    /// </summary>
    public sealed class GSOFPositionLLH : GSOFReceivedDataBase
    {
        /// <summary>
        /// Structure combining the data returned in this message.
        /// </summary>
        public struct PositionLLHData
        {
            /// <summary>
            /// No unit conversion is done here, so the value is exactly the double read from the
            /// frame.
            /// </summary>
            public double Latitude
            {
                get;
                set;
            }

            public double Longitude
            {
                get;
                set;
            }

            public double AltitudeHAE
            {
                get;
                set;
            }
        }

        public PositionLLHData Data
        {
            get;
            private set;
        }
        //---------------------------------------------------------------------------------------
        // Constructs an object of GSOFPositionLLH from a frame.
        //---------------------------------------------------------------------------------------
        public GSOFPositionLLH(IGSOFReceivedFrame frame)
            : base (frame, GSOFReceivedDataID.PositionLLH)
        {
            // Reads three 8-byte doubles, 24 bytes in all, and since all three share a type,
            // reordering these reads would compile and swap coordinates.
            try
            {
                PositionLLHData llhData = new PositionLLHData();
                llhData.Latitude = frame.GetDoubleValue();
                llhData.Longitude = frame.GetDoubleValue();
                llhData.AltitudeHAE = frame.GetDoubleValue();
                // Set only after all three reads succeed; otherwise every coordinate stays 0 and
                // the catch logs without marking the object valid.
                Data = llhData;

                base.MarkValid(frame.Timestamp);
            }
            catch (Exception ex)
            {
                Log.Instance<GSOFPositionLLH>(this).Error(ex.Message, ex);
            }
        }

        public override object Clone()
        {
            return new GSOFPositionLLH(this);
        }

        private GSOFPositionLLH(GSOFPositionLLH other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
            }

            // Copies the struct by value, so the clone's coordinates are independent of the
            // source.
            Data = other.Data;

        }
    }
}
