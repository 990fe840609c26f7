namespace Brimeto.MGISSDK.Positions
{
    /// <summary>
    /// Kind of location provider.
    /// </summary>
    public enum ProviderType
    {
        /// <summary>
        /// The explicit numbers are set by hand. Keep them stable when adding provider kinds.
        /// </summary>
        GNSS = 0,
        Network = 1,
    }
}
