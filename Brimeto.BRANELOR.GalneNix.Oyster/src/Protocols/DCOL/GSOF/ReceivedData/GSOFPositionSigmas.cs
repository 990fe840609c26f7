/*
 * Decodes one GSOF position-sigma record from a frame. Nine single-precision values and a 16-bit
 * epoch count are read in a fixed order into a PositionSigmasData value. That value is stored in
 * Data before the object is marked valid with the frame's timestamp, and Clone copies the result
 * through a private constructor.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData
{
    /// <summary>
    /// This class represents the GSOF sub type 12
    /// It is standard deviation corresponding to the current epoch.
    /// </summary>
    public sealed class GSOFPositionSigmas : GSOFReceivedDataBase
    {
        /// <summary>
        /// Structure combining the data returned in this message.
        /// </summary>
        public struct PositionSigmasData
        {
            /// <summary>
            /// This and each double field below are filled from a single-precision read, so they
            /// hold only float precision.
            /// </summary>
            public double PositionRMS
            {
                get;
                set;
            }

            public double SigmaEast
            {
                get;
                set;
            }

            public double SigmaNorth
            {
                get;
                set;
            }

            public double CovarianceEastNorth
            {
                get;
                set;
            }

            public double SigmaUp
            {
                get;
                set;
            }

            public double SemiMajorAxis
            {
                get;
                set;
            }

            public double SemiMinorAxis
            {
                get;
                set;
            }

            public double Orientation
            {
                get;
                set;
            }

            public double UnitVariance
            {
                get;
                set;
            }

            /// <summary>
            /// Read as a 16-bit unsigned value, so its range is 0 to 65535.
            /// </summary>
            public ushort EpochCount
            {
                get;
                set;
            }
        }

        public PositionSigmasData Data
        {
            get;
            private set;
        }
        //---------------------------------------------------------------------------------------
        // Constructs an object of GSOFPositionSigmas from a frame.
        //---------------------------------------------------------------------------------------
        public GSOFPositionSigmas(IGSOFReceivedFrame frame)
            : base(frame, GSOFReceivedDataID.PositionSigmas)
        {
            // Reads 9 × 4 + 2 = 38 bytes, and because the nine singles share a type, any
            // reordering compiles but shifts every later field.
            try
            {
                PositionSigmasData sigmasData = new PositionSigmasData();
                // The widening is exact: 0.25f becomes 0.25, while 0.1f becomes about
                // 0.10000000149.
                sigmasData.PositionRMS = frame.GetSingleValue();
                sigmasData.SigmaEast = frame.GetSingleValue();
                sigmasData.SigmaNorth = frame.GetSingleValue();
                sigmasData.CovarianceEastNorth = frame.GetSingleValue();
                sigmasData.SigmaUp = frame.GetSingleValue();
                sigmasData.SemiMajorAxis = frame.GetSingleValue();
                sigmasData.SemiMinorAxis = frame.GetSingleValue();
                sigmasData.Orientation = frame.GetSingleValue();
                sigmasData.UnitVariance = frame.GetSingleValue();
                sigmasData.EpochCount = frame.GetUInt16Value();

                // Assigned only after the last read, so a failure partway leaves every field at
                // zero rather than half-filled, and the catch then skips MarkValid.
                Data = sigmasData;
                
                base.MarkValid(frame.Timestamp);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers get an object that was
                // never marked valid.
                Log.Instance<GSOFPositionSigmas>(this).Error(ex.Message, ex);
            }
        }

        public override object Clone()
        {
            return new GSOFPositionSigmas(this);
        }

        private GSOFPositionSigmas(GSOFPositionSigmas other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
            }

            // All ten fields are value types, so the struct copy is complete.
            Data = other.Data;

        }
    }
}
