using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;
using Data.Field;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// Fills in a form. Photos come from the camera through ImageContentProvider and are reviewed
    /// in ImageReviewView (Replace, Remove); a signature is drawn in DrawView; the geometry line
    /// opens capture. Save keeps the form Draft, Done makes it Complete; Back leaves it unsaved.
    /// </summary>
    [Activity(Icon = "@drawable/ic_action_back", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class FormView : ActivityBaseEx<FormViewModel>
    {
        private const int PhotoRequest = 1;
        private const int ReviewRequest = 2;
        private const int SignatureRequest = 3;

        /// <summary>
        /// The element that the pending camera, review or signature result is for. Results are
        /// ignored while it is null.
        /// </summary>
        private Element _resultElement;

        protected override void OnCreate(Bundle bundle)
        {
            Log.Instance.Info("FormView created");
            base.OnCreate(bundle);

            // Title and Elements are only filled once the form is loaded.
            ViewModel.Load();
            Title = ViewModel.Title;
            foreach (var element in ViewModel.Elements)
            {
                var imageElement = element as ImageElement;
                if (imageElement != null)
                {
                    imageElement.ImageItemClicked = ImageItemClicked;
                    element.Activated += (sender, e) =>
                    {
                        // An empty photo element goes straight to the camera when activated; one
                        // with photos is used through its items.
                        if (imageElement.Active && imageElement.Items.Count == 0)
                            TakePhoto(imageElement);
                    };
                }
                else if (element is SignatureElement)
                {
                    element.Activated += (sender, e) =>
                    {
                        if (element.Active)
                            Sign((SignatureElement)element);
                    };
                }
                else if (element is SubInspectionElement)
                {
                    // A sub-inspection opens on a change of value, not on activation.
                    element.ValueChanged += (sender, e) => FISubInspectionView.Open((SubInspectionElement)element);
                }
                else if (element is PositionElement)
                {
                    element.Activated += (sender, e) =>
                    {
                        if (element.Active)
                            Maps.MapModel.Instance.StartCapture(ViewModel.Feature, ViewModel.FeatureType);
                    };
                }
            }

            // A restored activity already has the fragment; adding it again would show the form
            // twice.
            if (FragmentManager.FindFragmentByTag("formViewFragment") == null)
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, new FormViewFragment(), "formViewFragment");
                transaction.Commit();
            }
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Back from capture: the position line tells of the form's geometry as it is now.
            ViewModel.UpdatePositionStatus();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.FormView_actions, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Home leaves without saving.
                    ViewNavigator.GoBack();
                    return true;
                case Resource.Id.FormSaveMenuItem:
                    Save(false);
                    return true;
                case Resource.Id.FormDoneMenuItem:
                    Save(true);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void Save(bool complete)
        {
            // Save returns an error message or null. On an error the form stays open with its
            // input.
            string error = ViewModel.Save(complete);
            if (error != null)
            {
                Services.Get<IAlertService>().Show(TerraFlexStrings.Error, error);
                return;
            }
            ViewNavigator.GoBack();
        }

        /// <summary>
        /// The "add photo" cell takes a photo; a photo is reviewed.
        /// </summary>
        private void ImageItemClicked(ImageElement element)
        {
            if (element.AddNewPhoto)
            {
                TakePhoto(element);
                return;
            }
            var item = element.SelectedItem;
            if (item == null)
                return;
            _resultElement = element;
            StartActivityForResult(ImageReviewView.CreateIntent(element.Caption, item.FileName), ReviewRequest);
        }

        /// <summary>
        /// The camera writes the photo into the file ImageContentProvider opens for it.
        /// </summary>
        private void TakePhoto(ImageElement element)
        {
            _resultElement = element;
            // MediaStore.ActionImageCapture with MediaStore.ExtraOutput.
            var intent = new Intent("android.media.action.IMAGE_CAPTURE");
            intent.PutExtra("output", ImageContentProvider.ContentUri);
            ApplicationController.Instance.StartingExternalActivity();
            StartActivityForResult(intent, PhotoRequest);
        }

        private void Sign(SignatureElement element)
        {
            _resultElement = element;
            var intent = new Intent(this, typeof(Common.DrawView));
            if (element.Item != null)
                intent.PutExtra("fileName", element.Item.FileName);
            StartActivityForResult(intent, SignatureRequest);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled camera, review or signature screen leaves the element as it was.
            if (resultCode != Result.Ok || _resultElement == null)
                return;
            switch (requestCode)
            {
                case PhotoRequest:
                    // Kept in the project's files at once: the camera's file is a temporary one.
                    var store = FieldStore.Local;
                    // The photo is copied into files/ under a new name, and the item points at
                    // that copy.
                    var name = store.ImportFile(ViewModel.Feature.ProjectId, ImageContentProvider.LastImageFilePath);
                    ((ImageElement)_resultElement).AddOrUpdateItem(new ImageElementItem(System.IO.Path.Combine(store.FilesFolder(ViewModel.Feature.ProjectId), name)));
                    break;
                case ReviewRequest:
                    // Replaced takes a new photo; any other OK result removes the selected one.
                    if (ImageReviewResult.FromIntent(data).Replaced)
                        TakePhoto((ImageElement)_resultElement);
                    else
                        ((ImageElement)_resultElement).RemoveSelectedImage();
                    break;
                case SignatureRequest:
                    var result = DrawViewResult.FromIntent(data);
                    // A drawing wins over Clear; with neither, the signature stays as it was.
                    if (result.IsDrawn)
                        ((SignatureElement)_resultElement).Item = new ImageElementItem(result.Filename);
                    else if (result.IsCleared)
                        ((SignatureElement)_resultElement).Item = null;
                    break;
            }
        }
    }
}
