/*
 * Lets the user draw a picture, optionally starting from an existing image file, and hands the
 * result to its host activity. NewInstance stores the file path in the arguments.
 * OnActivityCreated decodes that file into the image view and picks which of the two views to
 * show, and Clear switches back to the drawing view. On Ok, any drawing is written as a JPEG temp
 * file with a thumbnail, and the flags and path go back in an Intent whose keys
 * DrawViewResult.FromIntent reads. The host activity must implement IDrawActivity.
 */
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;
using Brimeto.OBVANEX.Resources;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    public class DrawFragment : Fragment
    {

        DrawView _drawView;
        ImageView _imageView;

        /// <summary>
        /// Arguments is always a non-null bundle, but the "fileName" key is set only for a non-null
        /// path, so a null path leaves OnActivityCreated with no bitmap and a drawing view.
        /// </summary>
        public static DrawFragment NewInstance(string filename)
        {
            var fragment = new DrawFragment { Arguments = new Bundle() };
            if (filename != null)
            {
                fragment.Arguments.PutString("fileName", filename);
            }
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.drawView, container, false);

            _drawView = view.FindViewById<DrawView>(Resource.Id.drawView);
            _imageView = view.FindViewById<ImageView>(Resource.Id.imageView);

            // Posted so it runs after layout, when the fragment's View has a real width; both
            // views get a 16:6 box, e.g. a width of 1080 gives 1080 * 6 / 16 = 405 pixels high
            // with integer division.
            view.Post(() =>
            {
                int height = View.Width * 6 / 16;
                _drawView.LayoutParameters = new LinearLayout.LayoutParams(View.Width, height);
                _imageView.LayoutParameters = new LinearLayout.LayoutParams(View.Width, height);
            });

            Button btn;

            btn = view.FindViewById<Button>(Resource.Id.cancelBtn);
            btn.Text = TerraFlexStrings.Cancel;

            btn = view.FindViewById<Button>(Resource.Id.clearBtn);
            btn.Text = TerraFlexStrings.Clear;

            btn = view.FindViewById<Button>(Resource.Id.OkBtn);
            btn.Text = TerraFlexStrings.Ok;

            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            Bitmap bitmap = null;
            if (Arguments != null)
            {
                string filename = Arguments.GetString("fileName");
                if (filename != null)
                {
                    bitmap = BitmapFactory.DecodeFile(filename);
                    _imageView.SetImageBitmap(bitmap);
                }
            }

            // The loaded image is shown only when a bitmap exists and the drawing view restored
            // nothing from saved state; a restored drawing wins over the file.
            if (!_drawView.RestoreInstanceState(savedInstanceState) && bitmap != null)
            {
                _drawView.Visibility = ViewStates.Gone;
                _imageView.Visibility = ViewStates.Visible;
            }
            else
            {
                _drawView.Visibility = ViewStates.Visible;
                _imageView.Visibility = ViewStates.Gone;
            }

            Button cancelBtn = View.FindViewById<Button>(Resource.Id.cancelBtn);
            cancelBtn.Click += delegate
            {
                OnCancel();
            };

            Button clearBtn = View.FindViewById<Button>(Resource.Id.clearBtn);
            clearBtn.Click += delegate
            {
                OnClear();
            };

            Button okBtn = View.FindViewById<Button>(Resource.Id.OkBtn);
            okBtn.Click += delegate
            {
                OnOk();
            };
        }


        private void OnCancel()
        {
            IDrawActivity activity = (IDrawActivity)Activity;
            activity.OnCancel();
        }

        private void OnClear()
        {
            _drawView.Clear();
            // Clearing while the loaded image is shown also swaps to the empty drawing view and
            // asks the root view to lay out again.
            if (_imageView.Visibility == ViewStates.Visible)
            {
                _drawView.Visibility = ViewStates.Visible;
                _imageView.Visibility = ViewStates.Gone;
                _drawView.RootView.RequestLayout();
            }
        }

        private void OnOk()
        {
            Intent intent = new Intent();
            intent.PutExtra("isCleared", _drawView.IsCleared);
            intent.PutExtra("isDrawn", _drawView.IsDrawn);
            if (_drawView.IsDrawn)
            {
                Bitmap bitmap = _drawView.GetDrawingImage();
                string filename = ThumbnailCache.Instance.GetTempFileName("sig");

                // CreateNew makes the stream throw if a file with this temp name already exists;
                // quality 100 is the highest JPEG setting.
                using (FileStream fs = new FileStream(filename, FileMode.CreateNew))
                {
                    bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, fs);
                }

                ThumbnailCache.Instance.CreateThumbnail(ThumbnailType.Signature, bitmap, filename);

                // The path extra is added only when something was drawn, so FromIntent yields a
                // null Filename otherwise.
                intent.PutExtra("filename", filename);
            }

            IDrawActivity activity = (IDrawActivity)Activity;
            activity.OnOk(intent);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // While the loaded image is shown, the drawing view writes nothing into the bundle.
            if (_drawView.Visibility == ViewStates.Visible)
            {
                _drawView.SaveInstanceState(outState);
            }
            base.OnSaveInstanceState(outState);
        }
    }
}
