using System;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.ViewPager2.Widget;
using Java.IO;

namespace com.lorvebex.dradedor.Common
{
	/// <summary>
	/// Lets a scrollable child inside a ViewPager2 take gestures along the pager's axis until it
	/// cannot scroll further.
	/// </summary>
	public class NestedScrollableHost : FrameLayout
	{
		public NestedScrollableHost(Context context) : base(context) => Init();
		public NestedScrollableHost(Context context, IAttributeSet attrs) : base(context, attrs) => Init();

		int touchSlop;

		void Init()
		{
			touchSlop = ViewConfiguration.Get(Context).ScaledTouchSlop;
		}

		float initialX, initialY;

		ViewPager2 ParentViewPager
		{
			get
			{
				View v = Parent as View;
				while (v != null && !(v is ViewPager2))
				{
					v = v.Parent as View;
				}
				return v as ViewPager2;
			}
		}

		View Child => ChildCount > 0 ? GetChildAt(0) : null;

		bool CanChildScroll(int orientation, float delta)
		{
			int direction = -Math.Sign(delta);
			switch (orientation)
			{
				case ViewPager2.OrientationHorizontal:
					// A WebView counts as always horizontally scrollable.
					return Child is WebView ? true : Child?.CanScrollHorizontally(direction) ?? false;
				case ViewPager2.OrientationVertical:
					return Child?.CanScrollVertically(direction) ?? false;
				default:
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// When not clickable, every touch is intercepted, which blocks the child.
		/// </summary>
		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			if (Clickable)
			{
				HandleInterceptTouchEvent(ev);
				return base.OnInterceptTouchEvent(ev);
			}
			else
			{
				return true;
			}
		}

		void HandleInterceptTouchEvent(MotionEvent ev)
		{
			if (ParentViewPager == null) return;

			int orientation = ParentViewPager.Orientation;

			// Early return if child can't scroll in same direction as parent
			if (!CanChildScroll(orientation, -1f) && !CanChildScroll(orientation, 1f)) return;

			if (ev.Action == MotionEventActions.Down)
			{
				// Save initial coordinates
				initialX = ev.RawX;
				initialY = ev.RawY;

				// By default assume child will handle input
				Parent.RequestDisallowInterceptTouchEvent(disallowIntercept: true);
			}
			else if (ev.Action == MotionEventActions.Move)
			{
				float dx = ev.RawX - initialX;
				float dy = ev.RawY - initialY;

				bool isVpHorizontal = orientation == ViewPager2.OrientationHorizontal;

				// Assumed scaled touch slop is the same for horizontal and vertical scrolling
				// Multiply by 0.5f to make it less sensitive
				float scaledDx = System.Math.Abs(dx) * (isVpHorizontal ? .5f : 1f);
				float scaledDy = System.Math.Abs(dy) * (isVpHorizontal ? 1f : .5f);

				if (scaledDx > touchSlop || scaledDy > touchSlop)
				{
					// Gesture is vertical scroll and parent page is horizontal
					// OR
					// Gesture is horizontal scroll and parent page is vertical
					if (isVpHorizontal == (scaledDy > scaledDx))
					{
						// Parent handles touch intentions
						Parent.RequestDisallowInterceptTouchEvent(disallowIntercept: false);
					}
					else
					{
						// Child can scroll, let it handle touch intentions
						if (CanChildScroll(orientation, isVpHorizontal ? dx : dy))
						{
							Parent.RequestDisallowInterceptTouchEvent(disallowIntercept: true);
						}
						else
						{
							// Child can't scroll, parent handles touch intentions
							Parent.RequestDisallowInterceptTouchEvent(disallowIntercept: false);
						}
					}
				}
			}
		}
	}
}
