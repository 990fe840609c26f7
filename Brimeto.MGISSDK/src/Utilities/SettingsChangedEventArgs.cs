using System;
using System.Collections.Generic;

namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Event data for a change of one or more settings.
    /// </summary>
    public class SettingsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the keys of the settings that have changed.
        /// </summary>
        /// <value>The changed keys.</value>
        public List<string> ChangedKeys { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsChangedEventArgs"/> class
        /// for a single changed setting.
        /// </summary>
        /// <param name="changedKey">The key of the changed setting.</param>
        public SettingsChangedEventArgs(string changedKey)
        {
            // The list is created with a capacity of one because this constructor always reports
            // exactly one key.
            ChangedKeys = new List<string>(1);
            ChangedKeys.Add(changedKey);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsChangedEventArgs"/> class
        /// for several changed settings.
        /// </summary>
        /// <param name="changedKeys">The keys of the changed settings.</param>
        public SettingsChangedEventArgs(List<string> changedKeys)
        {
            // The caller's list is kept and not copied. Changes the caller makes later are seen by
            // every handler.
            ChangedKeys = changedKeys;
        }
    }
}
