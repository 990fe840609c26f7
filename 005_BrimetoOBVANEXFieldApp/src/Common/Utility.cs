using Android.App;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Helpers for dialogs and screen units.
    /// </summary>
    public static class Utility
    {
        public static AlertDialog.Builder CreateAlertDialogBuilder(Activity activity)
        {
            return new AlertDialog.Builder(activity, Resource.Style.MyAlertDialogStyle);
        }

        public static int ConvertDpToPixels(int dp)
        {
            return (int)(dp * Density + 0.5f);
        }

        public static int ConvertPixelsToDp(int pixels)
        {
            return (int)(pixels / Density + 0.5f);
        }

        private static float Density
        {
            get { return Application.Context.Resources.DisplayMetrics.Density; }
        }
    }
}
