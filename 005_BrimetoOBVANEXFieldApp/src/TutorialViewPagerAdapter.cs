using Android.Support.V13.App;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;

using Android.App;
using Android.OS;


namespace Brimeto.OBVANEX.FieldApp
{
	public class TutorialPagerAdapter : FragmentPagerAdapter
	{
		/// <summary>
		/// Page order and count come from this array; Count is its length, so adding a drawable
		/// adds a page.
		/// </summary>
		readonly int[] _tutorialPageIds =
			{
				Resource.Drawable.WelcomeTutorial,
				Resource.Drawable.NewWorkTutorial,
				Resource.Drawable.EditRecordTutorial,
				Resource.Drawable.SupportRecordsTutorial,
				Resource.Drawable.SearchWorkTutorial,
				Resource.Drawable.SearchRecordsTutorial,
				Resource.Drawable.SyncEngineTutorial,
				Resource.Drawable.SendFeedbackTutorial,
				Resource.Drawable.ToolWorkTutorial,
				Resource.Drawable.ToolFindWorkTutorial,
				Resource.Drawable.LocationsWorkTutorial
			};

		public TutorialPagerAdapter (FragmentManager fm)
			: base (fm)
		{
		}

		public override int Count
		{
			get { return _tutorialPageIds.Length; }
		}

		/// <summary>
		/// Called only when the manager has no fragment for this position; position is between 0
		/// and Count - 1.
		/// </summary>
		public override Fragment GetItem (int position)
		{
			return new TutorialPage (_tutorialPageIds[position]);
		}
	}

	public class TutorialPage : Fragment
	{
		private readonly int _resourceId;

		/// <summary>
		/// The resource id lives only in this field, not in the arguments, so a page rebuilt by the
		/// system without this constructor has no image.
		/// </summary>
		public TutorialPage (int resourceId)
		{
			_resourceId = resourceId;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.PageTutorial, container, false);

			var imageView = view.FindViewById<ImageView> (Resource.Id.tutorialImg);
			imageView.SetImageResource (_resourceId);
			return view;
		}
	}
}
