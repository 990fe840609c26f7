using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.OBVANEX.Dialog.Droid;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The RTX correction subscriptions the connected receiver reports: one row per subscription
    /// type with its start and end dates, or a row saying there is none. The rows follow the
    /// receiver's reports; VisibilityUpdated asks the screen to show the change.
    /// </summary>
    public class RtxSubscriptionViewModel : ViewModelBaseEx
    {
        private readonly List<StringElement> _rows = new List<StringElement>();
        private StringElement _noneElement;
        private BranelorPositionSource _source;

        public RtxSubscriptionViewModel()
        {
            ApplicationController.Instance.PositionSourceChanged += (sender, e) => WatchPositionSource();
            WatchPositionSource();
        }

        public event Action VisibilityUpdated;

        /// <summary>
        /// New rows for a screen being opened: one per RTX type, shown when the receiver reports it.
        /// </summary>
        public IList<Element> Elements
        {
            get
            {
                _rows.Clear();
                foreach (RTXType type in Enum.GetValues(typeof(RTXType)))
                {
                    if (type != RTXType.None)
                    {
                        _rows.Add(new StringElement(type.ToString(), string.Empty) { Tag = type, ReadOnly = true });
                    }
                }
                _noneElement = new StringElement("No RTX subscription reported", string.Empty) { ReadOnly = true };
                UpdateRows();
                return _rows.Cast<Element>().Concat(new Element[] { _noneElement }).ToList();
            }
        }

        private void WatchPositionSource()
        {
            if (_source != null)
            {
                _source.RtxSubscriptionsChanged -= OnRtxSubscriptionsChanged;
                _source.ConnectionStateChanged -= OnConnectionStateChanged;
            }
            _source = ApplicationController.Instance.PositionSource as BranelorPositionSource;
            if (_source != null)
            {
                _source.RtxSubscriptionsChanged += OnRtxSubscriptionsChanged;
                _source.ConnectionStateChanged += OnConnectionStateChanged;
            }
            OnRtxSubscriptionsChanged(this, EventArgs.Empty);
        }

        private void OnConnectionStateChanged(Brimeto.MGISSDK.Positions.ConnectionState connectionState)
        {
            OnRtxSubscriptionsChanged(this, EventArgs.Empty);
        }

        private void OnRtxSubscriptionsChanged(object sender, EventArgs e)
        {
            if (_noneElement == null)
            {
                return;
            }
            UpdateRows();
            if (VisibilityUpdated != null)
            {
                VisibilityUpdated();
            }
        }

        /// <summary>
        /// A subscription the receiver reports with no dates is not one it holds.
        /// </summary>
        private void UpdateRows()
        {
            var subscriptions = _source == null || !_source.IsConnected
                ? new Dictionary<RTXType, IRTCStatusRTXSubscription>()
                : _source.RtxSubscriptions;
            bool any = false;
            foreach (var row in _rows)
            {
                IRTCStatusRTXSubscription subscription;
                bool held = subscriptions.TryGetValue((RTXType)row.Tag, out subscription) && subscription.EndDate.HasValue;
                row.Visible = held;
                row.Value = held ? string.Format(CultureInfo.CurrentCulture, "{0:d} to {1:d}", subscription.StartDate, subscription.EndDate) : string.Empty;
                any |= held;
            }
            _noneElement.Visible = !any;
        }
    }
}
