/*
 * Settings for replay connections; setting FastReplay to true replays records without waiting for
 * their recorded time gaps.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Connections
{
    public class ReplayConnectionSettings : ConnectionSettings
    {
        public bool FastReplay { get; set; }

        public ReplayConnectionSettings(bool fastReplay)
        {
            FastReplay = fastReplay;
        }
    }
}
