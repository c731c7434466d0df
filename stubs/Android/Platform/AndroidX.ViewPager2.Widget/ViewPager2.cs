// Stands in for androidx.viewpager2.widget.ViewPager2: one page is current. With a FragmentStateAdapter
// only the current page's fragment exists (see FragmentStateAdapter.cs); with a plain adapter every page
// is bound as RecyclerView does and only the current one counts as shown. Pages are made in a layout
// pass on the next loop turn after the adapter is set or changes (the first selection is told then).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RV = AndroidX.RecyclerView.Widget.RecyclerView;
using AndroidX.ViewPager2.Adapter;

namespace AndroidX.ViewPager2.Widget
{
    public class ViewPager2 : ViewGroup
    {
        public const int OrientationHorizontal = 0;
        public const int OrientationVertical = 1;
        public const int ScrollStateIdle = 0;

        readonly List<OnPageChangeCallback> callbacks = new List<OnPageChangeCallback>();
        readonly PagerObserver observer;
        RV pages;
        FrameLayout fragmentPage;
        RV.Adapter adapter;
        AndroidX.Fragment.App.Fragment shownFragment;
        int shownPosition = -1;
        int currentItem;
        bool selectionSent;
        bool layoutScheduled;

        public ViewPager2(Context context) : base(context)
        {
            observer = new PagerObserver(this);
        }

        public ViewPager2(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            observer = new PagerObserver(this);
        }

        public ViewPager2(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            observer = new PagerObserver(this);
        }

        protected ViewPager2(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            observer = new PagerObserver(this);
        }

        /// <summary>
        /// Only stored in this stub; the real ViewPager2 lays out and swipes its pages along this
        /// orientation.
        /// </summary>
        public int Orientation { get; set; } = OrientationHorizontal;

        /// <summary>
        /// No range check in this stub; the real setter throws for any value below 1 other than -1.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = -1;

        public bool UserInputEnabled { get; set; } = true;

        /// <summary>
        /// Always idle in this stub; the real ViewPager2 reports dragging and settling while a page
        /// moves.
        /// </summary>
        public int ScrollState => ScrollStateIdle;

        public int CurrentItem
        {
            get => currentItem;
            set => SetCurrentItem(value, true);
        }

        public RV.Adapter Adapter
        {
            get => adapter;
            set => SetAdapter(value);
        }

        /// <summary>The view of the current page (for the stand-in phone).</summary>
        internal View CurrentPageView
        {
            get
            {
                if (adapter is FragmentStateAdapter)
                {
                    return fragmentPage;
                }

                return pages?.FindViewHolderForAdapterPosition(currentItem)?.ItemView;
            }
        }

        void SetAdapter(RV.Adapter value)
        {
            if (adapter != null)
            {
                adapter.UnregisterAdapterDataObserver(observer);
            }

            RemoveShownFragment();
            RemoveAllViews();
            pages = null;
            fragmentPage = null;
            adapter = value;
            selectionSent = false;
            if (adapter == null)
            {
                return;
            }

            if (adapter is FragmentStateAdapter)
            {
                fragmentPage = new FrameLayout(Context) { Id = GenerateViewId() };
                AddView(fragmentPage, new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent));
            }
            else
            {
                pages = new RV(Context);
                AddView(pages, new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent));
                pages.SetAdapter(adapter);
            }

            adapter.RegisterAdapterDataObserver(observer);
            ScheduleLayout();
        }

        /// <summary>Selecting another page tells the callbacks at once; its page is shown in the next layout pass.</summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            var count = adapter?.ItemCount ?? 0;
            if (count == 0)
            {
                currentItem = Math.Max(0, item);
                return;
            }

            item = Math.Max(0, Math.Min(item, count - 1));
            if (item == currentItem && selectionSent)
            {
                return;
            }

            currentItem = item;
            Selected(item);
            ScheduleLayout();
        }

        /// <summary>
        /// Each callback gets the selection, one scroll at offset 0 and the idle state, with
        /// nothing in between, and smoothScroll plays no part; the real pager reports dragging or
        /// settling and fractional offsets during a smooth scroll.
        /// </summary>
        void Selected(int position)
        {
            selectionSent = true;
            foreach (var callback in callbacks.ToArray())
            {
                callback.OnPageSelected(position);
            }

            foreach (var callback in callbacks.ToArray())
            {
                callback.OnPageScrolled(position, 0f, 0);
            }

            foreach (var callback in callbacks.ToArray())
            {
                callback.OnPageScrollStateChanged(ScrollStateIdle);
            }
        }

        void ScheduleLayout()
        {
            if (layoutScheduled)
            {
                return;
            }

            layoutScheduled = true;
            StandIn.MainQueue.Instance.Post(() =>
            {
                layoutScheduled = false;
                LayoutPass();
            });
        }

        /// <summary>As a layout pass: the current item is kept in range, its page shown, the first selection told.</summary>
        void LayoutPass()
        {
            var count = adapter?.ItemCount ?? 0;
            if (count == 0)
            {
                RemoveShownFragment();
                return;
            }

            var clamped = Math.Max(0, Math.Min(currentItem, count - 1));
            var moved = clamped != currentItem;
            currentItem = clamped;
            ShowCurrent();
            if (!selectionSent || moved)
            {
                Selected(currentItem);
            }
        }

        void ShowCurrent()
        {
            if (!(adapter is FragmentStateAdapter fragments))
            {
                shownPosition = currentItem;
                return;
            }

            if (shownFragment != null && shownPosition == currentItem && shownFragment.IsAdded)
            {
                return;
            }

            RemoveShownFragment();
            var fragment = fragments.CreateFragment(currentItem);
            if (fragment == null)
            {
                throw new Java.Lang.IllegalStateException("FragmentStateAdapter.CreateFragment(" + currentItem + ") returned null");
            }

            shownFragment = fragment;
            shownPosition = currentItem;
            fragments.Manager.BeginTransaction().Add(fragmentPage.Id, fragment, "f" + fragments.GetItemId(currentItem)).CommitNow();
        }

        void RemoveShownFragment()
        {
            var fragment = shownFragment;
            shownFragment = null;
            shownPosition = -1;
            if (fragment != null && fragment.IsAdded && fragment.FragmentManager != null)
            {
                fragment.FragmentManager.BeginTransaction().Remove(fragment).CommitNow();
            }
        }

        void DataChanged()
        {
            if (adapter is FragmentStateAdapter fragments && shownFragment != null && (shownPosition >= fragments.ItemCount || !fragments.ContainsItem(fragments.GetItemId(shownPosition))))
            {
                RemoveShownFragment();
            }

            ScheduleLayout();
        }

        public void RegisterOnPageChangeCallback(OnPageChangeCallback callback) => callbacks.Add(callback);

        public void UnregisterOnPageChangeCallback(OnPageChangeCallback callback) => callbacks.Remove(callback);

        /// <summary>
        /// The transformer is ignored in this stub, and RequestTransform below does nothing; the
        /// real ViewPager2 calls the transformer for each page as pages scroll.
        /// </summary>
        public void SetPageTransformer(IPageTransformer transformer)
        {
        }

        public void RequestTransform()
        {
        }

        public static int GenerateViewId() => StandIn.ResourceMap.GetOrAddId("Id", "standin_page_" + Guid.NewGuid().ToString("N"));

        sealed class PagerObserver : RV.AdapterDataObserver
        {
            readonly ViewPager2 pager;

            internal PagerObserver(ViewPager2 pager)
            {
                this.pager = pager;
            }

            public override void OnChanged() => pager.DataChanged();

            public override void OnItemRangeChanged(int positionStart, int itemCount) => pager.DataChanged();

            public override void OnItemRangeInserted(int positionStart, int itemCount) => pager.DataChanged();

            public override void OnItemRangeRemoved(int positionStart, int itemCount) => pager.DataChanged();

            public override void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount) => pager.DataChanged();
        }

        public abstract class OnPageChangeCallback : Java.Lang.Object
        {
            public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
            {
            }

            public virtual void OnPageSelected(int position)
            {
            }

            public virtual void OnPageScrollStateChanged(int state)
            {
            }
        }

        public interface IPageTransformer
        {
            void TransformPage(View page, float position);
        }
    }
}
