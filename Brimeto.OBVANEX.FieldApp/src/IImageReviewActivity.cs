/*
 * Lets the hosting activity receive the user's replace-or-remove image choice.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Brimeto.OBVANEX.FieldApp
{
	public interface IImageReviewActivity
    {
		void OnResult(bool replaced);
	}
}
