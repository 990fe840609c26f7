using System.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;
using Java.Lang;
using Android.Graphics.Drawables;

namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
	/// Stopping the animation is delayed by 1 sec.
	/// It helps smoothen animation and avoid sudden stop and start of animation.
	/// </summary>
	public class FISyncImageView : ImageView
	{
		private readonly AnimationDrawable _animationDrawable = null;

		private readonly Drawable _staticDrawable = null;

		private Java.Lang.IRunnable _runnable = null;

		public FISyncImageView(Context context, IAttributeSet attrs)
			 : base(context, attrs)
		{
			_animationDrawable = (Android.Graphics.Drawables.AnimationDrawable)this.Resources.GetDrawable(2130837701);
			_staticDrawable = this.Resources.GetDrawable(2130837588);
		}

		public bool AnimateImage
		{
			get
			{
				return _animationDrawable.IsRunning;
			}
			set
			{
				if (value)
				{
					StartAnimating();
				}
				else
				{
					StopAnimating();
				}
			}
		}

		public void StartAnimating()
		{
			// A pending delayed stop is cancelled first, so a quick stop then start keeps the
			// animation running without a visible flicker.
			if (_runnable != null)
			{
				// Stop of animation is queued. So removing from UI thread and cancel the queued stop.
				this.RemoveCallbacks(_runnable);
				_runnable = null;
			}

			if (_animationDrawable.IsRunning)
				return;

			SetImageDrawable(_animationDrawable);

			_animationDrawable.Start();
		}

		public void StopAnimating()
		{
			// Only one delayed stop is queued at a time; repeated stops within the second do not
			// push the stop further out.
			if (_runnable != null)
				return;

			// The runnable leaves _runnable set after it runs, so later stops return early until
			// StartAnimating clears it.
			_runnable = new Java.Lang.Runnable(() =>
			{
				_animationDrawable.Stop();
				SetImageDrawable(_staticDrawable);
			});

			// Creating smooth experience and opportunity to see sync icon symbol...
			this.PostDelayed(_runnable, 1000);
		}
	}
}
