using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData
{
	/// <summary>
	/// The epoch data events.
	/// </summary>
	public interface IEpochDataEvents
	{
		/// <summary>
		/// The week time received event.
		/// </summary>
		event ProtectedEventHandler<IWeekTime> WeekTimeReceived;

		/// <summary>
		/// The tracking state received event.
		/// </summary>
		event ProtectedEventHandler<ITrackingState> TrackingStateReceived;

		/// <summary>
		/// The position solution received event.
		/// </summary>
		event ProtectedEventHandler<IPositionSolution> PositionSolutionReceived;
	}
}
