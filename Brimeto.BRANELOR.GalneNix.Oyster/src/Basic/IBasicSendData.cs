using System;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
    /// <summary>
    /// Send data
    /// </summary>
    public interface IBasicSendData : IBasicData, ICloneable
    {
        /// <summary>
		/// Construct a send data frame. 
		/// </summary>
		/// <returns>A constructed SendData frame</returns>
		/// <remarks>Returns IFrameSendData.IsValid == false if the construction failed.</remarks>
		IFrameSendData ConstructFrame();
    }
}
