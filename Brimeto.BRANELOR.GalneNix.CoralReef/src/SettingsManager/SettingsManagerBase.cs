/*
 * Typed settings access over an ISettingsStore, with a per-name in-memory cache and a table of
 * defaults in front of it. Each getter fills the cache on the first read of a name, using the
 * store, then the Defaults entry, then the type's zero value. Each setter first reads through its
 * getter and only acts when the new value differs: it updates the cache, saves to the store and
 * raises SettingsChanged with that single name. DateTime values travel through the string methods
 * in "O" format, while doubles and enums are saved as strings. Defaults must be filled before a
 * name is first read, because cached values stay until ClearValueCache discards them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.XPath;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.SettingsManager
{
    public class SettingsManagerBase
    {
        /// <summary>
        /// Keyed by setting name. Each value must be boxed as the exact type its getter casts to,
        /// for example a double rather than an int for GetDoubleValue, or the cast throws.
        /// </summary>
        private readonly Dictionary<string, object> _defaults = new Dictionary<string, object>();

        public SettingsManagerBase(ISettingsStore store)
        {
            _store = store;
            _valueCache = new Dictionary<string, object>();
        }

        public event SettingsChangedEventHandler SettingsChanged;

        /// <summary>
        /// Swaps in an empty cache so each name's next read goes back to the store and Defaults;
        /// nothing is saved and no event is raised.
        /// </summary>
        public void ClearValueCache()
        {
            _valueCache = new Dictionary<string, object>();
        }

        protected Dictionary<string, object> Defaults
        {
            get { return _defaults; }
        }

        /// <summary>
        /// A null value is stored as an empty string, so null and "" are treated as the same value.
        /// </summary>
        protected void SetStringValue(string name, string value)
        {
            if (name == null)
            {
                return;
            }

            if (value == null)
            {
                value = string.Empty;
            }

            // Reading through the getter fills the cache first, so a value equal to what the
            // getter already returns saves nothing and raises no event.
            if (GetStringValue(name) != value)
            {
                // The cache is updated before the event, so handlers that read this setting get
                // the new value.
                _valueCache[name] = value;
                _store.Save(name, value);

                if (SettingsChanged != null)
                {
                    SettingsChanged(this, new SettingsChangedEventArgs(name));
                }
            }
        }

        /// <summary>
        /// Null is written as an empty string, which GetDateTimeValue turns back into null. The "O"
        /// round-trip format keeps the DateTimeKind.
        /// </summary>
        protected void SetDateTimeValue(string name, DateTime? value)
        {
            if (value.HasValue)
            {
                SetStringValue(name, value.Value.ToString("O", CultureInfo.InvariantCulture));
            }
            else
            {
                SetStringValue(name, string.Empty);
            }
        }

        protected void SetIntValue(string name, int value)
        {
            if (name == null)
            {
                return;
            }

            if (GetIntValue(name) != value)
            {
                _valueCache[name] = value;
                _store.Save(name, value);

                if (SettingsChanged != null)
                {
                    SettingsChanged(this, new SettingsChangedEventArgs(name));
                }
            }
        }

        protected void SetBoolValue(string name, bool value)
        {
            if (name == null)
            {
                return;
            }

            if (GetBoolValue(name) != value)
            {
                _valueCache[name] = value;
                _store.Save(name, value);

                if (SettingsChanged != null)
                {
                    SettingsChanged(this, new SettingsChangedEventArgs(name));
                }
            }
        }

        /// <summary>
        /// The value must be non-null, because its runtime type is the enum type for the
        /// comparison. It is saved by its ToString text and parsed back by name.
        /// </summary>
        protected void SetEnumValue(string name, object value)
        {
            if (name == null)
            {
                return;
            }

            if (!GetEnumValue(name, value.GetType()).Equals(value))
            {
                _valueCache[name] = value;
                _store.Save(name, value.ToString());

                if (SettingsChanged != null)
                {
                    SettingsChanged(this, new SettingsChangedEventArgs(name));
                }
            }
        }

        /// <summary>
        /// Saved with the invariant culture so the text parses the same way under any current
        /// culture. The != test is exact, so a value that differs only in its last bit still saves
        /// and raises the event.
        /// </summary>
        protected void SetDoubleValue(string name, double value)
        {
            if (name == null)
            {
                return;
            }

            if (GetDoubleValue(name) != value)
            {
                _valueCache[name] = value;
                _store.Save(name, value.ToString(CultureInfo.InvariantCulture));

                if (SettingsChanged != null)
                {
                    SettingsChanged(this, new SettingsChangedEventArgs(name));
                }
            }
        }

        protected int GetIntValue(string name)
        {
            if (!_valueCache.ContainsKey(name))
            {
                // Fallback order: a stored value, then the boxed int in Defaults, then 0.
                int defaultValue = _defaults.ContainsKey(name) ? (int)_defaults[name] : 0;
                _valueCache[name] = _store.Load(name, defaultValue);
            }

            return (int)_valueCache[name];
        }

        protected object GetEnumValue(string name, Type type)
        {
            if (!_valueCache.ContainsKey(name))
            {
                // The empty string marks "nothing stored", which selects the default branch when
                // one exists.
                string storedValue = _store.Load(name, "");

                if (string.IsNullOrEmpty(storedValue) && _defaults.ContainsKey(name))
                {
                    _valueCache[name] = _defaults[name];
                }
                else if (Enum.IsDefined(type, storedValue))
                {
                    _valueCache[name] = Enum.Parse(type, storedValue, true);
                }
                else
                {
                    // Reached for an unrecognised stored name, or an empty one with no default. It
                    // yields the enum's zero value, not the Defaults entry.
                    _valueCache[name] = Activator.CreateInstance(type);
                }
            }

            return _valueCache[name];
        }

        protected double GetDoubleValue(string name)
        {
            if (!_valueCache.ContainsKey(name))
            {
                // With AllowExponent, a stored "1e3" parses to 1000. Malformed text leaves 0, and
                // that 0 is what gets cached, not the default.
                double value = 0;
                string valueString = _store.Load(name, "");

                if (string.IsNullOrEmpty(valueString) && _defaults.ContainsKey(name))
                {
                    value = (double)_defaults[name];
                }
                else if (!string.IsNullOrEmpty(valueString))
                {
                    try
                    {
                        value = Double.Parse(
                            valueString, NumberStyles.Number | NumberStyles.AllowExponent,
                            CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        // do nothing, just leave value as 0 if the stored value is malformed.
                    }
                }

                _valueCache[name] = value;
            }

            return (double)_valueCache[name];
        }

        protected string GetStringValue(string name)
        {
            if (!_valueCache.ContainsKey(name))
            {
                // The string cast requires any default registered for this name to be a string.
                string defaultValue = _defaults.ContainsKey(name) ? (string)_defaults[name] : string.Empty;
                _valueCache[name] = _store.Load(name, defaultValue);
            }

            return (string)_valueCache[name];
        }

        protected DateTime? GetDateTimeValue(string name)
        {
            // Only the string is cached, so the DateTime is parsed again on every call.
            string v = GetStringValue(name);

            if (string.IsNullOrEmpty(v))
            {
                return null;
            }

            try
            {
                return DateTime.ParseExact(v, "O", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            catch (Exception ex)
            {
                // Malformed text is only logged at debug level, and the caller sees null, as for
                // an unset value.
                Log.Instance(this).Debug(string.Format("Unexpected exception parsing DateTime for key: {0}", name), ex);
                return null;
            }
        }

        protected bool GetBoolValue(string name)
        {
            if (!_valueCache.ContainsKey(name))
            {
                bool defaultValue = _defaults.ContainsKey(name) ? (bool)_defaults[name] : false;
                _valueCache[name] = _store.Load(name, defaultValue);
            }

            return (bool)_valueCache[name];
        }

        protected List<string> GetStringArray(string name)
        {
            if (!_valueCache.ContainsKey(name))
            {
                // The store gets the default list as its fallback; the cache holds whatever the
                // store returns.
                List<string> defaultValue = _defaults.ContainsKey(name) ? (List<string>)_defaults[name] : new List<string>();
                _valueCache[name] = _store.Load(name, defaultValue);
            }

            // make a copy of the data from the cache
            return new List<string>((List<string>)_valueCache[name]);
        }

        protected void SetStringArray(string name, List<string> values)
        {
            // A null list skips the comparison and is always cached, saved and announced.
            // Otherwise SequenceEqual compares element by element in order, so a reordered list
            // counts as a change.
            if (values == null || !GetStringArray(name).SequenceEqual(values))
            {
                // The caller's list object itself is cached, not a copy.
                _valueCache[name] = values;
                _store.Save(name, values);

                if (SettingsChanged != null)
                {
                    SettingsChanged(this, new SettingsChangedEventArgs(name));
                }
            }
        }

        protected List<bool> GetBooleanArray(string name)
        {
            if (!_valueCache.ContainsKey(name))
            {
                List<bool> defaultValue = _defaults.ContainsKey(name) ? (List<bool>)_defaults[name] : new List<bool>();
                _valueCache[name] = _store.Load(name, defaultValue);
            }

            // A copy, as in GetStringArray, so callers cannot change the cached list.
            return new List<bool>((List<bool>)_valueCache[name]);
        }

        protected void SetBooleanArray(string name, List<bool> values)
        {
            // Follows the same null and order-sensitive comparison rules as SetStringArray.
            if (values == null || !GetBooleanArray(name).SequenceEqual(values))
            {
                _valueCache[name] = values;
                _store.Save(name, values);

                if (SettingsChanged != null)
                {
                    SettingsChanged(this, new SettingsChangedEventArgs(name));
                }
            }
        }

        protected List<int> GetIntegerArray(string name)
        {
            if (!_valueCache.ContainsKey(name))
            {
                List<int> defaultValue = _defaults.ContainsKey(name) ? (List<int>)_defaults[name] : new List<int>();
                _valueCache[name] = _store.Load(name, defaultValue);
            }

            // make a copy of the data from the cache
            return new List<int>((List<int>)_valueCache[name]);
        }

        protected void SetIntegerArray(string name, List<int> values)
        {
            // Follows the same null and order-sensitive comparison rules as SetStringArray, and
            // the caller's list is cached by reference.
            if (values == null || !GetIntegerArray(name).SequenceEqual(values))
            {
                _valueCache[name] = values;
                _store.Save(name, values);

                if (SettingsChanged != null)
                {
                    SettingsChanged(this, new SettingsChangedEventArgs(name));
                }
            }
        }
        /// <summary>
        /// Holds already-converted values boxed per name. Each getter's cast assumes the entry was
        /// stored by the matching typed method.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> _valueCache;
        private ISettingsStore _store;
    }

    /// <summary>
    /// Eventargs for settings changed event.
    /// </summary>
    public class SettingsChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Indicate which keys have changed value
        /// </summary>
        public List<string> ChangedKeys { get; private set; }

        /// <summary>
        /// construct with props
        /// </summary>
        public SettingsChangedEventArgs(string changedKey)
        {
            // A list of exactly one key, the name passed in.
            ChangedKeys = new List<string>(1);
            ChangedKeys.Add(changedKey);
        }

        /// <summary>
        /// construct with props
        /// </summary>
        public SettingsChangedEventArgs(List<string> changedKeys)
        {
            // The caller's list is kept as given, not copied.
            ChangedKeys = changedKeys;
        }
    }
}
