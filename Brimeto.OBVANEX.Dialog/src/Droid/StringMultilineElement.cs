using Android.Content;
using Android.Graphics;
using Android.Text.Method;
using Android.Views;
using Android.Widget;

namespace Brimeto.OBVANEX.Dialog.Droid
{
	/// <summary>
	/// Multiline string element.
	/// </summary>
	public class StringMultilineElement : Element
	{
		protected TextView _label;
		protected TextView _textView;
		string _stringValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Brimeto.OBVANEX.Dialog.Droid.StringMultilineElement"/> class.
		/// </summary>
		/// <param name="caption">Caption.</param>
		public StringMultilineElement (string caption) : this (caption, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Brimeto.OBVANEX.Dialog.Droid.StringMultilineElement"/> class.
		/// </summary>
		/// <param name="caption">Caption.</param>
		/// <param name="value">Value.</param>
		public StringMultilineElement (string caption, string value) : base (caption, DroidResources.ElementLayout.MultilineString)
		{
			// Unlike the Value setter, this keeps null as given, so StringValue can still return
			// null until it is assigned.
			_stringValue = value;
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public override object Value {
			get {
				return StringValue;
			}
			set {
                // A null value is stored as an empty string, so clearing through Value never
                // leaves null behind. A non-string value throws InvalidCastException at the cast.
                if (value == null)
                {
                    StringValue = string.Empty;
                }
                else
                {
                    StringValue = (string)value;
                }
			}
		}
		/// <summary>
		/// Gets or sets the string value.
		/// </summary>
		/// <value>The string value.</value>
		public string StringValue {
			get {
				return _stringValue;
			}
			set {
				_stringValue = value;
				// The view may not exist yet. CreateView copies the stored text later, so values
				// set beforehand still appear.
				if (_textView != null) {
					_textView.Text = _stringValue;
				}
			}
		}

		/// <summary>
		/// Gets or sets the caption.
		/// </summary>
		/// <value>The caption.</value>
		public override string Caption
		{
			get {
				return base.Caption;
			}
			set
			{
				base.Caption = value;
				if (_label != null)
				{
					_label.Text = value;
				}
			}
		}

		/// <summary>
		/// Creates the view.
		/// </summary>
		/// <param name="context">Context.</param>
		public override void CreateView (Context context)
		{
			// The out parameters must fill both fields before their text is set below.
			View = DroidResources.LoadMultilineStringElementLayout(context, LayoutId, out _label, out _textView);
			_label.Text = Caption;
			_textView.Text = StringValue;
		}

		/// <summary>
		/// Raises the view nulled event.
		/// </summary>
		protected override void OnViewNulled ()
		{
			// Clearing these makes later setters update only the stored values, not widgets from a
			// discarded view.
			_label = null;
			_textView = null;
		}

		/// <summary>
		/// Releases all resources used by this <see cref="T:Brimeto.OBVANEX.Dialog.Droid.StringMultilineElement"/> object.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> disposing.</param>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				_label = null;
				_textView = null;
			}
		}
	}
}
