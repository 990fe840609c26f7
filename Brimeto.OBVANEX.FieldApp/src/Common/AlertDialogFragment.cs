using Android.App;
using Android.Content;
using Android.OS;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// An alert shown as a dialog fragment; the button pressed goes to the activity's
    /// IAlertDialogOnClickListener with the tag the alert was shown under.
    /// </summary>
    public class AlertDialogFragment : DialogFragment
    {
        private string _title;
        private string _message;
        private string _positiveButton;
        private string _negativeButton;
        private string _neutralButton;

        /// <summary>
        /// The fragment starts blank; the setters return it so calls can be chained.
        /// </summary>
        public static AlertDialogFragment NewInstance()
        {
            return new AlertDialogFragment();
        }

        /// <summary>
        /// An alert with an OK button.
        /// </summary>
        public static void ShowAlert(Activity activity, string caption, string message)
        {
            // The alert is shown under the tag "alert", which a listening activity receives with
            // the click.
            NewInstance().SetTitle(caption).SetMessage(message).SetNeutralButton(TerraFlexStrings.Ok).Show(activity.FragmentManager, "alert");
        }

        public AlertDialogFragment SetTitle(string title)
        {
            _title = title;
            return this;
        }

        public AlertDialogFragment SetMessage(string message)
        {
            _message = message;
            return this;
        }

        public AlertDialogFragment SetPositiveButton(string text)
        {
            _positiveButton = text;
            return this;
        }

        public AlertDialogFragment SetNegativeButton(string text)
        {
            _negativeButton = text;
            return this;
        }

        public AlertDialogFragment SetNeutralButton(string text)
        {
            _neutralButton = text;
            return this;
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var builder = Utility.CreateAlertDialogBuilder(Activity);
            builder.SetTitle(_title);
            builder.SetMessage(_message);
            // A button is added only when its text was set; a null text leaves that button out.
            if (_positiveButton != null)
            {
                builder.SetPositiveButton(_positiveButton, (sender, e) => OnClick(DialogButtonType.Positive));
            }
            if (_negativeButton != null)
            {
                builder.SetNegativeButton(_negativeButton, (sender, e) => OnClick(DialogButtonType.Negative));
            }
            if (_neutralButton != null)
            {
                builder.SetNeutralButton(_neutralButton, (sender, e) => OnClick(DialogButtonType.Neutral));
            }
            return builder.Create();
        }

        private void OnClick(DialogButtonType buttonType)
        {
            // When the activity does not implement the listener, the click is ignored, and the
            // button still closes the dialog.
            var listener = Activity as IAlertDialogOnClickListener;
            if (listener != null)
            {
                listener.OnAlertDialogClick(Tag, buttonType);
            }
        }
    }
}
