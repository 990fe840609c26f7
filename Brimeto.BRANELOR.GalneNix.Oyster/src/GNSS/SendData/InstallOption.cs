namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData
{
    /// <summary>
    /// An option key to install on the receiver.
    /// </summary>
    public class InstallOption : GNSSSendDataBase, IInstallOption
    {
        /// <summary>
        /// The key is stored as given, null included.
        /// </summary>
        public InstallOption(string optionKey)
            : base(GNSSSendDataID.InstallOption)
        {
            OptionKey = optionKey;
        }

        private InstallOption(InstallOption other)
            : base(other)
        {
            // The key reference is shared. Strings cannot be changed, so the copy still holds the
            // same key.
            OptionKey = other.OptionKey;
        }

        public string OptionKey { get; private set; }

        public override object Clone()
        {
            return new InstallOption(this);
        }
    }
}
