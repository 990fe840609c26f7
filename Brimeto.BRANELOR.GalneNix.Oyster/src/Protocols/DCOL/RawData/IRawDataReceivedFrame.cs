using System;

using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData
{
	/// <summary>
	/// IRawDataReceivedFrame.
	/// </summary>
	public interface IRawDataReceivedFrame : IFrameReceivedData
	{
		/// <summary>
		/// Sets the I.
		/// </summary>
		/// <param name="id">Identifier.</param>
		void SetID(byte id);

		/// <summary>
		/// Gets the flags.
		/// </summary>
		/// <param name="flags">Flags.</param>
		void GetFlags(ref byte[] flags);
	}
}
