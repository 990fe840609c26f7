using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;
using Xunit;

namespace Tests.Dialog
{
	[Collection("Dialog UI")]
	public class ImageTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own folder and a fresh
		/// cache.
		/// </summary>
		private readonly string _folder = Form.TempFolder();

		public ImageTests()
		{
			ThumbnailCache.Create(_folder, _folder, new ThumbnailHandler());
			ImageElement.NewPhotoBitmap = Bitmap.CreateBitmap(8, 8, Bitmap.Config.Argb8888);
		}

		[Fact]
		public void PhotoGridAddsAndRemovesPhotosBeforeItsAddCell()
		{
			var first = new ImageElementItem(Form.Jpeg(Path.Combine(_folder, "a.jpg"), 200, 100));
			var photos = new ImageElement("Photos", new List<ImageElementItem> { first }, true);
			int clicks = 0;
			photos.ImageItemClicked += e => clicks++;
			var form = Form.Show(photos);
			var grid = form.Rows()[0].Find<GridView>("dialog_ImageGridViewField");
			// One photo plus the add cell make two children.
			Assert.Equal(2, grid.ChildCount);

			// Cell 1 is the add cell, which asks for a new photo.
			grid.PerformItemClick(1);
			Assert.True(photos.AddNewPhoto);
			photos.AddOrUpdateItem(new ImageElementItem(Form.Jpeg(Path.Combine(_folder, "b.jpg"), 100, 200)));
			// The new photo goes before the add cell: two photos plus the add cell make three.
			Assert.Equal(3, grid.ChildCount);
			Assert.Equal(2, photos.Items.Count);

			grid.PerformItemClick(0);
			Assert.Same(first, photos.SelectedItem);
			photos.RemoveSelectedImage();
			Assert.Equal(2, grid.ChildCount);
			Assert.Equal("b.jpg", Path.GetFileName(photos.Items[0].FileName));
			// Both grid taps count, the one on the add cell included.
			Assert.Equal(2, clicks);
		}

		[Fact]
		public void SignatureShowsItsImageOnlyOnceItHasOne()
		{
			var signature = new SignatureElement("Signed", null);
			var form = Form.Show(signature);
			var image = form.Rows()[0].Find<ImageView>("dialog_ImageView");
			Assert.Equal("Signed", form.Rows()[0].Find<TextView>("dialog_LabelField").Text);
			Assert.Equal(ViewStates.Gone, image.Visibility);

			signature.Item = new ImageElementItem(Form.Jpeg(Path.Combine(_folder, "sig.jpg"), 640, 120));

			Assert.Equal(ViewStates.Visible, image.Visibility);
			var shown = ((Android.Graphics.Drawables.BitmapDrawable)image.Drawable).Bitmap;
			// 640x120 is shown at 320x60, half on each side, keeping the ratio.
			Assert.Equal(new[] { 320, 60 }, new[] { shown.Width, shown.Height });
		}

		[Fact]
		public void ThumbnailCacheMakesEachThumbnailOnceOnDiskAndEmptiesItsTempFolder()
		{
			// A leftover file in Temp is there before Create runs again.
			File.WriteAllText(Path.Combine(_folder, "Temp", "old.jpg"), "x");
			ThumbnailCache.Create(_folder, _folder, new ThumbnailHandler());
			Assert.Empty(Directory.GetFiles(Path.Combine(_folder, "Temp")));

			var photo = Form.Jpeg(Path.Combine(_folder, "tree.jpg"), 400, 300);
			var made = ThumbnailCache.Instance.GetThumbnail(ThumbnailType.ImageElement, photo);
			// The thumbnail is written as name-WxH beside the cache's other thumbnails.
			var file = Path.Combine(_folder, "Thumbnails", "tree-60x60.jpg");
			Assert.True(File.Exists(file));
			var written = File.GetLastWriteTimeUtc(file);
			var again = ThumbnailCache.Instance.GetThumbnail(ThumbnailType.ImageElement, photo);

			Assert.Equal(new[] { 60, 60, 60, 60 }, new[] { made.Width, made.Height, again.Width, again.Height });
			// An unchanged write time shows the second call reused the file on disk.
			Assert.Equal(written, File.GetLastWriteTimeUtc(file));
		}

		[Fact]
		public void BitmapHelperFitsCropsAndTurnsByTheExifOrientation()
		{
			var wide = Form.Jpeg(Path.Combine(_folder, "wide.jpg"), 400, 200);
			// EXIF orientation 6 is a quarter turn, so the stored 200x100 image is read upright as
			// 100x200.
			var turned = Form.Jpeg(Path.Combine(_folder, "turned.jpg"), 200, 100, 6);

			var fit = BitmapHelper.CreateScaledBitmapFit(wide, 100, 100);
			var crop = BitmapHelper.CreateScaledBitmapCrop(wide, 100, 100);
			var upright = BitmapHelper.FromFile(turned);

			// Fit keeps the ratio inside 100x100, so 400x200 becomes 100x50. Crop fills the whole
			// box.
			Assert.Equal(new[] { 100, 50 }, new[] { fit.Width, fit.Height });
			Assert.Equal(new[] { 100, 100 }, new[] { crop.Width, crop.Height });
			Assert.Equal(new[] { 100, 200 }, new[] { upright.Width, upright.Height });
		}
	}
}
