/*
 * Members a map view fragment exposes for closing, cancelling, saving, alert dialog clicks and URL
 * loading.
 */
using Android.Content;

namespace Brimeto.OBVANEX.FieldApp
{
	public interface ILeafletMapViewFragment
	{
        bool IsClosing { get; set; }
        void OnAlertDialogClick (string tag, DialogButtonType buttonType);
        bool Cancel ();
        void OnSave ();
        bool ShouldOverrideUrlLoading (string url);
    }
}
