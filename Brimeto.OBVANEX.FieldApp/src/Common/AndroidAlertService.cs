using System;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Shows alerts as dialogs over the foreground activity.
    /// </summary>
    public class AndroidAlertService : IAlertService
    {
        public void Show(string title, string message)
        {
            // CustomActivityBase.CurrentActivity must be set when this runs.
            var builder = Utility.CreateAlertDialogBuilder(CustomActivityBase.CurrentActivity);
            builder.SetTitle(title);
            builder.SetMessage(message);
            // The empty handler means OK only closes the dialog.
            builder.SetPositiveButton(TerraFlexStrings.Ok, (sender, e) => { });
            builder.Create().Show();
        }

        public void Confirm(string title, string message, Action<bool> callback)
        {
            var builder = Utility.CreateAlertDialogBuilder(CustomActivityBase.CurrentActivity);
            builder.SetTitle(title);
            builder.SetMessage(message);
            builder.SetPositiveButton(TerraFlexStrings.Yes, (sender, e) => callback(true));
            builder.SetNegativeButton(TerraFlexStrings.No, (sender, e) => callback(false));
            // Not cancelable, so the dialog closes only through Yes or No and the callback always
            // gets an answer.
            builder.SetCancelable(false);
            builder.Create().Show();
        }
    }
}
