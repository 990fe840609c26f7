using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary>
    /// Data that is shared between different SiRFBootManagerState states.
    /// </summary>
    public class SiRFBootManagerStateData
    {
        /// <summary>
        /// Starts at MaxBootAttempts, so a fresh state data allows three boot attempts.
        /// </summary>
        public int BootAttemptsRemaining
        {
            get;
            set;
        }

        /// <summary>
        /// Counts the navigation-parameter requests repeated for a wrong power mask; it starts at
        /// 0, and the boot fails once it reaches MaxSNRResetAttempts.
        /// </summary>
        public int SNRResetAttempts
        {
            get;
            set;
        }

        public const int MaxBootAttempts = 3;
		
		/// <summary>
		/// These constants are shared by every state that reads this data, so changing one changes
		/// the limits for the whole boot sequence.
		/// </summary>
		public const int RequiredSNRMask = 12;

        public const int MaxSNRResetAttempts = 3;

        public SiRFBootManager BootManager
        {
            get;
            set;
        }

        public SiRFSoftwareVersion SoftwareVersion
        {
            get;
            set;
        }

        public SiRFBootManagerStateData()
        {
            // The SNR counter is left at its default; only the boot counter is seeded here.
            BootAttemptsRemaining = SiRFBootManagerStateData.MaxBootAttempts;
        }
    }

    /// <summary>
    /// Represents the abstract class relating to managing the boot sequence for the Sirf.
    /// </summary>
    public abstract class SiRFBootManagerState
    {
        /// <summary>
        /// The state data parameter
        /// </summary>
        public SiRFBootManagerStateData Param
        {
            get;
            set;
        }

        /// <summary>
        /// The context of the boot manager.
        /// </summary>
        public ISiRFBootManagerContext Context
        {
            get;
            set;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SiRFBootManagerState()
        {
        }

        /// <summary>
        /// Overload accepting a parameter. This acts a way to share variables between
        /// the different states.
        /// </summary>
        /// <param name="stateData"></param>
        public SiRFBootManagerState(SiRFBootManagerStateData stateData)
        {
            // All states built from the same instance share one set of counters and references, so
            // a decrement made in one state is visible to the next.
            Param = stateData;
        }

        /// <summary>
        /// Define the methods to manage the state for the Sirf receiver boot up.
        /// </summary>
        public abstract void Change();

        /// <summary>
        /// Empty by default, so a state only needs to override this when it has work to do on
        /// completion.
        /// </summary>
        public virtual void OnFinished()
        { }
    }
}
