	using System;
	using Brimeto.BRANELOR.GalneNix.CoralReef;
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData.ReceivedData
	{
		#region RecordId 0x5c Description

		//
		// 1 byte   SubBlock Type                   (0x5C)
		// 1 byte   SubBlock Length
		// 2 bytes  Value Of Satellite IODs for SV0 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV1 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV2 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV3 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV4 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV5 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV6 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV7 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV8 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV9 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV10 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV11 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV12 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV13 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV14 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV15 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV16 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV17 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV18 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV19 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV20 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV21 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV22 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV23 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV24 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV25 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV26 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV27 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV28 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV29 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV30 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV31 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV32 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV33 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV34 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV35 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV36 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV37 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV38 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV39 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV40 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV41 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV42 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV43 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV44 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV45 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV46 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV47 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV48 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV49 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV50 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV51 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV52 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV53 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV54 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV55 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV56 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV57 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV58 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV59 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV60 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV61 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV62 (GPS)
		// 2 bytes  Value Of Satellite IODs for SV63 (GPS)
		//
		#endregion
		/// <summary>
		/// [GSOF] Satellite IODs used for the real-time RTK correction message generation.
		/// </summary>
		public sealed class RawDataRealtimeGNSSSurveyData : RawDataReceivedDataBase
		{
			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <param name="frame"></param>
			public RawDataRealtimeGNSSSurveyData(IRawDataReceivedFrame frame) 
				: base(frame, RawDataReceivedDataID.RealtimeGNSSSurveyData)
			{
				// Sub Block Length (1 Byte)
				byte Length = 0;
				try
				{
					// Only the sub-block length byte is consumed. The per-SV IOD values listed
					// above are left unread in the frame.
					FrameAccessor.GetValue(frame, out Length);
				}
				catch (Exception exception)
				{
					// A failed length read is logged and not treated as fatal. Validity still
					// comes from the frame itself.
					Log.Instance(this).Error(exception.Message, exception);
				}

				// Validity mirrors the frame's own flag instead of being set through MarkValid, so
				// no decode result gates it.
				IsValid = frame.IsValid;
			}

			/// <summary>
			/// internal copy constructor
			/// </summary>
			/// <param name="other">a channel to copy</param>
			private RawDataRealtimeGNSSSurveyData(RawDataRealtimeGNSSSurveyData other)
				: base(other)
			{
				// No payload is stored on this type, so the base copy is the whole clone.
				if (other == null)
				{
					throw new ArgumentNullException("[RawData] The parameter 'other' is null");
				}
			}

			/// <summary>
			/// Creates a copy of this object.
			/// </summary>
			/// <returns>a copy of this object</returns>
			public override object Clone()
			{
				return new RawDataRealtimeGNSSSurveyData(this);
			}
		}
	}
