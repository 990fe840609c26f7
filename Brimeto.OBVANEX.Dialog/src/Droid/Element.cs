/*
 * Base class for one row of an Android dialog list: a subclass builds its view in CreateView, and
 * assigning View builds a ResourceHelper from that view's context, finds the left and right
 * highlight views and the read-only text colour, then repaints. The Active, InError, Collapsed and
 * ReadOnly flags drive SetElementColors and UpdateViewLayout, which choose the label text colour,
 * background drawable and highlight bar colour by resource name. Setting View to null drops the
 * ResourceHelper and calls OnViewNulled. Caption and Required keep an attached Label's text and
 * weight in step, and the Active setter raises Activated or Deactivated.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Brimeto.OBVANEX.Dialog.Droid
{
	public abstract class Element : Java.Lang.Object, IDisposable {
		#region Private Fields
		private View _view;
		private int _pageIndex = -1;
		private int _groupIndex = -1;
		private bool _visible = true;
		private bool _active;
		private bool _required;
		private bool _readOnly;
		private bool _collapsed;
		private bool _inError;
		private View _leftHighlight;
		private View _rightHighlight;
		private TextView _label;
		private string _caption;
		private Element _parentElement;
		private Color _readonlyTextColor;
		#endregion

		#region Public Fields

		protected ResourceHelper _resourceHelper;

		public Element NextElement { get; set; }

		public DialogListFragment DialogListFragment { get; set; }

		/// <summary>
		/// Click is a plain delegate field rather than an event, so any holder can replace or
		/// invoke it directly.
		/// </summary>
		public EventHandler Click;

		public event EventHandler ValueChanged;

		public event EventHandler Activated;

		public event EventHandler Deactivated;
		#endregion

		#region Abstract Functions

		public abstract void CreateView(Context context);

		#endregion

		#region Events

		public virtual void OnViewClicked() {
		}

		protected virtual void OnViewNulled() {
		}

		public virtual void OnValueChanged() {
			if (ValueChanged != null) {
				ValueChanged(this, EventArgs.Empty);
			}
		}

		public virtual void OnActivated() {
			if (Activated != null) {
				Activated(this, EventArgs.Empty);
			}
		}

		public virtual void OnDeactivated() {
			if (Deactivated != null) {
				Deactivated(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Element Functions

		/// <summary>
		/// DialogListFragment must be assigned first, or this throws a NullReferenceException.
		/// </summary>
		public void ScrollElementIntoView() {
			DialogListFragment.ScrollElementIntoViewPort(this);
		}
		#endregion

		#region Private Functions

		/// <summary>
		/// The colour only shows when a highlight is visible, so an inactive element in error gets
		/// red, and an active one gets dark blue even when it is also in error.
		/// </summary>
		private Color HighlightColor() {
			if (!Active) {
				return Color.Red;
			}

			return _resourceHelper.GetColor("brimeto_dark_blue");
		}

		/// <summary>
		/// Colours are set before the resource check because SetElementColors does nothing without
		/// a view. The early return skips highlight updates until a view has been attached.
		/// </summary>
		private void UpdateViewLayout() {
			SetElementColors();

			if (View != null) {
				View.RequestLayout();
			}

			if (_resourceHelper == null) {
				return;
			}

			Color highlightColor = HighlightColor();

			// Example: InError true and Active false makes both bars visible in red; both false
			// hides them.
			bool highlight = InError || Active;

			if (_leftHighlight != null) {
				_leftHighlight.Visibility = highlight ? ViewStates.Visible : ViewStates.Invisible;
				_leftHighlight.SetBackgroundColor(highlightColor);
			}

			if (_rightHighlight != null) {
				_rightHighlight.Visibility = highlight ? ViewStates.Visible : ViewStates.Invisible;
				_rightHighlight.SetBackgroundColor(highlightColor);
			}
		}

		/// <summary>
		/// This reads _resourceHelper, so it only works once a view has been assigned.
		/// </summary>
		public virtual Color TextColor {
			get {
				if (Active) {
					return _resourceHelper.GetColor("dialoglist_selected_label_textcolor");
				}
				else {
					return _resourceHelper.GetColor("dialoglist_label_textcolor");
				}
			}
		}
		#endregion

		#region Properties

		public View View {
			get {
				return _view;
			}

			set {
				_view = value;

				// Clearing the view also clears the helper, which makes later repaints skip their
				// resource lookups.
				if (_view == null) {
					_resourceHelper = null;

					OnViewNulled();
				}
				else {
					_resourceHelper = new ResourceHelper(View.Context);

					// Either lookup can come back null if the layout lacks that view, which the
					// null checks in UpdateViewLayout and ShowConditionalHighlight allow for.
					_leftHighlight = _view.FindViewById<View>(_resourceHelper.GetViewId("dialog_LeftHighlight"));
					_rightHighlight = _view.FindViewById<View>(_resourceHelper.GetViewId("dialog_RightHighlight"));
					_readonlyTextColor = _resourceHelper.GetColor("dialoglist_readonly_textcolor");

					// Repaints the new view to match the flags already set on the element.
					UpdateViewLayout();
				}
			}
		}

		public Element ParentElement {
			get {
				return _parentElement;
			}

			set {
				_parentElement = value;
			}
		}

		public bool IsPositionElement { get; set; }

		public bool IsMeasurement { get; set; }

        public int PageIndex {
            get {
                return _pageIndex;
            }

            set {
                _pageIndex = value;
            }
        }

        public int GroupIndex {
            get {
                return _groupIndex;
            }

            set {
                _groupIndex = value;
            }
        }

        public TextView Label
        {
            get
            {
                return _label;
            }

            set
            {
                _label = value;

                // A null value throws here, and SetLabelFontWeight may clear InError when the
                // element is not required.
                _label.Text = Caption;

                SetLabelFontWeight(_label);
            }
        }

        public virtual string Caption
        {
            get
            {
                return _caption;
            }

            set
            {
                _caption = value;

                if (_label != null)
                {
                    _label.Text = value;
                }
            }
        }

		/// <summary>
		/// The base element has no value: it returns null and ignores assignments unless a subclass
		/// overrides them.
		/// </summary>
		public virtual Object Value {
			get {
				return null;
			}

			set {

			}
		}

		/// <summary>
		/// Only the flag is stored here; no view visibility is changed.
		/// </summary>
		public virtual bool Visible {
			get {
				return _visible;
			}

			set {
				_visible = value;
			}
		}

		public bool Required {
			get {
				return _required;
			}

			set {
				_required = value;

				if (_label != null) {
					SetLabelFontWeight(_label);
				}
			}
		}

		public virtual bool Collapsed {
			get {
				return _collapsed;
			}

			set {
				_collapsed = value;

				SetElementColors();
			}
		}

		public virtual bool ReadOnly {
			get {
				return _readOnly;
			}

			set {
				_readOnly = value;

				SetElementColors();
			}
		}

		public bool IsValueEditedManually { get; set; }

		protected virtual void SetElementColors() {

			if (View != null) {
				View mainView = View.FindViewById(_resourceHelper.GetViewId("dialog_MainView"));
				TextView labelCaption = (TextView)View.FindViewById(_resourceHelper.GetViewId("dialog_LabelField"));

				if (labelCaption != null) {
					labelCaption.SetTextColor(TextColor);
				}

				if (mainView != null) {
					// Example: Collapsed or ReadOnly on a non-position element gives the read-only
					// border and returns, overriding the highlight border. A position element
					// falls through to the normal or highlight border.
					string borderDrawable = Active || InError ? "dialog_backgroundborder_highlight" : "dialog_backgroundborder";

					if (Collapsed || ReadOnly) {
						if (IsPositionElement == false) {
							mainView.SetBackgroundResource(_resourceHelper.GetDrawableId("dialog_readonly_backgroundborder"));
							return;
						}
					}

					mainView.SetBackgroundResource(_resourceHelper.GetDrawableId(borderDrawable));
				}
			}
		}

		public bool Active {
			get {
				return _active;
			}

			set {
				_active = value;

				// Activated or Deactivated is raised on every assignment, even when the value is
				// unchanged.
				if (value) {
					OnActivated();
				}
				else {
					OnDeactivated();
				}
				UpdateViewLayout();
			}
		}

		public virtual bool InError {
			get {
				return _inError;
			}

			set {
				// Unlike Active, this only repaints when the value actually changes.
				if (_inError != value) {
					_inError = value;

					UpdateViewLayout();
				}
			}

		}

		public bool IsInGroup { get; set; }

		public Object Tag { get; set; }

		public int LayoutId { get; set; }
		#endregion

        #region Constructors

        public Element(string caption, int layoutId)
		{
			// Caption is virtual, so a subclass override runs here before the subclass constructor
			// body. No Label exists yet, so only the text is stored.
			Caption = caption;
			LayoutId = layoutId;
		}

		public Element(string caption, DroidResources.ElementLayout layout)
			: this(caption, (int)layout)
		{
		}

		public Element(string caption, LayoutElementId layoutId)
			: this(caption, (int)layoutId)
		{
		}

		/// <summary>
		/// The green bars stay until the next UpdateViewLayout, which resets their visibility and
		/// colour from Active and InError.
		/// </summary>
		public void ShowConditionalHighlight()
		{
			Color conditionalHighlightColor = Color.Green;

            if (_leftHighlight != null)
            {
                _leftHighlight.Visibility = ViewStates.Visible;
                _leftHighlight.SetBackgroundColor(conditionalHighlightColor);
            }

            if (_rightHighlight != null)
            {
                _rightHighlight.Visibility = ViewStates.Visible;
                _rightHighlight.SetBackgroundColor(conditionalHighlightColor);
            }
        }

		protected void SetLabelFontWeight(TextView label)
		{
			if (Required)
			{
				label.SetTypeface(null, TypefaceStyle.Bold);
			}
			else
			{
                label.SetTypeface(null, TypefaceStyle.Normal);

                // Making a label non-required also clears any error state, which repaints the
                // element if it was in error.
                InError = false;
			}
		}

		protected void SetTextReadOnlyColor(TextView text, Color originalColor)
		{
			// _readonlyTextColor keeps its default value until a view has been assigned.
			if(ReadOnly)
			{
				text.SetTextColor(_readonlyTextColor);
			}
			else
			{
				text.SetTextColor(originalColor);
			}
		}

		protected void SetTextStyle(TextView text, TypefaceStyle? style)
		{
            // A null style falls back to the enum default, TypefaceStyle.Normal.
            text.SetTypeface(null, style.GetValueOrDefault());
        }
        #endregion
    }
}
