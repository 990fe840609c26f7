using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
	/// Fragment that controls how a subscription is entered, used by the RtxSubscriptionView activity.
	/// </summary>
	public class RtxSubscriptionViewFragment : DialogListFragmentEx<RtxSubscriptionViewModel>
	{
		/// <summary>
		/// Called when the view is created.
		/// </summary>
		/// <param name="savedInstanceState">Saved instance state, unused.</param>
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			// The handler is removed again in OnDestroy, so each subscription made here must be
			// matched there or the view model keeps calling into a destroyed fragment.
			ViewModel.VisibilityUpdated += Model_VisibilityUpdated;
			AddElements(ViewModel.Elements);
		}

		private void Model_VisibilityUpdated()
		{
			// Re-applies visibility to the element views already added, so it relies on
			// AddElements having run first.
			SetElementViewVisibility();
		}

		/// <summary>
		/// Called when the view is closed.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
			ViewModel.VisibilityUpdated -= Model_VisibilityUpdated;
		}
	}
}
