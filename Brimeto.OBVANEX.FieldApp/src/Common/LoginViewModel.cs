using System;
using System.Net;
using Brimeto.MGISSDK.Utilities;
using GalaSoft.MvvmLight.Command;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Signs in with a user name and password; an empty or refused field is flagged as in error.
    /// </summary>
    public class LoginViewModel : ViewModelBaseEx
    {
        private string _message = string.Empty;

        public LoginViewModel()
        {
            LoginCommand = new RelayCommand(Login);
        }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool UserNameInError { get; private set; }

        public bool PasswordInError { get; private set; }

        /// <summary>
        /// Why the last sign-in failed; empty when it did not.
        /// </summary>
        public string Message
        {
            get { return _message; }
            private set { Set(() => Message, ref _message, value); }
        }

        public RelayCommand LoginCommand { get; private set; }

        private void Login()
        {
            // A user name of only spaces counts as empty; a password is checked only for being
            // empty.
            UserNameInError = string.IsNullOrWhiteSpace(UserName);
            PasswordInError = string.IsNullOrEmpty(Password);
            if (UserNameInError || PasswordInError)
            {
                // When both fields are empty, the user name message wins.
                Message = UserNameInError ? "Please enter your user name" : "Please enter your password";
                return;
            }

            try
            {
                // The name is sent trimmed; the password is sent as typed.
                ApplicationController.Instance.SignIn(UserName.Trim(), Password);
            }
            catch (ServiceException ex)
            {
                // Only a 401 flags the password. Other service errors show their own message and
                // clear the flag.
                bool refused = ex.StatusCode == HttpStatusCode.Unauthorized;
                PasswordInError = refused;
                Message = refused ? "Wrong user name or password" : ex.Message;
                return;
            }
            catch (Exception ex)
            {
                Log.Instance.Error("Sign-in failed", ex);
                Message = "The sign-in service can't be reached";
                return;
            }

            Message = string.Empty;
            // Cleared after a sign-in succeeds, so the view model no longer holds it.
            Password = null;
            ShowHome();
        }

        /// <summary>
        /// Where a sign-in leads.
        /// </summary>
        protected virtual void ShowHome()
        {
            ViewNavigator.ShowHome();
        }
    }
}
