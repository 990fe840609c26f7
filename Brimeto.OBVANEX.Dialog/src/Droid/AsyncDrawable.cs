/*
 * Bitmap drawable that remembers which BitmapWorkerTask is loading its image without keeping that
 * task alive.
 */
using System;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Brimeto.OBVANEX.Dialog.Droid
{
	public class AsyncDrawable : BitmapDrawable
	{
		private readonly WeakReference bitmapWorkerTaskReference;

		public AsyncDrawable(Android.Content.Res.Resources res, BitmapWorkerTask bitmapWorkerTask)
			: base(res)
		{
			bitmapWorkerTaskReference = new WeakReference(bitmapWorkerTask);
		}

		public BitmapWorkerTask GetBitmapWorkerTask()
		{
			// Returns null once the task has been garbage collected.
			return (BitmapWorkerTask)bitmapWorkerTaskReference.Target;
		}
	}
}
