using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
	/// Handles the result from draw image activity
	/// </summary>
	public interface IDrawActivity
	{
		/// <summary>
		/// Handler for the operation being cancelled.
		/// </summary>
		void OnCancel();

		/// <summary>
		/// Handler for the operation being completed Ok.
		/// </summary>
		/// <param name="intent">The intent containing the image.</param>
		void OnOk(Intent intent);
	}
}
