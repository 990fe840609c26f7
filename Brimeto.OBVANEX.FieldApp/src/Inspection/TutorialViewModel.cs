using System;
using GalaSoft.MvvmLight.Command;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The tutorial's buttons: Next turns the page (NextPage), Skip or Close leaves the tutorial.
    /// </summary>
    public class TutorialViewModel : ViewModelBaseEx
    {
        public TutorialViewModel()
        {
            NextCommand = new RelayCommand(() =>
            {
                if (NextPage != null)
                {
                    NextPage(this, EventArgs.Empty);
                }
            });
            CloseCommand = new RelayCommand(() => NavigationService.GoBack());
        }

        public event EventHandler NextPage;

        public RelayCommand NextCommand { get; private set; }

        public RelayCommand CloseCommand { get; private set; }
    }
}
