/*
 * Base for converters that are fed one byte at a time through Process, which returns the build
 * state. Subclasses call Publish to raise FrameDataReceived with each finished frame.
 */
using System.Collections.Generic;
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
  #region FrameInputConverterBase

  public abstract class FrameInputConverterBase : IFrameInputConverter
  {
    public abstract KeyValuePair<int, int> ConverterKey { get; }

		public abstract FrameBuildState Process(byte data);
		public abstract void Reset();
		public abstract void FullReset();

		public event ProtectedEventHandler<IFrameReceivedData> FrameDataReceived;

		#region Helper members

		protected void Publish(IFrameReceivedData data)
    {
      FrameDataReceived.Publish(data);
    }

    #endregion
  }

  #endregion
}
