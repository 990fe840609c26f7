namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Signs in as LoginViewModel does; the inspection home follows, with the tutorial shown over it.
    /// </summary>
    public class FILoginViewModel : LoginViewModel
    {
        protected override void ShowHome()
        {
            base.ShowHome();
            NavigationService.NavigateTo("TutorialView");
        }
    }
}
