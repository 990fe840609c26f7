using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The antenna the receiver uses (from the antenna definitions of 001's AntennaStore), where its
    /// height is measured to, and the height. Saved in the settings and given to the position source
    /// in use, which adjusts the positions' heights by it.
    /// </summary>
    public class AntennaSettingsViewModel : ViewModelBaseEx
    {
        /// <summary>
        /// The highest antenna height accepted, in metres.
        /// </summary>
        public const double MaximumAntennaHeight = 100.0;

        private readonly IList<AntennaDefinition> _antennas;
        private ListElement _antennaElement;
        private ListElement _methodElement;
        private EntryElement _heightElement;

        public AntennaSettingsViewModel()
        {
            _antennas = new AntennaStore().GetAntennaDefinitionsForReceiver(null);
        }

        public event EventHandler<ElementValueChangedEventArgs> ElementChanged;

        /// <summary>
        /// New elements holding the stored settings, for a screen being opened.
        /// </summary>
        public IList<Element> Elements
        {
            get
            {
                CreateElements();
                return new List<Element> { _antennaElement, _methodElement, _heightElement };
            }
        }

        private void CreateElements()
        {
            var settings = SettingsManager.Instance;

            _antennaElement = new ListElement("Antenna type", settings.AntennaType,
                _antennas.Select(a => a.DisplayName ?? a.Name).ToList(), _antennas.Select(a => (object)a.CharCode).ToList());
            _methodElement = new ListElement("Measured to", settings.AntennaMeasurementMethod, new List<string>(), new List<object>());
            UpdateMethodChoices(settings.AntennaMeasurementMethod);
            _heightElement = new EntryElement("Antenna height (m)", settings.AntennaHeight.ToString(CultureInfo.CurrentCulture));

            _antennaElement.ValueChanged += (sender, e) =>
            {
                UpdateMethodChoices("0");
                OnElementChanged(_antennaElement);
            };
            _methodElement.ValueChanged += (sender, e) => OnElementChanged(_methodElement);
            _heightElement.ValueChanged += (sender, e) => OnElementChanged(_heightElement);
        }

        /// <summary>
        /// The antenna settings kept in the settings, for a position source.
        /// </summary>
        public static AntennaSettings CreateAntennaSettings()
        {
            var settings = SettingsManager.Instance;
            var antennaSettings = new AntennaSettings();
            antennaSettings.AntennaType = settings.AntennaType;
            antennaSettings.MeasurementMethod = settings.AntennaMeasurementMethod;
            antennaSettings.AntennaHeight = settings.AntennaHeight;
            return antennaSettings;
        }

        /// <summary>
        /// The entered height is a number of metres from 0 to MaximumAntennaHeight.
        /// </summary>
        public bool IsValidAntennaHeight(out string errorMessage)
        {
            double height;
            if (!double.TryParse(_heightElement.StringValue, NumberStyles.Float, CultureInfo.CurrentCulture, out height))
            {
                errorMessage = string.Format("\"{0}\" is not a number. Enter the antenna height in metres.", _heightElement.StringValue);
                return false;
            }
            if (height < 0 || height > MaximumAntennaHeight)
            {
                errorMessage = string.Format(CultureInfo.CurrentCulture, "The antenna height must be from 0 to {0} m.", MaximumAntennaHeight);
                return false;
            }
            errorMessage = null;
            return true;
        }

        /// <summary>
        /// Stores the settings and applies them to the position source in use. Call only with a
        /// valid height.
        /// </summary>
        public void Save()
        {
            var settings = SettingsManager.Instance;
            settings.AntennaType = _antennaElement.Value as string;
            settings.AntennaMeasurementMethod = _methodElement.Value as string;
            settings.AntennaHeight = double.Parse(_heightElement.StringValue, NumberStyles.Float, CultureInfo.CurrentCulture);

            var positionSource = ApplicationController.Instance.PositionSource;
            if (positionSource != null)
            {
                positionSource.AntennaSettings = CreateAntennaSettings();
            }
        }

        private void UpdateMethodChoices(string method)
        {
            var antenna = _antennas.FirstOrDefault(a => a.CharCode == (_antennaElement.Value as string));
            var methods = antenna.MeasurementMethods ?? new MeasurementMethod[0];
            _methodElement.UpdateChoices(methods.Select(m => m.Name).ToList(),
                Enumerable.Range(0, methods.Length).Select(i => (object)i.ToString(CultureInfo.InvariantCulture)).ToList(),
                method);
        }

        private void OnElementChanged(Element element)
        {
            if (ElementChanged != null)
            {
                ElementChanged(this, new ElementValueChangedEventArgs(element));
            }
        }
    }
}
