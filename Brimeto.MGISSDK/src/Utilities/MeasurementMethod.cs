namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Describes a method of measuring antenna height.
    /// </summary>
    public struct MeasurementMethod
    {
        /// <summary>
        /// The name of the method.
        /// </summary>
        public string Name;

        /// <summary>
        /// The radial offset.
        /// </summary>
        public double Radial;

        /// <summary>
        /// The vertical offset.
        /// </summary>
        public double Vertical;

        /// <summary>
        /// The tape offset.
        /// </summary>
        public double Tape;
    }
}
