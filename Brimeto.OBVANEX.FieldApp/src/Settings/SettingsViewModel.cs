using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.OBVANEX.Dialog.Droid;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The settings screen's elements: the antenna (its own screen), the receiver's correction source
    /// and RTX subscription, and the account group with the sign-in service's address (a debug option). The screen
    /// adds its own rows around these. Each screen gets new elements holding the stored values; Save
    /// stores what was changed.
    /// </summary>
    public class SettingsViewModel : ViewModelBaseEx
    {
        private static readonly RTCSourceType[] RealtimeSources = { RTCSourceType.None, RTCSourceType.SBAS };

        private List<Element> _elements;
        private StringElement _antennaElement;
        private ListElement _realtimeElement;
        private StringElement _rtxElement;
        private GroupElement _authenticationGroup;
        private EntryElement _serviceUrlElement;

        public IList<Element> Elements
        {
            get
            {
                if (_elements == null)
                {
                    CreateElements();
                }
                return _elements;
            }
        }

        /// <summary>
        /// Stores the values; the next screen gets new elements.
        /// </summary>
        public void Save()
        {
            if (_elements == null)
            {
                return;
            }
            var settings = SettingsManager.Instance;
            settings.RealtimeSource = _realtimeElement.Value as string;
            settings.ServiceUrl = _serviceUrlElement.StringValue;
            _elements = null;
        }

        /// <summary>
        /// Shows the antenna and height the antenna settings screen stored.
        /// </summary>
        public void UpdateAntennaSettingsElement()
        {
            var settings = SettingsManager.Instance;
            _antennaElement.Value = string.IsNullOrEmpty(settings.AntennaType) ? TerraFlexStrings.None
                : string.Format(CultureInfo.CurrentCulture, "{0}, {1:0.###} m", settings.AntennaType, settings.AntennaHeight);
        }

        /// <summary>
        /// The receiver's correction source and subscription apply to a receiver that takes
        /// corrections, not to the device's own location service.
        /// </summary>
        public void SetMobileConfigurationSelectionElementVisiblity()
        {
            var source = ApplicationController.Instance.PositionSource;
            bool receiver = source != null && source.SupportsRealTimeCorrections;
            _realtimeElement.Visible = receiver;
            _rtxElement.Visible = receiver;
            UpdateRows();
        }

        /// <summary>
        /// The sign-in service's address is a debug option: changing it ends the use of the session.
        /// </summary>
        public void SetAuthenticationGroupVisibility()
        {
            _authenticationGroup.Visible = SettingsManager.Instance.DebugOptionsEnabled;
            UpdateRows();
        }

        private void UpdateRows()
        {
            if (_authenticationGroup.DialogListFragment != null)
            {
                _authenticationGroup.DialogListFragment.SetElementViewVisibility();
            }
        }

        private void CreateElements()
        {
            var settings = SettingsManager.Instance;
            _antennaElement = new StringElement(TerraFlexStrings.AntennaSettings, string.Empty, (sender, e) => NavigationService.NavigateTo("AntennaSettingsView"));
            UpdateAntennaSettingsElement();

            string realtimeSource = string.IsNullOrEmpty(settings.RealtimeSource) ? RTCSourceType.None.ToString() : settings.RealtimeSource;
            _realtimeElement = new ListElement("Real-time corrections", realtimeSource,
                RealtimeSources.Select(s => s == RTCSourceType.None ? TerraFlexStrings.None : s.ToString()).ToList(),
                RealtimeSources.Select(s => (object)s.ToString()).ToList());
            _rtxElement = new StringElement(TerraFlexStrings.RtxSubscription, string.Empty, (sender, e) => NavigationService.NavigateTo("RtxSubscriptionView"));

            _authenticationGroup = new GroupElement("Account");
            _serviceUrlElement = new EntryElement("Service address", settings.ServiceUrl);
            _authenticationGroup.ChildElements.Add(_serviceUrlElement);

            _elements = new List<Element> { _antennaElement, _realtimeElement, _rtxElement, _authenticationGroup };
        }
    }
}
