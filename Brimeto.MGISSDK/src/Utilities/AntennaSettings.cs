using System;

namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Resolves the antenna type and measurement method in use from three sources: a configured
    /// pair set by the caller, a default pair set per receiver, and the connection state of the
    /// real antenna. The adjusted height is cached until any input to it changes.
    /// </summary>
    public class AntennaSettings
    {
        private double _tape;
        private double _radial;
        private double _vertical;

        public AntennaSettings() : this(new AntennaStore()) { }
        public AntennaSettings(AntennaStore antennaStore)
        {
            _antennaStore = antennaStore;
        }

        #region Public properties

        /// <summary>
        /// Field initialisers run before the constructor body, so the store passed in always
        /// replaces this null.
        /// </summary>
        private AntennaStore _antennaStore = null;

        private double? _antennaHeight = null;
        public double? AntennaHeight
        {
            get { return _antennaHeight; }
            set 
            {
                // Setting the same height again neither clears the cache nor raises the event. A
                // change from a value to null does count as a change.
                if (_antennaHeight != value)
                {
                    _antennaHeight = value;
                    _adjustedHeight = null;
                    FireAntennaSettingsChanged();
                }
            }
        }

        private bool _applyAntennaAdjustment = true;
        public bool ApplyAntennaAdjustment
        {
            get { return _applyAntennaAdjustment; }
            set 
            { 
                // No event is raised here, unlike the height setter. Only the cached height is
                // dropped so the next read recomputes it.
                _applyAntennaAdjustment = value;
                _adjustedHeight = null;
            }
        }

        private bool _ignoreAntennaConnectionState = false;
        /// <summary>
        /// Set to True for Serial connection using NTRIP client only
        /// This will cause us to ignore the antenna connection status 
        /// which will not be available over NTRIP
        /// </summary>
        public bool IgnoreAntennaConnectionState
        {
            get { return _ignoreAntennaConnectionState; }
            set
            {
                _ignoreAntennaConnectionState = value;
                _adjustedHeight = null;
            }
        }

        public string AntennaType
        {
            // The getter returns the resolved type, not the value last set. After the setter runs,
            // it can differ from what was assigned, for example "E" when an external antenna is
            // connected and the configured type is internal.
            get { return _actualAntennaType; }
            set 
            {
                if (_configuredAntennaType != value)
                {
                    // Note: Changing AntennaType is not useful if
                    // already connected to receiver. Should be
                    // called before connection
                    _configuredAntennaType = value;
                    // Null is stored as empty so the IsNullOrEmpty checks in SetActualAntennaType
                    // treat "not set" the same way for both inputs.
                    if (_configuredAntennaType == null) _configuredAntennaType = string.Empty;
                    _adjustedHeight = null;
                    // The internal flag belongs to the old configured type, so it is dropped and
                    // looked up again from the store on the next connected resolve.
                    _configuredAntennaIsInternal = null;
                    SetActualAntennaType();
                }
            }
        }

        public string MeasurementMethod
        {
            get { return _actualMeasurementMethod; }
            set 
            {
                // Note: Changing Method is not useful if
                // already connected to receiver. Should be
                // called before connection
                if (_configuredMeasurementMethod != value)
                {
                    _configuredMeasurementMethod = value;
                    if (_configuredMeasurementMethod == null) _configuredMeasurementMethod = string.Empty;
                    _adjustedHeight = null;
                    SetActualAntennaType();
                }
            }
        }

        /// <summary>
        /// Numeric type from the store's definition of the resolved antenna. "E" and unknown codes
        /// both give 0.
        /// </summary>
        public int DatAntennaType
        {
            get
            {
                if (_actualAntennaType == "E") return 0;
                AntennaDefinition? antDef = _antennaStore.GetAntennaDefinition(_actualAntennaType);
                return (antDef.HasValue) ? antDef.Value.Type : 0;
            }
        }

        #endregion
        #region Public methods

        #region Helper variables

        private bool _antennaConnected = false;
        private bool _connectedAntennaIsInternal = true;
        private bool? _configuredAntennaIsInternal = null;
        private string _configuredAntennaType = string.Empty;
        private string _defaultAntennaType = string.Empty;
        private string _actualAntennaType = "E";
        private string _configuredMeasurementMethod = string.Empty;
        private string _defaultMeasurementMethod = string.Empty;
        private string _actualMeasurementMethod = string.Empty;
        private double? _adjustedHeight = null;
        string _cacheType = string.Empty;
        #endregion

        /// <summary>
        /// Gets the actual antenna height after antenna correction.
        /// This would be antenna height from Antenna.Height property, modified
        /// based on antenna type, measurement method etc. If antenna adjustment
        /// is not desired, the antenna height from Antenna.Height should be 
        /// used instead.
        /// </summary>
        /// <returns></returns>
        public double GetActualAntennaHeight()
        {
            #region already calculated?
            // A cached result is returned as is, so every input to the formula must clear
            // _adjustedHeight when it changes.
            if (_adjustedHeight != null) return (double)_adjustedHeight;
            #endregion

            double height = 0;
            if (AntennaHeight != null) height = (double)AntennaHeight;

            // With adjustment off, the raw entered height is returned and nothing is cached, so
            // toggling it back on takes effect at once.
            if (!_applyAntennaAdjustment) return height;

            #region antenna type and measurement method not assigned?
            if (string.IsNullOrEmpty(AntennaType) || string.IsNullOrEmpty(this.MeasurementMethod)) return height;
            #endregion

            #region update offsets if cache invalidated
            // The offsets are cached under the concatenated type and method. If the store has no
            // such method, the key is not updated, so every read of that pair looks it up again and
            // gives the raw height.
            if (_cacheType != AntennaType + this.MeasurementMethod)
            {
                MeasurementMethod? mmaybe = _antennaStore.GetMeasurementMethod(AntennaType, this.MeasurementMethod);
                if (mmaybe == null) return height;
                _cacheType = AntennaType + this.MeasurementMethod;

                _radial = ((MeasurementMethod)mmaybe).Radial;
                _tape = ((MeasurementMethod)mmaybe).Tape;
                _vertical = ((MeasurementMethod)mmaybe).Vertical;
            }
            #endregion

            // The tape offset is added to the measured length. That sum is treated as a hypotenuse
            // over the radial offset, and the vertical offset is added to its upright side.
            // Example: height 1.5, tape 0.1, radial 0.0 and vertical 0.05 give sqrt(1.6² − 0) +
            // 0.05 = 1.65.
            double ahSq = Math.Pow(height + _tape, 2) - Math.Pow(_radial, 2);
            // When the radial offset is at least the adjusted slant length, the root would not be
            // real. The raw height is used and cached instead.
            if (ahSq > 0) ahSq = Math.Sqrt(ahSq) + _vertical;
            else ahSq = height;

            _adjustedHeight = ahSq;
            return ahSq;
        }

        /// <summary>
        /// Called from the Antenna class
        /// </summary>
        /// <param name="antennaConnected"></param>
        /// <param name="connectedAntennaIsInternal"></param>
        public void ActualAntennaStatusChanged(bool antennaConnected, bool connectedAntennaIsInternal)
        {
            if (!antennaConnected)
            {
                _antennaConnected = false;
                SetActualAntennaType();
            }
            else
            {
                // A repeat report of the same connected state is ignored, so no redundant resolve
                // or event happens.
                if (_antennaConnected && (connectedAntennaIsInternal == _connectedAntennaIsInternal)) return;
                if (!_antennaConnected) _antennaConnected = true;
                _connectedAntennaIsInternal = connectedAntennaIsInternal;
                SetActualAntennaType();
            }
        }

        /// <summary>
        /// Should be called before AntennaType or MeasurementMethod property is ever accessed (i.e.
        /// ideally immediately after setting connected to receiver flag, or GPSServices enabled.
        /// </summary>
        /// <param name="antennaType"></param>
        /// <param name="measurementMethod"></param>
        public void SetDefaultAntennaType(string antennaType, string measurementMethod)
        {
            // Only the defaults are stored here. Nothing is re-resolved, so defaults set after the
            // configured type or a status change only apply on the next resolve.
            _defaultAntennaType = antennaType;
            _defaultMeasurementMethod = measurementMethod;
        }
        #endregion
        #region Private methods
        private void SetActualAntennaType()
        {
            // Without a connection report, or when it is to be ignored, the order of preference
            // is: configured pair, then default pair, then "E"/"0".
            if (!_antennaConnected || _ignoreAntennaConnectionState)
            {
                if (!string.IsNullOrEmpty(_configuredAntennaType))
                {
                    SetActualAntennaType(_configuredAntennaType, 
                        _configuredMeasurementMethod);
                }
                else if (!string.IsNullOrEmpty(_defaultAntennaType))
                {
                    SetActualAntennaType(_defaultAntennaType, 
                        _defaultMeasurementMethod);
                }
                else
                {
                    SetActualAntennaType("E", "0");
                }
            }
            else
            {
                // The flag is looked up lazily, because the store is only consulted while an
                // antenna is connected.
                if (!_configuredAntennaIsInternal.HasValue)
                {
                    FindIfConfiguredAntennaIsInternal();
                }
                // An internal antenna uses the configured pair only when that pair is itself
                // internal. Otherwise it uses the receiver default.
                if (_connectedAntennaIsInternal)
                {
                    if ((bool)_configuredAntennaIsInternal) // Use Configured Type
                    {
                        SetActualAntennaType(_configuredAntennaType, 
                            _configuredMeasurementMethod);
                    }
                    else // use device default
                    {
                        SetActualAntennaType(_defaultAntennaType, 
                            _defaultMeasurementMethod);
                    }
                }
                else // external antenna
                {
                    // An external antenna is used only when the configured type is external. An
                    // empty or internal configured type resolves to "E"/"0".
                    if (string.IsNullOrEmpty(_configuredAntennaType))
                    {
                        SetActualAntennaType("E", "0");
                    }
                    else
                    {
                        if ((bool)_configuredAntennaIsInternal)
                        {
                            SetActualAntennaType("E", "0");
                        }
                        else
                        {
                            SetActualAntennaType(_configuredAntennaType, 
                                _configuredMeasurementMethod);
                        }
                    }
                }
            }
        }

        private void SetActualAntennaType(string antennaType, string measurementMethod)
        {
            // The event fires only when the resolved pair actually changes. It does not fire when
            // only the configured values changed. A new pair drops the cached height.
            if ((_actualAntennaType != antennaType) 
                || (_actualMeasurementMethod != measurementMethod))
            {
                _actualAntennaType = antennaType;
                _actualMeasurementMethod = measurementMethod;
                _adjustedHeight = null;
                FireAntennaSettingsChanged();
            }
        }

        private void FireAntennaSettingsChanged()
        {
            if (AntennaSettingsChanged != null) AntennaSettingsChanged(this, EventArgs.Empty);
        }

        private void FindIfConfiguredAntennaIsInternal()
        {
            AntennaDefinition? antDef = _antennaStore.GetAntennaDefinition(_configuredAntennaType);

            // Codes not found in the store, including an empty code, count as external.
            _configuredAntennaIsInternal = false;
            if (antDef != null)
            {
                _configuredAntennaIsInternal = (antDef.Value).Internal;
            }
        }

        #endregion
        public event EventHandler AntennaSettingsChanged;
    }
}
