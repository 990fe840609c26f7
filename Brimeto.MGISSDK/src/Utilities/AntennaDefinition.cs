namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Describes an antenna and its measurement methods.
    /// </summary>
    public struct AntennaDefinition
    {
        /// <summary>
        /// The name shown to the user.
        /// </summary>
        public string DisplayName;

        /// <summary>
        /// The name of the antenna.
        /// </summary>
        public string Name;

        /// <summary>
        /// The character code of the antenna.
        /// </summary>
        public string CharCode;

        /// <summary>
        /// The measurement methods supported by the antenna.
        /// </summary>
        public MeasurementMethod[] MeasurementMethods;

        /// <summary>
        /// Whether the antenna is internal.
        /// </summary>
        public bool Internal;

        /// <summary>
        /// The type of the antenna.
        /// </summary>
        public int Type;
    }
}
