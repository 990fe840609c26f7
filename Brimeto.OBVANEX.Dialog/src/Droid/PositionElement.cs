/*
 * The status line for a measurement: geometry type text and icon, a colored status banner, the
 * collected accuracy, and a GNSS item with a state button and accuracy label. Each setter stores
 * its value in a field and writes it to the view only if that view exists. CreateView copies all
 * stored values into the new views, so values may be set before or after the view is built. The
 * GNSS click handler is attached only in CreateView, so it must be assigned through
 * GnssItemDelegate first. Value always reads null and ignores writes.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    /// <summary>
    /// Position element contains the status line for the measurement
    /// </summary>
    public class PositionElement : Element
    {
        #region Fields

        private string _geometryStatusText = string.Empty;
        private Drawable _drawable;
        private string _geometryType = string.Empty;
        private bool _geometryIsValid = true;
        private TextView _geometryTypeView;
        private TextView _collectedAccuracyTextView;
        private TextView _statusTextView;
        private ImageView _geometryTypeImageView;
        private ImageButton _gnssStateButton;
        private TextView _gnssAccuracyLabel;
        /// <summary>
        /// "?" is shown until GnssAccuracyText is set.
        /// </summary>
        private string _gnssAccuracyText = "?";
        private LinearLayout _gnssItem;
        private LinearLayout _statusLayout;
        /// <summary>
        /// Subscribed to the GNSS item's Click only when the view is created; assigning it
        /// afterwards does not reach an existing view.
        /// </summary>
        private EventHandler _gnssItemEventHandler;
        private string _accuracyText;
        private string _statusText;

        #endregion

        public PositionElement()
            : base("", DroidResources.ElementLayout.positionelement)
        {
            IsPositionElement = true;
        }

        /// <summary>
        /// Null until CreateView, and null again after OnViewNulled.
        /// </summary>
        public ImageButton GnssStateButton
        {
            get
            {
                return _gnssStateButton;
            }
        }

        public string GnssAccuracyText
        {
            set
            {
                _gnssAccuracyText = value;
                if (_gnssAccuracyLabel != null)
                {
                    _gnssAccuracyLabel.Text = value;
                }
            }
        }

        public TextView GnssAccuracyTextView
        {
            get
            {
                return _gnssAccuracyLabel;
            }
        }

        public string AccuracyText
        {
            set
            {
                _accuracyText = value;
                if (_collectedAccuracyTextView != null)
                {
                    _collectedAccuracyTextView.Text = value;
                }
            }
        }

        public string StatusText
        {
            set
            {
                _statusText = value;
                if (_statusTextView != null)
                {
                    _statusTextView.Text = value;
                }
            }
        }

        public override object Value
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public string GeometryType
        {
            get
            {
                return _geometryType;
            }
            set
            {
                _geometryType = value;
                if (_geometryTypeView != null)
                {
                    _geometryTypeView.Text = this._geometryType;
                }
            }
        }

        public bool GeometryIsValid
        {
            get
            {
                return _geometryIsValid;
            }
            set
            {
                _geometryIsValid = value;
                SetColors();
            }
        }

        public Drawable Drawable
        {
            get
            {
                return _drawable;
            }
            set
            {
                _drawable = value;
                if (_geometryTypeImageView != null)
                {
                    _geometryTypeImageView.SetImageDrawable(this._drawable);
                }
            }
        }

        public override void CreateView(Context context)
        {
            View = DroidResources.LoadPositionElementLayout(context, LayoutId, out _geometryTypeView, out _statusTextView, out _geometryTypeImageView, out _gnssStateButton,
                                                                out _gnssAccuracyLabel, out _collectedAccuracyTextView, out _gnssItem, out _statusLayout);

            // Replays the values stored before the view existed into the new views.
            _statusTextView.Text = _statusText;
            _collectedAccuracyTextView.Text = _accuracyText;
            _geometryTypeView.Text = _geometryType;
            // Applies the banner colors, which needs the status views loaded just above.
            SetColors();
            _geometryTypeImageView.SetImageDrawable(_drawable);
            _gnssAccuracyLabel.Text = _gnssAccuracyText;
            _gnssItem.Click += _gnssItemEventHandler;
        }

        public EventHandler GnssItemDelegate
        {
            set { _gnssItemEventHandler = value; }
        }

        public LinearLayout GnssItem
        {
            get { return _gnssItem; }
        }

        protected override void SetElementColors()
        {
            // The base colors are applied first, then the geometry type text takes the element's
            // text color.
            base.SetElementColors();
            if (_geometryTypeView != null)
            {
                _geometryTypeView.SetTextColor(TextColor);
            }
        }

        protected override void OnViewNulled()
        {
            // The status text, accuracy, GNSS item and status layout references are kept here,
            // which is why SetColors also checks View.
            _geometryTypeView = null;
            _geometryTypeImageView = null;
            _gnssStateButton = null;
            _gnssAccuracyLabel = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _geometryTypeView = null;
                _geometryTypeImageView = null;
                _gnssStateButton = null;
                _gnssAccuracyLabel = null;
                _drawable = null;
            }
        }

        private void SetColors()
        {
            if (_statusLayout != null && View != null)
            {
                // Valid geometry gives a dark blue banner with white text; invalid geometry gives
                // a light gray banner with the selected-label text color.
                if (_geometryIsValid)
                {
                    _statusLayout.SetBackgroundColor(_resourceHelper.GetColor("brimeto_dark_blue"));
                    _statusTextView.SetTextColor(_resourceHelper.GetColor("brimeto_white"));
                }
                else
                {
                    _statusLayout.SetBackgroundColor(_resourceHelper.GetColor("brimeto_light_gray"));
                    _statusTextView.SetTextColor(_resourceHelper.GetColor("dialoglist_selected_label_textcolor"));
                }
            }
        }
    }
}
