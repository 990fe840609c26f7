/*
 * Declares the thumbnail kinds and the contract for sizing, loading and creating thumbnail
 * bitmaps, either from a bitmap or from an image file.
 */
using System.Drawing;
using Android.Graphics;

namespace Brimeto.OBVANEX.Dialog.Common
{
	public enum ThumbnailType
	{
		FeatureList,
		ImageElement,
		Signature
	}

	public interface IThumbnailHandler
	{
		string FileExtension { get; }
		Size GetSize(ThumbnailType type);
		Bitmap FromFile(string thumbnailFileName);
		Bitmap CreateThumbnail(ThumbnailType type, Bitmap source, string thumbnailFileName);
		Bitmap CreateThumbnail(ThumbnailType type, string sourceFileName, string thumbnailFileName);
	}
}
