namespace Brimeto.OBVANEX.Dialog.Common
{
	/// <summary>
	/// An image reference held by a form element, plus an optional associated value.
	/// </summary>
	public class ImageElementItem
	{
		public object Value { get; set; }
		public string FileName { get; set; }
		/// <summary>
		/// If the image is a thumbnail, this flag indicates if the full size image needs downloading asynchronously.
		/// </summary>
		public bool ImageNeedsDownloading { get; set; }

		/// <summary>
		/// The shorter constructors default Value to null and ImageNeedsDownloading to false.
		/// </summary>
		public ImageElementItem(string fileName) : this(null, fileName)
		{
		}

		public ImageElementItem(object value, string fileName) : this(value, fileName, false)
		{
		}

		public ImageElementItem(object value, string fileName, bool imageNeedsDownloading)
		{
			Value = value;
			FileName = fileName;
            ImageNeedsDownloading = imageNeedsDownloading;
		}
	}
}
