/*
 * Text view for a sync text that hides itself when the value is empty.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.Graphics.Drawables;

namespace Brimeto.OBVANEX.FieldApp
{
	public class FISyncTextView : TextView
	{
		public FISyncTextView(Context context, IAttributeSet attrs)
			 : base(context, attrs)
		{ }

		public string SyncText
		{
			get
			{
				return Text;
			}
			set
			{
				// A null or empty value stores "0" but hides the view.
				if (string.IsNullOrEmpty(value))
				{
					Text = "0";
					// Invisible, unlike Gone, keeps the view's space in the layout.
					Visibility = ViewStates.Invisible;
					return;
				}

				Text = value;
				Visibility = ViewStates.Visible;
			}
		}
	}
}
