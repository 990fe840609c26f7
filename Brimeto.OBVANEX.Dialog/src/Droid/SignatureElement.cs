/*
 * Shows one signature thumbnail under a caption label and collapses the image row when there is no
 * bitmap. The Item setter loads the thumbnail from the shared cache unless the item still needs
 * downloading, and applies it at once if the view exists. CreateView builds the layout later and
 * swaps in a static placeholder for pending downloads. ImageDownloaded reloads the thumbnail once
 * the file is available. Both paths raise OnViewResize after updating a live view, because showing
 * or collapsing the image changes the element's height.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TerraFlex.Resources;
using AView = Android.Views.View;
using Brimeto.OBVANEX.Dialog.Common;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    public class SignatureElement : Element
    {
        #region Fields

        private ImageElementItem _item;
        private Bitmap _bitmap;
        private View _underlineView;
        private ImageView _imageView;
        private View _spacingView;
        private TextView _label;
        #endregion

        /// <summary>
        /// Placeholder for items still awaiting download; if it is left null, a pending item shows
        /// nothing, since SetVisibilities collapses the row for a null bitmap.
        /// </summary>
        public static Bitmap DownloadingPhotoBitmap { get; set; }

        public ImageElementItem Item
        {
            get { return _item; }
            set
            {
                _item = value;
                // While a download is pending the bitmap stays null, and CreateView swaps in the
                // placeholder instead.
                _bitmap = null;
                if (Item != null)
                {
                    if (!Item.ImageNeedsDownloading)
                    {
                        _bitmap = ThumbnailCache.Instance.GetThumbnail(ThumbnailType.Signature, _item.FileName);
                    }
                }
                // If the view does not exist yet, only the state is stored; CreateView applies it
                // later.
                if (_imageView != null)
                {
                    _imageView.SetImageBitmap(_bitmap);
                    SetVisibilities();
                    if (OnViewResize != null)
                    {
                        OnViewResize(this, EventArgs.Empty);
                    }
                }
                // Raised even when no view exists yet, including during construction.
                OnValueChanged();
            }
        }
        /// <summary>
        /// Raised only after a live view has been updated, so the host can re-measure a row whose
        /// height depends on image visibility.
        /// </summary>
        public event EventHandler OnViewResize;

        public SignatureElement(string caption, ImageElementItem item) : base(caption, DroidResources.ElementLayout.signatureelement)
        {
            // Runs through the setter, so the thumbnail is loaded now; _imageView is still null,
            // so no view update or resize event happens here.
            Item = item;
        }

        public override void CreateView(Context context)
        {
            this.View = DroidResources.LoadSignatureElementLayout(context, LayoutId, out _label, out _underlineView, out _imageView, out _spacingView);
            Label = _label;
            if (Item != null)
            {
                // If no download is needed, the thumbnail already loaded by the Item setter is
                // kept.
                _bitmap = Item.ImageNeedsDownloading ? DownloadingPhotoBitmap : _bitmap;
            }
            _imageView.SetImageBitmap(_bitmap);
            SetVisibilities();
            SetTextReadOnlyColor(_label, _resourceHelper.GetColor("dialoglist_label_textcolor"));
        }

        public void ImageDownloaded()
        {
            // Assumes Item was set; a null item throws here.
            _bitmap = ThumbnailCache.Instance.GetThumbnail(ThumbnailType.Signature, _item.FileName);
            // Without a view, the new thumbnail is only stored; CreateView still replaces it with
            // the placeholder if Item.ImageNeedsDownloading is true by then.
            if (_imageView != null)
            {
                _imageView.SetImageBitmap(_bitmap);
                SetVisibilities();
                if (OnViewResize != null)
                {
                    OnViewResize(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// _label is kept, which is why the ReadOnly setter also checks View before recolouring it.
        /// </summary>
        protected override void OnViewNulled()
        {
            _underlineView = null;
            _imageView = null;
            _spacingView = null;
        }

        private void SetVisibilities()
        {
            // With no bitmap, the image and its separators collapse so no empty frame is left.
            if (_bitmap == null)
            {
                _underlineView.Visibility = ViewStates.Gone;
                _imageView.Visibility = ViewStates.Gone;
                _spacingView.Visibility = ViewStates.Gone;
            }
            else
            {
                _underlineView.Visibility = ViewStates.Visible;
                _imageView.Visibility = ViewStates.Visible;
                _spacingView.Visibility = ViewStates.Visible;
            }
            // Dereferences View, so this is only reached on paths where CreateView has already
            // run.
            View.RequestLayout();
        }

        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
                if (_label != null && View != null)
                {
                    SetTextReadOnlyColor(_label, _resourceHelper.GetColor("dialoglist_label_textcolor"));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _underlineView = null;
                _imageView = null;
                _spacingView = null;
            }
        }
    }
}
