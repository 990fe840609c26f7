using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The sign-in form of LoginViewFragment, signing in through FILoginViewModel.
    /// </summary>
    public class FILoginViewFragment : LoginViewFragment<FILoginViewModel>
    {
    }
}
