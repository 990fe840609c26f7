/*
 * Hosts a map fragment supplied by the subclass and forwards back, Home and alert-dialog events to
 * it. OnCreate builds the action bar from the shared MapModel, then reuses a restored fragment or
 * adds a new one. In View mode, Home and back just close; otherwise Home asks the fragment to
 * save, and back closes only when its Cancel returns true.
 */
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.FieldApp.Maps;
using Android.Content;
using Android.OS;
using Brimeto.OBVANEX.Resources;
using Android.App;
using Android.Views;
using Android.SupportV13.App;

namespace Brimeto.OBVANEX.FieldApp
{
	public abstract class LeafletMapViewBase<T> : ActivityBaseEx<T>, IAlertDialogOnClickListener where T : ViewModelBaseEx
	{
		ILeafletMapViewFragment _mapViewFragment;

		protected abstract ILeafletMapViewFragment GetFragment();

		MapModel MapModel {
			get { return MapModel.Instance; }
		}

		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);

			Title = TerraFlexStrings.Map;
			SetContentView(Resource.Layout.leaflet_map_layout);
			SupportActionBar.Title = MapModel.MapTitle;
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			if (MapModel.Mode != MapMode.View)
			{
				SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_action_save);
				SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_action_accept);
			}

			// Only after recreation with saved state can the fragment manager already hold the
			// fragment; reusing it avoids stacking a second copy in the frame.
			var existing = bundle != null ? FragmentManager.FindFragmentById(Resource.Id.map_frame_layout) as ILeafletMapViewFragment : null;
			if (existing != null)
			{
				_mapViewFragment = existing;
				return;
			}

			_mapViewFragment = GetFragment();
			var fragment = _mapViewFragment as Android.App.Fragment;
			FragmentManager.BeginTransaction().Add(Resource.Id.map_frame_layout, fragment).Commit();
		}

		public override void OnBackPressed()
		{
			// Short-circuit: Cancel is never called in View mode, and IsClosing is set before the
			// base closes the activity.
			if (MapModel.Mode == MapMode.View || _mapViewFragment.Cancel())
			{
				_mapViewFragment.IsClosing = true;
				base.OnBackPressed ();				
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			var itemId = item.ItemId;
			switch (itemId)
			{
				case Android.Resource.Id.Home:
					{
						if (MapModel.Mode == MapMode.View)
						{
							OnBackPressed();
						}
						else
						{
							_mapViewFragment.OnSave();
						}

						return true;
					}
			}

			return base.OnOptionsItemSelected(item);
		}

		public void OnAlertDialogClick(string tag, DialogButtonType buttonType)
		{
			_mapViewFragment.OnAlertDialogClick(tag, buttonType);
		}
	}
}
