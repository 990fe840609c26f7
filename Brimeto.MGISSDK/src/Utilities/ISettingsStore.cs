namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Storage for named settings values.
    /// </summary>
    public interface ISettingsStore
    {
        /// <summary>
        /// Sets the default values for the given keys.
        /// </summary>
        /// <param name="keys">The keys.</param>
        /// <param name="values">The values.</param>
        void SetDefaults(object[] keys, object[] values);

        /// <summary>
        /// Saves an integer value associated with the given key.
        /// </summary>
        void Save(string name, int value);

        /// <summary>
        /// Saves a string value associated with the given key.
        /// </summary>
        void Save(string name, string value);

        /// <summary>
        /// Saves a bool value associated with the given key.
        /// </summary>
        void Save(string name, bool value);

        /// <summary>
        /// Loads an integer value, or the default value if none is found.
        /// </summary>
        int Load(string name, int defaultValue);

        /// <summary>
        /// Loads a string value, or the default value if none is found.
        /// </summary>
        string Load(string name, string defaultValue);

        /// <summary>
        /// Loads a bool value, or the default value if none is found.
        /// </summary>
        bool Load(string name, bool defaultValue);
    }
}
