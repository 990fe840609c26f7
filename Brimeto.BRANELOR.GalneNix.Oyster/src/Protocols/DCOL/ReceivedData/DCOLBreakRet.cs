	using System;
	using System.Text;
	using Brimeto.BRANELOR.GalneNix.CoralReef;
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
	{	
		/// <summary>
		/// [DCOL] The BreakRet command is used to verify the communication channel and also provides a firmware version string.
		/// </summary>
		public sealed class DCOLBreakRet : DCOLReceivedDataBase
		{
			#region Class Properties
			/// <summary>
			/// [DCOL] Gets or sets firmware data.
			/// Setter is for internal use only.
			/// </summary>
			public string Data { get; private set; }
			#endregion

			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <param name="frame"></param>
			public DCOLBreakRet(IDCOLReceivedFrame frame) 
				: base(frame, DCOLReceivedDataID.BreakRet)
			{
				try
				{
					byte[] message;

					// The whole payload is taken as the firmware string, with no length prefix or
					// terminator handling.
					FrameAccessor.GetValue(frame, out message, frame.PayloadLength, false);

					// ANSI because we are protocol oriented not encoding oriented.
					Data = Encoding.ASCII.GetString(message, 0, message.Length);

					// If the read or decode throws, Data stays null and the instance remains
					// invalid.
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
			private DCOLBreakRet(DCOLBreakRet other)
				: base(other)
			{
				if (other == null)
				{
					throw new ArgumentNullException("other");
				}

				// The string is shared by reference, since strings are immutable.
				Data = other.Data;
			}

			/// <summary>
			/// Creates a copy of this object.
			/// </summary>
			/// <returns>a copy of this object</returns>
			public override object Clone()
			{
				return new DCOLBreakRet(this);
			}
		}
	}
