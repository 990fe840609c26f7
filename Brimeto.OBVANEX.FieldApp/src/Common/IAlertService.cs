using System;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Shows messages and yes/no questions to the user.
    /// </summary>
    public interface IAlertService
    {
        void Show(string title, string message);

        /// <summary>
        /// The callback gets true for Yes and false for No.
        /// </summary>
        void Confirm(string title, string message, Action<bool> callback);
    }
}
