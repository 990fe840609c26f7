using Android.OS;
using Android.Views;
using Android.Widget;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The plain LoginViewModel form of the fragment. The generic one lets a screen reuse this form
    /// with a view model derived from LoginViewModel.
    /// </summary>
    public class LoginViewFragment : LoginViewFragment<LoginViewModel>
    {
    }

    /// <summary>
    /// The sign-in form: user name (filled with the last one used), password and the Login button.
    /// </summary>
    public class LoginViewFragment<T> : FragmentBase<T> where T : LoginViewModel
    {
        private LoginEditText _userName;
        private LoginEditText _password;
        private TextView _message;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.LoginViewFragment, container, false);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            _userName = View.FindViewById<LoginEditText>(Resource.Id.login_user);
            _password = View.FindViewById<LoginEditText>(Resource.Id.login_password);
            _message = View.FindViewById<TextView>(Resource.Id.login_message);

            // Only the user name is prefilled; the password field is left as it is.
            _userName.Text = SettingsManager.Instance.LastIndentificationText;
            // Cleared each time the view is set up, so the message of an earlier failed sign-in
            // does not show.
            _message.Text = string.Empty;
            SetTextViewText(Resource.Id.login_button, TerraFlexStrings.Login);
            View.FindViewById<Button>(Resource.Id.login_button).Click += (sender, e) => Login();
        }

        private void Login()
        {
            // The fields are not bound, so they are copied into the view model right before the
            // command runs; the command sees only these values.
            ViewModel.UserName = _userName.Text;
            ViewModel.Password = _password.Text;
            ViewModel.LoginCommand.Execute(null);

            // The user name is flagged last, so it takes the focus when both fields are wrong.
            _password.InError = ViewModel.PasswordInError;
            _userName.InError = ViewModel.UserNameInError;
            // The message shown is whatever the command left in the view model, and it is empty
            // after a clean sign-in only if the command clears it.
            _message.Text = ViewModel.Message;
        }
    }
}
