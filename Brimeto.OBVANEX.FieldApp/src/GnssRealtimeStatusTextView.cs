/*
 * A text view whose background colour shows whether something is in use: the "satisfied" colour
 * when true and the "not satisfied" colour when false.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Brimeto.OBVANEX.FieldApp
{
	public class GnssRealtimeStatusTextView : TextView
	{
		bool _isInUse;

		public GnssRealtimeStatusTextView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{

		}

		public bool IsInUse
		{
			get { return _isInUse; }
			set
			{
				_isInUse = value;
				var resource = _isInUse ? Resource.Color.StatusSatisfied : Resource.Color.StatusNotSatisfied;
				// The background changes only through this setter, so the default background stays
				// until IsInUse is first assigned.
				this.SetBackgroundResource(resource);
			}
		}
	}
}
