using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.FieldApp.Data;
using Brimeto.MGISSDK.Utilities;
using System.Collections.ObjectModel;
using Android.App;
using Android.SupportV13.App;
#if ARM_TEST
using Brimeto.OBVANEX.FieldApp.Atk;
#else
using Brimeto.Ssi.Core.Portable;
#endif

namespace Brimeto.OBVANEX.FieldApp
{
	public class JobListViewFragment : FragmentBase<JobListViewModel>, AdapterView.IOnItemClickListener
	{
		ListView _listView;

		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.joblist_layout, container, false);
			return view;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
            Log.Instance.Info("JobListView created");
			var noTasksAssigned = View.FindViewById<TextView>(Resource.Id.noTasksText);
			noTasksAssigned.Text = ViewModel.NoTasksAssigned;

			_listView = View.FindViewById<ListView>(Android.Resource.Id.List);
			_listView.Adapter = new JobListAdapter(Activity, ViewModel.JobList);

			_listView.FastScrollEnabled = true;
			_listView.OnItemClickListener = this;

			AddBinding(this.SetBinding(() => ViewModel.NoJobs, noTasksAssigned, () => noTasksAssigned.Visibility, BindingMode.Default)
				.ConvertSourceToTarget(Converters.BoolToVisibleOrGone));
		}

		public override void OnResume()
		{
			base.OnResume ();
			ScrollToTargetIndex ();
		}

		void ScrollToTargetIndex()
		{
			if (ViewModel.CurrentJobListItemIndex != -1)
			{
				_listView.SmoothScrollToPositionFromTop (ViewModel.CurrentJobListItemIndex, 0, 100);
				_listView.SetSelection (ViewModel.CurrentJobListItemIndex);
				ViewModel.CurrentJobListItemIndex = -1;
			}
		}

		public void OnItemClick(AdapterView parent, View view, int position, long id)
		{
			ViewModel.ItemSelectedCommand.Execute(ViewModel.JobList[position]);
		}

		class JobListAdapter : ObservableCollectionAdapter<JobListItem>
		{
			public JobListAdapter(Activity context, ObservableCollection<JobListItem> items)
				: base(context, items)
			{
			}

			public override int GetItemViewType(int position)
			{
				var jobListItem = this [position];
				return !jobListItem.Job.IsDefaultJob ? 1 : 0;
			}

			public override int ViewTypeCount { get { return 2; } }

			protected override int GetResourceId(int position)
			{
				var jobListItem = this [position];
				return !jobListItem.Job.IsDefaultJob ? Resource.Layout.joblist_row_item : Resource.Layout.defaultjoblist_row_item;
			}

			protected override void PrepareView(int position, JobListItem item, View view)
			{
				view.Activated = item.JobIsSelected;

				if (item.Job.IsDefaultJob)
				{
					PrepareDefaultJobView (item, view);	
					return;
				}

				PrepareStandardJobView (position, item, view);		
			}

			void PrepareDefaultJobView(JobListItem item, View view)
			{
				view.FindViewById<TextView>(Resource.Id.DefaultJobLabel).Text = item.JustCollectLabel;
				view.FindViewById<TextView>(Resource.Id.DefaultJobCaption).Text = item.DefaultJobDescription;
			}

			void PrepareStandardJobView(int position, JobListItem item, View view)
			{
				view.FindViewById<TextView>(Resource.Id.JobName).Text = item.JobName;
				view.FindViewById<TextView>(Resource.Id.JobStatus).Text = item.JobStatus;
				view.FindViewById<TextView>(Resource.Id.JobDescription).Text = item.JobDescription;

				var detail = view.FindViewById(Resource.Id.JobDetail);
				detail.Activated = item.JobIsSelected;
				detail.Tag = position;
				detail.Click -= HandleJobDetailClick;
				detail.Click += HandleJobDetailClick;

				var download = view.FindViewById(Resource.Id.DownloadButton);
				download.Visibility = item.JobRequiresDownload ? ViewStates.Visible : ViewStates.Gone;

				var progress = view.FindViewById<ProgressWheel>(Resource.Id.JobListProgressWheel);
				progress.Progress = item.PercentDone;
				progress.Visibility = item.ShowProgress ? ViewStates.Visible : ViewStates.Gone;

				var localFilesOnly = view.FindViewById(Resource.Id.LocalFilesOnly);
				localFilesOnly.Visibility = item.PendingDelete ? ViewStates.Visible : ViewStates.Gone;
			}

			void HandleJobDetailClick (object sender, EventArgs e)
			{
				int position = (int)((View)sender).Tag;
				var item = this[position];
				item.ItemDetailSelectedCommand.Execute(item);
			}
		}
	}
}
