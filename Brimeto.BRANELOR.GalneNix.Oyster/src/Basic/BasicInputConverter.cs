using System.Collections.Generic;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
	/// <summary>
	/// Feeds incoming bytes one at a time into a pending frame, hands each completed frame to the
	/// factory, and raises BasicDataReceived only for valid data built from it.
	/// </summary>
	public class BasicInputConverter<FrameType, DataType> : FrameInputConverterBase, IBasicInputConverter
		where FrameType : IFrameReceivedData, new()
		where DataType : IBasicReceivedData<FrameType>
	{
		/// <summary>
		/// Occurs when valid basic data is received.
		/// When BasicDataReceived is null, data is simply dropped.
		/// </summary>
		public event ProtectedEventHandler<IBasicReceivedData> BasicDataReceived;

		/// <summary>
		/// Gets the converter key.
		/// </summary>
		public override KeyValuePair<int, int> ConverterKey
		{
			get
			{
				// The key pairs the hash codes of the two type arguments, so converters with the
				// same frame and data types share a key.
				return new KeyValuePair<int, int>(typeof(FrameType).GetHashCode(), typeof(DataType).GetHashCode());
			}
		}

		/// <summary>
		/// Gets or sets the factory.
		/// </summary>
		/// <value>
		/// The factory.
		/// </value>
		protected IBasicReceivedDataFactory<FrameType, DataType> BasicFactory { get; private set; }
		protected FrameType PendingFrame { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="BasicInputConverter{FrameType, DataType}"/> class.
		/// </summary>
		/// <param name="basicFactory">The basic factory.</param>
		public BasicInputConverter(IBasicReceivedDataFactory<FrameType, DataType> basicFactory)
		{
			this.BasicFactory = basicFactory;
			this.BasicFactory.DataReceived += this.OnDataReceived;
			// A fresh frame is built here so the first call to Process always has a frame to fill.
			PendingFrame = new FrameType();
		}

		/// <summary>
		/// Processes the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns>The build state of the pending frame after processing the data.</returns>
		public override FrameBuildState Process(byte data)
		{
			FrameBuildState result = FrameBuildState.UnknownData;
			if (PendingFrame == null)
				return FrameBuildState.None;
			// Every frame result other than ValidData leaves the pending frame as it is and
			// returns UnknownData.
			FrameReceivedState framePartBuildResult = PendingFrame.Build(data);
			switch (framePartBuildResult)
			{
				case FrameReceivedState.ValidData:
					result = FrameBuildState.PartialFrame;
					if (PendingFrame.IsComplete)
					{
						result = FrameBuildState.CompleteFrame;
						// The frame goes to Publish before the factory, and both receive the same
						// instance.
						Publish(PendingFrame);
						if (BasicFactory != null)
						{
							BasicFactory.OnDataReceived(PendingFrame);
						}

						// Replaced only after both consumers have run, so the next byte starts a
						// new frame.
						PendingFrame = new FrameType();
					}
					break;
				case FrameReceivedState.None:
					break;
				case FrameReceivedState.InvalidData:
					break;
				case FrameReceivedState.InvalidID:
					break;
				case FrameReceivedState.InvalidLength:
					break;
				case FrameReceivedState.InvalidChecksum:
					break;
				case FrameReceivedState.ChecksumMismatch:
					break;
				case FrameReceivedState.MissingTerminator:
					break;
				default:
					break;
			}

			return result;
		}

		public override void Reset()
		{
		}

		public override void FullReset()
		{
		}

		/// <summary>
		/// Runs when the factory raises DataReceived; null or invalid data is dropped without any
		/// event.
		/// </summary>
		protected virtual void OnDataReceived(DataType data)
		{
			if (data != null && data.IsValid)
			{
				ProtectedEventHandlerHelper.Publish<IBasicReceivedData, IBasicReceivedData>(BasicDataReceived, data);
			}
		}
	}
}
