using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;

using Brimeto.MGISSDK.Utilities;


namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// This implementation of ISettingsStore uses an xml file for a store, and data is stored in XElements.
    /// </summary>
    public class XmlSettingsStore : ISettingsStore
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlSettingsStore"/> class.
        /// </summary>
        /// <param name="settingsFilePath">The settings file path.</param>
        public XmlSettingsStore(string settingsFilePath)
        {
            // The path is not checked here. The file and its directory are created only on first
            // access.
            SettingsFilePath = settingsFilePath;
        }

        #region Properties
        string _settingsFilePath;
        /// <summary>
        /// Gets or sets the settings file path.
        /// </summary>
        /// <value>The settings file path.</value>
        public string SettingsFilePath
        {
            get { return _settingsFilePath; }
            set { _settingsFilePath = value; }
        }
        #endregion

        // Loads all the settings from the XML file.
        XElement GetSettingsRoot()
        {
            // When the file is missing, the directory and an empty root element are created so
            // that every load and save can assume a parseable file exists.
            if (!File.Exists(SettingsFilePath))
            {
                var directory = Path.GetDirectoryName(SettingsFilePath);
                // A bare file name gives an empty directory name, and Directory.Exists returns
                // false for it. No directory is created in that case.
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // Create a template.
                XElement templateState = new XElement("UserState");
                templateState.Save(SettingsFilePath);
            }

            // The whole file is parsed on every single load and save. Nothing is cached at this
            // level, and the cost grows with the number of settings.
            var root = XElement.Load(SettingsFilePath);
            return root;
        }
        
        // Gets a value given a root XElement and the element in the xml file to grab from.
        string GetSetting(XElement root, XName element)
        {
            // Settings are attributes of the root element, so a name must be a valid XML name.
            // SingleOrDefault returns null when the attribute is absent. Attribute names are
            // unique, so it never throws for duplicates.
            return root.Attributes().Where(attributes => attributes.Name == element).Select(attributes => attributes.Value).SingleOrDefault();
        }
        
        // Saves a value to the xml file.  Saving by doing a full root load and save, because we are going to do that anyway when we want the setting and doing it also on the save allows to see the saved value after every save.
        void SaveSetting(string name, object value)
        {
            try
            {
                var root = GetSettingsRoot();
                // SetAttributeValue with null removes the attribute. A later load then returns the
                // caller's default.
                root.SetAttributeValue(name, value);
                root.Save(SettingsFilePath);
            }
            catch (Exception ex)
            {
                // Failures are only logged. The caller is not told, and SettingsManagerBase has
                // already cached the new value.
                Log.Instance.Error(String.Format("Failed to save setting '{0}' with value '{1}'", name, value == null ? "null" : value.ToString()), ex);
            }
        }

        /// <summary>
        /// Not used by this store; the calling class supplies its own defaults.
        /// </summary>
        /// <param name="keys">The keys.</param>
        /// <param name="values">The values.</param>
        public void SetDefaults(object[] keys, object[] values)
        {
        }

        /// <summary>
        /// Saves a new integer value in the store, associated with the given key.
        /// </summary>
        /// <param name="name">Key of value to save.</param>
        /// <param name="value">Value to save.</param>
        public void Save(string name, int value)
        {
            // XAttribute formats an int and a bool with XML rules, which do not depend on the
            // culture. For example, true is written as "true", which bool.Parse reads back.
            SaveSetting(name, value);
        }

        /// <summary>
        /// Saves a new string value in the store, associated with the given key.
        /// </summary>
        /// <param name="name">Key of value to save.</param>
        /// <param name="value">Value to save.</param>
        public void Save(string name, string value)
        {
            SaveSetting(name, value);
        }

        /// <summary>
        /// Saves a new bool value in the store, associated with the given key.
        /// </summary>
        /// <param name="name">Key of value to save.</param>
        /// <param name="value">Value to save.</param>
        public void Save(string name, bool value)
        {
            SaveSetting(name, value);
        }
        
        /// <summary>
        /// Loads a value from the settings store.
        /// </summary>
        /// <param name="name">Key of value that is being looked up.</param>
        /// <param name="defaultValue">Value to return if the key is not found.</param>
        /// <returns>Value of setting found, or default value if no value found.</returns>
        public int Load(string name, int defaultValue)
        {
            int value = defaultValue;
            string result = GetSetting(GetSettingsRoot(), name);
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    // int.Parse uses the current culture. A value that does not parse leaves the
                    // default in place.
                    value = int.Parse(result);
                }
                catch (Exception)
                {
                }
            }
            return value;
        }

        /// <summary>
        /// Loads a value from the settings store.
        /// </summary>
        /// <param name="name">Key of value that is being looked up.</param>
        /// <param name="defaultValue">Value to return if the key is not found.</param>
        /// <returns>Value of setting found, or default value if no value found.</returns>
        public string Load(string name, string defaultValue)
        {
            // An empty attribute is treated as missing, so an empty string can never be read back
            // while a non-empty default exists.
            var result = GetSetting(GetSettingsRoot(), name);
            if (!string.IsNullOrEmpty(result))
                return result;

            return defaultValue;
        }
        
        /// <summary>
        /// Loads a value from the settings store.
        /// </summary>
        /// <param name="name">Key of value that is being looked up.</param>
        /// <param name="defaultValue">Value to return if the key is not found.</param>
        /// <returns>Value of setting found, or default value if no value found.</returns>
        public bool Load(string name, bool defaultValue)
        {
            bool value = defaultValue;
            string result = GetSetting(GetSettingsRoot(), name);
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    value = bool.Parse(result);
                }
                catch (Exception)
                {
                }
            }

            return value;
        }

    }
}
