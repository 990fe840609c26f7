/*
 * Supplies the tutorial pages, one TutorialPage fragment for each drawable id in a fixed list,
 * each page showing its image in its own layout. The pager asks the adapter for Count and for the
 * page at a position. Each page reads its image id from its arguments.
 */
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
		/// Array order is page order, and Count is this array's length, so adding an id adds a
		/// page.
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

		public override Fragment GetItem (int position)
		{
			// Position runs from 0 to Count - 1; a new page fragment is built each time the
			// adapter is asked for one.
			return new TutorialPage (_tutorialPageIds[position]);
		}
	}

	public class TutorialPage : Fragment
	{
		private readonly int _resourceId;

		/// <summary>
		/// Leaves _resourceId at 0, so the image then comes only from the arguments bundle.
		/// </summary>
		public TutorialPage ()
		{
		}

		/// <summary>
		/// The resource id is kept in this field and in the arguments, so a page rebuilt by the
		/// system without this constructor still has its image.
		/// </summary>
		public TutorialPage (int resourceId)
		{
			_resourceId = resourceId;
			var args = new Bundle ();
			args.PutInt ("resourceId", resourceId);
			Arguments = args;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.PageTutorial, container, false);

			var imageView = view.FindViewById<ImageView> (Resource.Id.tutorialImg);
			// The argument value wins, and the field is used only when the key is missing or there
			// are no arguments.
			imageView.SetImageResource (Arguments != null ? Arguments.GetInt ("resourceId", _resourceId) : _resourceId);
			return view;
		}
	}
}
