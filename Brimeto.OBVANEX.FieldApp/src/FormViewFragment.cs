using Android.OS;
using Brimeto.OBVANEX.Dialog.Droid;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The form's elements, as rows of the element list.
    /// </summary>
    public class FormViewFragment : DialogListFragment
    {
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            AddElements(ViewModelLocator.Get<FormViewModel>().Elements);
        }
    }
}
