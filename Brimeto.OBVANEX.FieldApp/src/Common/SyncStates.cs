namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The state of the last sync.
    /// </summary>
    public enum SyncStates
    {
        Synced,
        SyncPending,
        SyncedWarning,
        SyncedError
    }
}
