/*
 * Base for factories that take frame-level received data through OnDataReceived and raise
 * DataReceived with basic data typed on that frame. Reset is left to subclasses.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
	public abstract class BasicReceivedDataFactoryBase<FrameType, DataType>: IBasicReceivedDataFactory<FrameType, DataType> where FrameType: IFrameReceivedData, new()
	                                                                                                                       where DataType: IBasicReceivedData<FrameType>
	{
		public abstract event ProtectedEventHandler<DataType> DataReceived;

		public abstract void OnDataReceived(FrameType data);

		public abstract void Reset();
	}
}
