	using System;
	using Brimeto.BRANELOR.GalneNix.CoralReef;
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
	{

		/// <summary>
		/// [DCOL] Acknowledge frame (from radio or GPS board to bluetooth).
		/// </summary>
		public sealed class DCOLAckNak : DCOLReceivedDataBase
		{
			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <param name="frame"></param>
			public DCOLAckNak(IDCOLReceivedFrame frame) 
				: base((DCOLReceivedDataID)frame.ID)
			{
				try
				{
					// An ack/nak carries no payload to decode. Receiving the frame is enough to
					// mark it valid with the frame time.
					MarkValid(frame.Timestamp);
				}
				catch (Exception exception)
				{
					Log.Instance(this).Error(exception.Message, exception);
				}
			}

			/// <summary>
			/// internal copy constructor
			/// </summary>
			/// <param name="other">a channel to copy</param>
			private DCOLAckNak(DCOLAckNak other)
				: base(other)
			{
				// Only the base state is copied, since this type holds no fields of its own.
				if (other == null)
				{
					throw new ArgumentNullException("other");
				}
			}

			/// <summary>
			/// Creates a copy of this object.
			/// </summary>
			/// <returns>a copy of this object</returns>
			public override object Clone()
			{
				return new DCOLAckNak(this);
			}
		}
	}
