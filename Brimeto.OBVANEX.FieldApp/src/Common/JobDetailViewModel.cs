using GalaSoft.MvvmLight.Command;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The details of the job chosen in the job list, with its download.
    /// </summary>
    public class JobDetailViewModel : ViewModelBaseEx
    {
        private JobListItem _item;

        public JobDetailViewModel()
        {
            // Item must be set first. Download does nothing while the job downloads or once it is
            // downloaded.
            DownloadCommand = new RelayCommand(() => Item.Download());
        }

        public JobListItem Item
        {
            get { return _item; }
            set
            {
                // Unhooks the previous row so its changes stop reaching this view model. A null
                // value throws on the subscription below.
                if (_item != null)
                    _item.Changed -= Item_Changed;
                _item = value;
                _item.Changed += Item_Changed;
                // Raised at once so the screen shows the new row's download state.
                Item_Changed(this, System.EventArgs.Empty);
            }
        }

        public string Name
        {
            get { return Item.JobName; }
        }

        public string Status
        {
            get { return Item.JobStatus; }
        }

        public string Description
        {
            get { return Item.JobDescription; }
        }

        public bool RequiresDownload
        {
            get { return Item.JobRequiresDownload; }
        }

        /// <summary>
        /// "Downloading 40%" while the job downloads, else empty.
        /// </summary>
        public string Progress
        {
            get { return Item.ShowProgress ? string.Format("Downloading {0}%", Item.PercentDone) : string.Empty; }
        }

        public RelayCommand DownloadCommand { get; private set; }

        private void Item_Changed(object sender, System.EventArgs e)
        {
            RaisePropertyChanged(() => RequiresDownload);
            RaisePropertyChanged(() => Progress);
        }
    }
}
