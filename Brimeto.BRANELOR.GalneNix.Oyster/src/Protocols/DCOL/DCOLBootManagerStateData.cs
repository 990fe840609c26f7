using System.Collections.Generic;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    /// <summary>
    /// What the DCOL boot states learn and hand on to each other: the break reply, the option
    /// pages, the hardware status and the login challenge.
    /// </summary>
    public class DCOLBootManagerStateData
    {
        public const int MaxBootAttempts = 3;

        public DCOLBootManagerStateData()
        {
            BootAttemptsRemaining = MaxBootAttempts;
        }

        /// <summary>
        /// Starts at MaxBootAttempts; DCOLBootStartState takes one per attempt and fails the boot at 0.
        /// </summary>
        public int BootAttemptsRemaining { get; set; }

        public DCOLBootManager BootManager { get; set; }

        public DCOLBreakInfo BreakInfo { get; set; }

        public Dictionary<DCOLRetOpt.OptionPageID, DCOLRetOpt.IOptionPage> ReceivedOptionPages { get; set; }

        public DCOLADStat ADStat { get; set; }

        public byte[] ChallengeData { get; set; }
    }
}
