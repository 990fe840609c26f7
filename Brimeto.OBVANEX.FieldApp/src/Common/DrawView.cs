using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The signature screen (key "DrawView"): DrawFragment's pad over the signature given in the
    /// "fileName" extra. OK returns the fragment's intent (DrawViewResult); Cancel returns nothing.
    /// The pad itself is Brimeto.OBVANEX.FieldApp.DrawView, the view drawFragment.cs looks up.
    /// </summary>
    [Activity(Icon = "@drawable/ic_action_back", ScreenOrientation = ScreenOrientation.Landscape)]
    public class DrawView : CustomActivityBase, IDrawActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            Log.Instance.Info("DrawView created");
            base.OnCreate(bundle);
            Title = "Signature";

            if (FragmentManager.FindFragmentByTag("drawFragment") == null)
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, DrawFragment.NewInstance(Intent.GetStringExtra("fileName")), "drawFragment");
                transaction.Commit();
            }
        }

        public void OnCancel()
        {
            SetResult(Result.Canceled);
            Finish();
        }

        public void OnOk(Intent intent)
        {
            SetResult(Result.Ok, intent);
            Finish();
        }
    }
}
