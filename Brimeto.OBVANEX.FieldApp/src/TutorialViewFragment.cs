/*
 * Hosts the tutorial pager: a ViewPager filled by TutorialPagerAdapter, a circle indicator bound
 * to it, and Skip and Next buttons that execute the view model's CloseCommand and NextCommand.
 * NextPage events from the view model move the pager forward one page. The indicator forwards page
 * changes back to this fragment, and on the last page the fragment relabels Skip as Close and
 * hides Next. OnCreateView must run before OnActivityCreated, because the NextPage handler reads
 * the pager that OnCreateView sets.
 */
using Android.App;
using Android.OS;
using Android.Support.V13.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using System;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;
using ViewPagerIndicator;

namespace Brimeto.OBVANEX.FieldApp
{
	public class TutorialViewFragment : FragmentBase<TutorialViewModel>, ViewPager.IOnPageChangeListener

	{
		private ViewPager _viewPager;
		private CirclePageIndicator _pageIndicator;

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.FragmentTutorial, container, false);

			// Locate the ViewPager in the layout
			_viewPager = view.FindViewById<ViewPager> (Resource.Id.tutorial_pager);

			// Binds the Adapter to the ViewPager
			_viewPager.Adapter = new TutorialPagerAdapter (FragmentManager);

			_pageIndicator = view.FindViewById<CirclePageIndicator> (Resource.Id.indicator);
			_pageIndicator.SetViewPager (_viewPager);
			// The indicator is bound to the pager, so page-change events reach this fragment
			// forwarded by the indicator rather than directly from the pager.
			_pageIndicator.SetOnPageChangeListener (this);
			_pageIndicator.SetSnap (true);
			var skipButton = view.FindViewById<Button> (Resource.Id.tutorial_skip);
			skipButton.Text = TerraFlexStrings.Skip;
			// Skip only executes the view model command; the fragment itself closes nothing.
			skipButton.Click += (sender, e) => ViewModel.CloseCommand.Execute (null);
			var nextButton = view.FindViewById<Button> (Resource.Id.tutorial_next);
			nextButton.Text = TerraFlexStrings.Next;
			nextButton.Click += (sender, e) => ViewModel.NextCommand.Execute (null);
			return view;
		}

		public override void OnActivityCreated (Bundle savedInstanceState)
		{
			Brimeto.MGISSDK.Utilities.Log.Instance.Info ("TutorialView created");
			base.OnActivityCreated (savedInstanceState);
			Activity.Window.SetSoftInputMode (SoftInput.StateHidden);
			// Subscribed here, after OnCreateView has assigned _viewPager, which the handler
			// reads.
			ViewModel.NextPage += Model_NextPage;
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();
			_pageIndicator.Destroy ();
		}

		private void Model_NextPage (object sender, EventArgs e)
		{
			// Stops on the last page: with 11 pages and CurrentItem 10, 10 < 10 fails and nothing
			// changes; otherwise the jump is made without animation.
			if (_viewPager.CurrentItem < _viewPager.Adapter.Count - 1)
				_viewPager.SetCurrentItem (_viewPager.CurrentItem + 1, false);
		}


		#region IOnPageChangeListener interface

		public void OnPageScrollStateChanged (int state)
		{
		}

		public void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels)
		{
		}

		public void OnPageSelected (int position)
		{
			// With the adapter's 11 pages, only position 10 counts as the last page.
			var lastPage = position == _viewPager.Adapter.Count - 1;

			//Skip/Close button
			TextView skipButton = View.FindViewById<Button> (Resource.Id.tutorial_skip);
			// Moving back from the last page restores the Skip label and shows Next again.
			skipButton.Text = lastPage ? TerraFlexStrings.Close : TerraFlexStrings.Skip;

			//Next button
			var nextButton = View.FindViewById<Button> (Resource.Id.tutorial_next);
			nextButton.Visibility = lastPage ? ViewStates.Gone : ViewStates.Visible;
		}
		#endregion
	}
}
