namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Sizes in bytes.
    /// </summary>
    public interface ISystemInformation
    {
        /// <summary>
        /// Each free figure is read against the capacity that follows it.
        /// </summary>
        long FreeHardDiskSpace { get; }

        long HardDiskCapacity { get; }

        long FreeMemory { get; }

        long MemoryCapacity { get; }
    }
}
