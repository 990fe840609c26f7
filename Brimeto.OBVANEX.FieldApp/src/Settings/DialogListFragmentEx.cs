using Brimeto.OBVANEX.Dialog.Droid;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// A list of form elements bound to its view model (the settings screens).
    /// </summary>
    public class DialogListFragmentEx<T> : DialogListFragment where T : ViewModelBaseEx
    {
        public T ViewModel
        {
            get { return ViewModelLocator.Get<T>(); }
        }

        public IAlertService AlertService
        {
            get { return Services.Get<IAlertService>(); }
        }
    }
}
