using Brimeto.BRANELOR.GalneNix.Oyster.Core;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData
{
	/// <summary>
	/// IPositionSolution.
	/// </summary>
	public interface IPositionSolution : IEpochReceivedData, IGNSSReceivedData
	{
		/// <summary>
		/// Gets or sets the week time.
		/// </summary>
		GPSDateTime WeekTime { get; set; }

		/// <summary>
		/// Gets or sets the solution mode.
		/// </summary>
		PositionSolutionModeType SolutionMode { get; set; }

		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		Position3D Position { get; set; }

		/// <summary>
		/// Gets or sets the 2D velocity.
		/// </summary>
		Axis2D Velocity2D { get; set; }

		/// <summary>
		/// Gets or sets the 3D velocity.
		/// </summary>
		Axis3D Velocity3D { get; set; }

		/// <summary>
		/// Gets or sets the heading.
		/// </summary>
		Heading Heading { get; set; }

		/// <summary>
		/// Gets the CEA.
		/// </summary>
		Axis2D CEA { get; }

		/// <summary>
		/// Gets or sets the DOP info.
		/// </summary>
		DOPInfo DOPInfo { get; set; }

		/// <summary>
		/// Gets or sets the QAQC info.
		/// </summary>
		Axis3D QAQCInfo { get; set; }

		/// <summary>
		/// Gets or sets the clock.
		/// </summary>
		Clock Clock { get; set; }

		/// <summary>
		/// Gets or sets the augmentation.
		/// </summary>
		Augmentation Augmentation { get; set; }

		/// <summary>
		/// Gets or sets the satellites.
		/// </summary>
		SVID[] Satellites { get; set; }
	}
}
