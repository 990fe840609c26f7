/*
 * Holds a connection's error and idle state, which start as no error and an unknown idle state.
 */
namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections
{
	public class ConnectionStatus
	{
		#region Members
		public ErrorStatus ErrorStatus { get; set; }
		public IdleStatus IdleStatus { get; set; }
		#endregion

		#region Constructor
		public ConnectionStatus()
		{
			ErrorStatus = ErrorStatus.NoError;
			IdleStatus = IdleStatus.eUnknown;
		}
		#endregion
	}
}
