/*
 * Image view that reflects a combined sync state. While the state is SyncPending it shows
 * circle_ccw spinning with an endlessly repeating animation. For any other state it stops the spin
 * and shows clear_with_red_x for SyncedError or SyncedWarning, and circle_ccw otherwise. The
 * animation is loaded once per instance in Initialize, which both XML constructors call.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Views.Animations;
using Brimeto.OBVANEX.FieldApp.Common;
using TerraFlex.Resources;
using Resource = Android.Resource;

namespace Brimeto.OBVANEX.FieldApp
{
    //NOTE - C# class created instead of layout file - see discussion here: http://forums.xamarin.com/discussion/5422/adding-custom-controls-to-your-layout-the-two-approaches

    public class SyncImageView : ImageView
    {
        #region Fields

        private Animation _animation;

        private SyncStates _combinedSyncState;

        #endregion

        #region Constructor

        public SyncImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(context);
        }

        public SyncImageView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        private void Initialize(Context context)
        {
            _animation = AnimationUtils.LoadAnimation(context, TerraFlex.Resources.Resource.Animation.Spin);
            // The infinite repeat keeps it spinning until the setter calls ClearAnimation.
            _animation.RepeatCount = Animation.Infinite;
        }

        #endregion

        #region Properties

        public SyncStates CombinedSyncState
        {
            get { return _combinedSyncState; }
            set
            {
                // There is no early return, so setting the same state again restarts the animation
                // or reloads the image.
                _combinedSyncState = value;
                if (_combinedSyncState == SyncStates.SyncPending)
                {
                    SetImageResource(TerraFlex.Resources.Resource.Drawable.circle_ccw);
                    StartAnimation(_animation);
                }
                else
                {
                    this.ClearAnimation();

                    var imageRes = _combinedSyncState == SyncStates.SyncedError ||
                                   _combinedSyncState == SyncStates.SyncedWarning
                        ? TerraFlex.Resources.Resource.Drawable.clear_with_red_x
                        : TerraFlex.Resources.Resource.Drawable.circle_ccw;
                    SetImageResource(imageRes);
                }
            }
        }

        #endregion
    }
}
