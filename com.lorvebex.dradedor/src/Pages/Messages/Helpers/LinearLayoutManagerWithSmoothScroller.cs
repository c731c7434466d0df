/*
 * Makes a vertical list's smooth scroll end with the target item's top aligned to the top of the
 * list. The layout manager hands each SmoothScrollToPosition request to a private scroller. That
 * scroller snaps to the start and sets its speed from the RecyclerView's full vertical scroll
 * range, which it reads through a callback at scroll time.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Helpers;
using System;
using LinearSmoothScroller = AndroidX.RecyclerView.Widget.LinearSmoothScroller;

namespace com.lorvebex.dradedor.Pages.Messages.Helpers
{
    public class LinearLayoutManagerWithSmoothScroller : LinearLayoutManager
    {
        public LinearLayoutManagerWithSmoothScroller(Context context) : base(context, Vertical, false) { }

        public LinearLayoutManagerWithSmoothScroller(Context context, int orientation, bool reverseLayout) :
            base(context, orientation, reverseLayout)
        { }

        public override void SmoothScrollToPosition(RecyclerView recyclerView, RecyclerView.State state, int position)
        {
            var smoothScroller = new TopSnappedSmoothScroller(recyclerView.Context, () => recyclerView.ComputeVerticalScrollRange()) { TargetPosition = position };
            StartSmoothScroll(smoothScroller);
        }

        private class TopSnappedSmoothScroller : LinearSmoothScroller
        {
            private const float ScrollDuration = 500f;
            /// <summary>
            /// The range callback keeps its closure alive, or a collection during the scroll would
            /// leave it returning 0.
            /// </summary>
            private readonly WeakFunc<int> computeVerticalScrollRange;

            protected override int VerticalSnapPreference => SnapToStart;

            public TopSnappedSmoothScroller(Context context, Func<int> computeVerticalScrollRange) : base(context)
            {
                this.computeVerticalScrollRange = new WeakFunc<int>(computeVerticalScrollRange, true);
            }

            protected override float CalculateSpeedPerPixel(DisplayMetrics displayMetrics)
            {
                // Returns milliseconds per pixel as 500 divided by the scroll range, so crossing
                // the whole range takes about 500 ms; for example, a 2000 px range gives 0.25 ms
                // per pixel. A range of 0 makes this float division infinite instead of throwing.
                return ScrollDuration / computeVerticalScrollRange.Execute();
            }

            public override PointF ComputeScrollVectorForPosition(int targetPosition)
            {
                // The direction toward the target comes from the attached LinearLayoutManager.
                return (LayoutManager as LinearLayoutManager).ComputeScrollVectorForPosition(targetPosition);
            }
        }
    }
}
