using System;
using System.Collections.Generic;
using System.Globalization;

namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Class that handles storage and retrieval of settings.
    /// </summary>
    public class SettingsManagerBase
    {
        /// <summary>
        /// All reads and writes go through this store. The constructor takes it without a null
        /// check, so a null store fails on the first uncached get or on any set.
        /// </summary>
        ISettingsStore _store = null;
        /// <summary>
        /// The cache maps a setting name to a boxed value of the type first asked for. Reading the
        /// same name as int and then as bool throws InvalidCastException on the unboxing cast.
        /// </summary>
        Dictionary<string, object> _valueCache = null;

        /// <summary>
        /// Occurs when a setting has been changed.
        /// </summary>
        public event SettingsChangedEventHandler SettingsChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsManagerBase"/> class.
        /// </summary>
        /// <param name="store">The store.</param>
        public SettingsManagerBase(ISettingsStore store)
        {
            _store = store;
            _valueCache = new Dictionary<string, object>();
        }

        /// <summary>
        /// Clears the value cache.  Settings that are in the cache (usually items
        /// that have recently been fetched) will stay the same and will not reflect
        /// the value of that setting in the underlying store.
        /// Clearing the cache allows for the case of a setting being changed in one
        /// location and then being reflected in another location.
        /// </summary>
        public void ClearValueCache()
        {
            // A new dictionary is assigned instead of calling Clear. After this, every getter
            // reloads from the store, which for the XML store means reading the file again.
            _valueCache = new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets the defaults dictionary, which maps setting name to 
        /// default value.
        /// </summary>
        /// <value>The defaults dictionary.</value>
        protected Dictionary<string, object> Defaults
        {
            // Subclasses fill this dictionary before the first get. Values must be boxed with the
            // exact type the matching getter casts to, such as a double literal for
            // GetDoubleValue. Otherwise the cast throws.
            get { return _defaults; }
        }

        #region Set methods

        /// <summary>
        /// Sets the value of a string setting.
        /// </summary>
        /// <param name="name">Name of setting to set.</param>
        /// <param name="value">New value of setting.</param>
        protected void SetStringValue(string name, string value)
        {
            // The getter runs first so that an unchanged value causes no write and no event. The
            // getter also loads the cache entry that is then overwritten.
            if (GetStringValue(name) != value)
            {
                _valueCache[name] = value;
                // The cache is updated before the store. If saving fails inside the store, which
                // XmlSettingsStore logs and swallows, this instance still reports the new value
                // until the cache is cleared.
                _store.Save(name, value);
                if (SettingsChanged != null)
                {
                    // The event is raised on the calling thread, synchronously, after the save.
                    // Handlers that read the setting back get the cached new value.
                    SettingsChanged(this, new SettingsChangedEventArgs(name));
                }
            }
        }

        /// <summary>
        /// Sets the value of an integer setting.
        /// </summary>
        /// <param name="name">Name of setting to set.</param>
        /// <param name="value">New value of setting.</param>
        protected void SetIntValue(string name, int value)
        {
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

        /// <summary>
        /// Sets the value of a bool setting.
        /// </summary>
        /// <param name="name">Name of setting to set.</param>
        /// <param name="value">New value of setting.</param>
        protected void SetBoolValue(string name, bool value)
        {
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
        /// Sets the value of an enum setting.
        /// </summary>
        /// <param name="name">Name of setting to set.</param>
        /// <param name="value">New value of setting.</param>
        protected void SetEnumValue(string name, object value)
        {
            // Comparison uses Equals on the boxed enum, so value must be of the exact enum type.
            // Passing null throws at GetType.
            if (!GetEnumValue(name, value.GetType()).Equals(value))
            {
                _valueCache[name] = value;
                // The enum is stored by name through the string overload. Renaming an enum member
                // orphans stored values, which GetEnumValue then reads as the type's zero value.
                _store.Save(name, value.ToString());
                if (SettingsChanged != null)
                {
                    SettingsChanged(this, new SettingsChangedEventArgs(name));
                }
            }
        }
        
        /// <summary>
        /// Sets the value of a double setting.
        /// </summary>
        /// <param name="name">Name of setting to set.</param>
        /// <param name="value">New value of setting.</param>
        protected void SetDoubleValue(string name, double value)
        {
            if (GetDoubleValue(name) != value)
            {
                _valueCache[name] = value;
                // The double is written with the invariant culture so that the decimal point
                // survives a device locale change. For example, 1.5 is stored as "1.5" and never
                // as "1,5". GetDoubleValue parses it with the same culture.
                _store.Save(name, value.ToString(CultureInfo.InvariantCulture));
                if (SettingsChanged != null)
                {
                    SettingsChanged(this, new SettingsChangedEventArgs(name));
                }
            }
        }

        #endregion

        #region Get methods

        /// <summary>
        /// Gets the value of an already-known int setting.
        /// </summary>
        /// <param name="name">Name of setting to get.</param>
        /// <returns>Value of setting.</returns>
        protected int GetIntValue(string name)
        {
            if (!_valueCache.ContainsKey(name))
            {
                // With no default registered, the fallback is 0. A default of any type other than
                // boxed int throws here.
                int defaultValue = 
                    _defaults.ContainsKey(name) ? (int)_defaults[name] : 0;
                    
                _valueCache[name] = _store.Load(name, defaultValue);
            }
            return (int)_valueCache[name];
        }

        /// <summary>
        /// Gets the value of an already-known enum setting.
        /// </summary>
        /// <param name="name">Name of setting to get.</param>
        /// <param name="type">Type of setting to get.</param>
        /// <returns>Value of setting.</returns>
        protected object GetEnumValue(string name, Type type)
        {
            if (!_valueCache.ContainsKey(name))
            {
                // Enums and doubles are loaded as strings, because the store has no overloads for
                // them. An empty string means "not stored".
                string storedValue = _store.Load(name, "");
                
                if (string.IsNullOrEmpty(storedValue) && _defaults.ContainsKey(name))
                {
                    _valueCache[name] = _defaults[name];
                }
                else
                {
                    // IsDefined is case-sensitive and accepts only declared names or numeric
                    // values of the underlying type, so Parse is effectively exact. Text that does
                    // not match, or empty text with no default, goes to the zero value.
                    if (Enum.IsDefined(type, storedValue))
                    {
                        _valueCache[name] = Enum.Parse(type, storedValue, true);
                    }
                    else
                    {
                        // Couldn't parse it, return empty of same type.
                        _valueCache[name] = Activator.CreateInstance(type);
                    }
                }
            }
            return _valueCache[name];
        }
        
        /// <summary>
        /// Gets the value of a double setting.
        /// </summary>
        /// <param name="name">Name of setting to get.</param>
        /// <returns>Value of setting.</returns>
        protected double GetDoubleValue(string name)
        {
            if (!_valueCache.ContainsKey(name))
            {
                double value = 0.0;
                string storedValue = _store.Load(name, "");

                // When a default exists, an empty stored value uses the default. When there is no
                // default, parsing is skipped and the value stays 0.0.
                if (string.IsNullOrEmpty(storedValue) && _defaults.ContainsKey(name))
                {
                    value = (double)_defaults[name];
                }
                else
                {
                    if (!string.IsNullOrEmpty(storedValue))
                    {
                        try
                        {
                            // NumberStyles.Number allows thousands separators and leading or
                            // trailing signs, and AllowExponent adds exponents, so "1E-05" parses.
                            value =
                                double.Parse(storedValue,
                                NumberStyles.Number | NumberStyles.AllowExponent,
                                CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // A failed parse is cached as 0.0, so the corrupt text is not retried until
                // ClearValueCache is called.
                _valueCache[name] = value;
            }
            return (double)_valueCache[name];
        }

        /// <summary>
        /// Gets the value of a string setting.
        /// </summary>
        /// <param name="name">Name of setting to get.</param>
        /// <returns>Value of setting.</returns>
        protected string GetStringValue(string name)
        {
            if (!_valueCache.ContainsKey(name))
            {
                // A null stored in the defaults flows through as the fallback. The XML store
                // returns its default for a missing or empty attribute, so an empty string can
                // never be stored over a non-empty default.
                string defaultValue = 
                    _defaults.ContainsKey(name) ? (string)_defaults[name] : string.Empty;
                    
                _valueCache[name] = _store.Load(name, defaultValue);
            }
            return (string)_valueCache[name];
        }

        /// <summary>
        /// Gets the value of a bool setting.
        /// </summary>
        /// <param name="name">Name of setting to get.</param>
        /// <returns>Value of setting.</returns>
        protected bool GetBoolValue(string name)
        {
            if (!_valueCache.ContainsKey(name))
            {
                bool defaultValue = _defaults.ContainsKey(name) ? (bool)_defaults[name] : false;
                _valueCache[name] = _store.Load(name, defaultValue);
            }
            return (bool)_valueCache[name];
        }

        #endregion // Get methods

        /// <summary>
        /// The defaults are declared last but initialized before any constructor body runs, so the
        /// getters can always read them.
        /// </summary>
        readonly Dictionary<string, object> _defaults = new Dictionary<string,object>();
    }
}
