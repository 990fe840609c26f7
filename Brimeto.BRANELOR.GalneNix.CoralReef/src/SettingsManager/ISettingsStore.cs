using System.Collections.Generic;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.SettingsManager
{
    /// <summary>
    /// Where SettingsManagerBase keeps its values, one per key.
    /// </summary>
    public interface ISettingsStore
    {
        void Save(string name, int value);

        void Save(string name, string value);

        void Save(string name, bool value);

        void Save(string name, List<string> values);

        void Save(string name, List<bool> values);

        void Save(string name, List<int> values);

        /// <summary>
        /// Loads a value, or the default value if none is stored under the name.
        /// </summary>
        int Load(string name, int defaultValue);

        string Load(string name, string defaultValue);

        bool Load(string name, bool defaultValue);

        List<string> Load(string name, List<string> defaultValues);

        List<bool> Load(string name, List<bool> defaultValues);

        List<int> Load(string name, List<int> defaultValues);
    }
}
