/*
 * Decodes an OmniSTAR status reply whose first byte says which request it answers. The constructor
 * dispatches on that byte to one of four parsers. Each parser reads its fields in a fixed order
 * and returns a matching IOmniSTARData object, or logs and returns null if a read fails. The
 * object is marked valid only when a parser returned data, so an unknown request byte or a short
 * frame leaves Data null and the object unmarked.
 */
using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
{
    public sealed class DCOLOmniSTARStatus : DCOLReceivedDataBase
    {
        #region Public Properties

        public IOmniSTARData Data { get; private set; }

        #endregion

        #region Constructor(s)

        public DCOLOmniSTARStatus(IDCOLReceivedFrame frame) : base(frame, DCOLReceivedDataID.OmniSTARStatus)
        {
            try
            {
                // Any byte outside the four RequestIDType values matches no case below.
                var requestID = (RequestIDType) FrameAccessor.GetValue(frame);

                switch (requestID)
                {
                    case RequestIDType.GetConfig:
                        Data = ProcessGetConfig(frame);
                        break;

                    case RequestIDType.GetStatus:
                        Data = ProcessGetStatus(frame);
                        break;

                    case RequestIDType.GetCurrentSVID:
                        Data = ProcessGetCurrentSVID(frame);
                        break;

                    case RequestIDType.GetSVIDList:
                        Data = ProcessGetSVIDList(frame);
                        break;
                }

                // Data is null both for an unknown request byte and when a parser caught an
                // exception, so this one check covers both cases.
                if (Data != null)
                {
                    MarkValid(frame.Timestamp);
                }
            }
            catch (Exception e)
            {
                Log.Instance<DCOLOmniSTARStatus>(this).Error(e.Message, e);
            }
        }

        public override object Clone()
        {
            return new DCOLOmniSTARStatus(this);
        }

        private IOmniSTARData ProcessGetConfig(IDCOLReceivedFrame frame)
        {
            try
            {
                // Object initializers run in textual order, so the property order here is the read
                // order: a mode byte, a satellite byte, a 32-bit frequency and a 16-bit bit rate,
                // 8 bytes after the request byte.
                var data = new ConfigData
                {
                    Type = RequestIDType.GetConfig,
                    ConfigMode = FrameAccessor.GetValue(frame),
                    SelectedSV = FrameAccessor.GetValue(frame),
                    FrequencyHZ = FrameAccessor.GetUInt32Value(frame),
                    BitRate = FrameAccessor.GetUInt16Value(frame)
                };

                return data;
            }
            catch (Exception e)
            {
                // The parser logs and returns null itself, so a parse failure leaves Data null
                // instead of reaching the constructor's catch.
                Log.Instance<DCOLOmniSTARStatus>(this).Error(e.Message, e);
            }

            return null;
        }

        private IOmniSTARData ProcessGetStatus(IDCOLReceivedFrame frame)
        {
            try
            {
                // Read order follows the initializer: status, satellite, error bit rate and SNR
                // bytes, then a 32-bit frequency, a 16-bit bit rate, a 16-bit azimuth and an
                // elevation byte, 13 bytes in all.
                var data = new StatusData
                {
                    Type = RequestIDType.GetStatus,
                    Status = FrameAccessor.GetValue(frame),
                    SelectedSV = FrameAccessor.GetValue(frame),
                    ErrorBitRate = FrameAccessor.GetValue(frame),
                    SNR = FrameAccessor.GetValue(frame),
                    FrequencyHZ = FrameAccessor.GetUInt32Value(frame),
                    BitRate = FrameAccessor.GetUInt16Value(frame),
                    Azimuth = FrameAccessor.GetUInt16Value(frame),
                    Elevation = FrameAccessor.GetValue(frame)
                };

                return data;
            }
            catch (Exception e)
            {
                Log.Instance<DCOLOmniSTARStatus>(this).Error(e.Message, e);
            }

            return null;
        }

        private IOmniSTARData ProcessGetCurrentSVID(IDCOLReceivedFrame frame)
        {
            try
            {
                // The satellite ID is read as one string value; the false argument is passed to
                // FrameAccessor as it is.
                var data = new CurrentSVIDData
                {
                    Type = RequestIDType.GetCurrentSVID,
                    SatelliteID = FrameAccessor.GetStringValue(frame, false)
                };

                return data;
            }
            catch (Exception e)
            {
                Log.Instance<DCOLOmniSTARStatus>(this).Error(e.Message, e);
            }

            return null;
        }

        private IOmniSTARData ProcessGetSVIDList(IDCOLReceivedFrame frame)
        {
            try
            {
                // The list comes back as a single string, not split into separate IDs.
                var data = new SVIDListData
                {
                    Type = RequestIDType.GetSVIDList,
                    SVList = FrameAccessor.GetStringValue(frame, false)
                };

                return data;
            }
            catch (Exception e)
            {
                Log.Instance<DCOLOmniSTARStatus>(this).Error(e.Message, e);
            }

            return null;
        }

        /// <summary>
        /// Copy constructor used by Clone. The base state is copied, and Data is carried over by
        /// reference.
        /// </summary>
        private DCOLOmniSTARStatus(DCOLOmniSTARStatus other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            Data = other.Data;
        }

        #endregion

        #region Supporting Types

        /// <summary>
        /// The enum is byte-typed, so the cast from the first payload byte maps straight onto these
        /// values.
        /// </summary>
        public enum RequestIDType : byte
        {
            GetConfig = 0x01,
            GetStatus = 0x05,
            GetCurrentSVID = 0x31,
            GetSVIDList = 0x32
        }

        /// <summary>
        /// Shared view of the four reply types. Type tells a caller which concrete class to cast
        /// Data to.
        /// </summary>
        public interface IOmniSTARData
        {
            #region Public Properties

            RequestIDType Type { get; }

            #endregion
        }

        public class ConfigData : IOmniSTARData
        {
            /// <summary>
            /// Names the values ConfigMode can hold. ConfigMode itself stays a raw byte, so a
            /// caller casts it to read it, and an unlisted byte still casts without error.
            /// </summary>
            public enum ConfigModeType
            {
                Off = 0x00,
                TestFFT = 0x01,
                AutoTrack = 0x02,
                HPOnly = 0x03,
                XPOnly = 0x04,
                VBSOnly = 0x05,
                G2Only = 0x08,
                HPG2Only = 0x09,
                HPXPOnly = 0x0A,
                RTX = 0x0B
            }

            #region Public Properties

            public RequestIDType Type { get; set; }

            public byte ConfigMode { get; set; }

            public byte SelectedSV { get; set; }

            public uint FrequencyHZ { get; set; }

            public ushort BitRate { get; set; }

            #endregion
        }

        public class StatusData : IOmniSTARData
        {
            /// <summary>
            /// Names the values the Status byte can hold. Status is stored raw, so values outside
            /// this list are kept as they came.
            /// </summary>
            public enum StatusType
            {
                Off = 0x00,
                FFTTestModeInit = 0x01,
                FFTTestModeRunning = 0x02,
                SearchInit = 0x03,
                SearchRunning = 0x04,
                FoundTrackInit = 0x05,
                FoundVerify = 0x06,
                FullTracking = 0x07
            }

            #region Public Properties

            public RequestIDType Type { get; set; }

            public byte Status { get; set; }

            public byte SelectedSV { get; set; }

            public byte ErrorBitRate { get; set; }

            public byte SNR { get; set; }

            public uint FrequencyHZ { get; set; }

            public ushort BitRate { get; set; }

            public ushort Azimuth { get; set; }

            public byte Elevation { get; set; }

            #endregion
        }

        public class CurrentSVIDData : IOmniSTARData
        {
            #region Public Properties

            public RequestIDType Type { get; set; }

            public string SatelliteID { get; set; }

            #endregion
        }

        public class SVIDListData : IOmniSTARData
        {
            #region Public Properties

            public RequestIDType Type { get; set; }

            public string SVList { get; set; }

            #endregion
        }

        #endregion
    }
}
