// Stands in for androidx.recyclerview.widget's layout managers and smooth scroller: accepted and kept,
// nothing is laid out (every item is bound, see RecyclerView.cs).
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace AndroidX.RecyclerView.Widget
{
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; }

        public bool ReverseLayout { get; set; }

        public bool StackFromEnd { get; set; }

        public override bool CanScrollVertically() => Orientation == Vertical;

        public override bool CanScrollHorizontally() => Orientation == Horizontal;

        /// <summary>The direction to scroll to reach the position: one unit along the orientation.</summary>
        public PointF ComputeScrollVectorForPosition(int targetPosition)
        {
            if (ChildCount == 0)
            {
                return null;
            }

            var direction = targetPosition < FindFirstVisibleItemPosition() ? -1 : 1;
            return Orientation == Horizontal ? new PointF(direction, 0) : new PointF(0, direction);
        }

        /// <summary>Every item is "visible": the first is 0, the last ItemCount - 1.</summary>
        public int FindFirstVisibleItemPosition() => ItemCount > 0 ? 0 : RecyclerView.NoPosition;

        public int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();

        public int FindLastVisibleItemPosition() => ItemCount - 1;

        public int FindLastCompletelyVisibleItemPosition() => ItemCount - 1;

        /// <summary>
        /// Empty, so nothing scrolls, whereas the library's LinearLayoutManager moves the position
        /// to that offset from the start edge.
        /// </summary>
        public void ScrollToPositionWithOffset(int position, int offset)
        {
        }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
            SpanCount = spanCount;
        }

        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; }

        public SpanSizeLookup GetSpanSizeLookup() => lookup;

        SpanSizeLookup lookup;

        public void SetSpanSizeLookup(SpanSizeLookup spanSizeLookup) => lookup = spanSizeLookup;

        public abstract class SpanSizeLookup : Java.Lang.Object
        {
            public abstract int GetSpanSize(int position);
        }
    }

    public class StaggeredGridLayoutManager : RecyclerView.LayoutManager
    {
        /// <summary>
        /// The orientation is dropped, and the base CanScrollVertically and CanScrollHorizontally
        /// both give false, unlike the library, which scrolls along the given orientation.
        /// </summary>
        public StaggeredGridLayoutManager(int spanCount, int orientation)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; }
    }

    public class LinearSmoothScroller : RecyclerView.SmoothScroller
    {
        public const int SnapToStart = -1;
        public const int SnapToEnd = 1;
        public const int SnapToAny = 0;

        public LinearSmoothScroller(Context context)
        {
            Context = context;
        }

        internal Context Context { get; }

        protected virtual int VerticalSnapPreference => SnapToAny;

        protected virtual int HorizontalSnapPreference => SnapToAny;

        protected virtual float CalculateSpeedPerPixel(DisplayMetrics displayMetrics) => 25f / displayMetrics.DensityDpi;

        public virtual PointF ComputeScrollVectorForPosition(int targetPosition)
            => (LayoutManager as LinearLayoutManager)?.ComputeScrollVectorForPosition(targetPosition);
    }

    public class PagerSnapHelper : Java.Lang.Object
    {
        /// <summary>
        /// Empty; the library sets a fling listener on the list and snaps it after scrolls.
        /// </summary>
        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
        }
    }

    public class LinearSnapHelper : Java.Lang.Object
    {
        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
        }
    }
}
