// Stands in for com.google.android.material.tabs: TabLayout (a row of tabs, one selected; each tab is a
// clickable view holding its custom view or its text) and TabLayoutMediator (one tab per pager page,
// kept in step with the pager both ways).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager2.Widget;
using RV = AndroidX.RecyclerView.Widget.RecyclerView;

namespace Google.Android.Material.Tabs
{
    public class TabLayout : HorizontalScrollView
    {
        public const int ModeScrollable = 0;
        public const int ModeFixed = 1;
        public const int GravityFill = 0;
        public const int GravityCenter = 1;

        readonly List<Tab> tabs = new List<Tab>();
        readonly List<IOnTabSelectedListener> listeners = new List<IOnTabSelectedListener>();
        readonly LinearLayout strip;
        Tab selected;

        public TabLayout(Context context) : base(context)
        {
            strip = MakeStrip();
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            strip = MakeStrip();
        }

        public TabLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            strip = MakeStrip();
        }

        protected TabLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            strip = MakeStrip();
        }

        LinearLayout MakeStrip()
        {
            var row = new LinearLayout(Context) { Orientation = global::Android.Widget.Orientation.Horizontal };
            AddView(row, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            return row;
        }

        public int TabCount => tabs.Count;

        public int SelectedTabPosition => selected?.Position ?? -1;

        /// <summary>
        /// TabMode and TabGravity are only stored here and do not change the layout, unlike the
        /// Material TabLayout, where they decide whether the tabs scroll or fill the width.
        /// </summary>
        public int TabMode { get; set; } = ModeFixed;

        public int TabGravity { get; set; }

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public event EventHandler<TabUnselectedEventArgs> TabUnselected;

        public event EventHandler<TabReselectedEventArgs> TabReselected;

        public Tab NewTab() => new Tab(this);

        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;

        public void AddTab(Tab tab) => AddTab(tab, tabs.Count == 0);

        public void AddTab(Tab tab, bool setSelected) => AddTab(tab, tabs.Count, setSelected);

        public void AddTab(Tab tab, int position, bool setSelected)
        {
            tabs.Insert(position, tab);
            strip.AddView(tab.View, position);
            if (setSelected)
            {
                SelectTab(tab);
            }
        }

        /// <summary>
        /// Removing the selected tab leaves no tab selected and tells no listener, whereas the
        /// Material TabLayout selects the tab before it (or the first) and notifies listeners.
        /// </summary>
        public void RemoveTab(Tab tab)
        {
            tabs.Remove(tab);
            strip.RemoveView(tab.View);
            if (selected == tab)
            {
                selected = null;
            }
        }

        public void RemoveAllTabs()
        {
            tabs.Clear();
            strip.RemoveAllViews();
            selected = null;
        }

        public void AddOnTabSelectedListener(IOnTabSelectedListener listener) => listeners.Add(listener);

        public void RemoveOnTabSelectedListener(IOnTabSelectedListener listener) => listeners.Remove(listener);

        public void ClearOnTabSelectedListeners() => listeners.Clear();

        public void SelectTab(Tab tab) => SelectTab(tab, true);

        /// <summary>
        /// The updateIndicator argument is ignored in this stub, since there is no indicator to
        /// move.
        /// </summary>
        public void SelectTab(Tab tab, bool updateIndicator)
        {
            if (tab != null && !tabs.Contains(tab))
            {
                return;
            }

            var previous = selected;
            if (previous == tab)
            {
                if (tab != null)
                {
                    foreach (var listener in listeners.ToArray())
                    {
                        listener.OnTabReselected(tab);
                    }

                    TabReselected?.Invoke(this, new TabReselectedEventArgs(tab));
                }

                return;
            }

            selected = tab;
            foreach (var t in tabs)
            {
                t.View.Selected = t == tab;
            }

            if (previous != null)
            {
                foreach (var listener in listeners.ToArray())
                {
                    listener.OnTabUnselected(previous);
                }

                TabUnselected?.Invoke(this, new TabUnselectedEventArgs(previous));
            }

            if (tab != null)
            {
                foreach (var listener in listeners.ToArray())
                {
                    listener.OnTabSelected(tab);
                }

                TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            }
        }

        /// <summary>Marks a tab selected without telling the listeners (the pager moved).</summary>
        internal void SetSelectedQuietly(Tab tab)
        {
            selected = tab;
            foreach (var t in tabs)
            {
                t.View.Selected = t == tab;
            }
        }

        /// <summary>
        /// Empty in this stub, so nothing scrolls or moves; the Material TabLayout scrolls the
        /// strip and slides the indicator toward the given position.
        /// </summary>
        public void SetScrollPosition(int position, float positionOffset, bool updateSelectedText)
        {
        }

        internal int IndexOf(Tab tab) => tabs.IndexOf(tab);

        public class Tab : Java.Lang.Object
        {
            readonly TabLayout parent;
            View customView;
            string text;

            internal Tab(TabLayout parent)
            {
                this.parent = parent;
                View = new TabView(parent.Context, this);
            }

            public TabView View { get; }

            public TabLayout Parent => parent;

            public int Position => parent.IndexOf(this);

            public bool IsSelected => parent.selected == this;

            public Java.Lang.Object Tag { get; set; }

            public string ContentDescription { get; set; }

            public string Text
            {
                get => text;
                set
                {
                    text = value;
                    View.Refresh();
                }
            }

            public Java.Lang.ICharSequence TextFormatted
            {
                get => text == null ? null : new Java.Lang.String(text);
                set => Text = value?.ToString();
            }

            public View CustomView => customView;

            public Tab SetText(string value)
            {
                Text = value;
                return this;
            }

            public Tab SetText(int resId)
            {
                Text = parent.Context.GetString(resId);
                return this;
            }

            /// <summary>
            /// The icon is ignored here; the Material Tab shows it beside the text.
            /// </summary>
            public Tab SetIcon(int resId) => this;

            public Tab SetTag(Java.Lang.Object tag)
            {
                Tag = tag;
                return this;
            }

            /// <summary>Inflates the layout as this tab's view.</summary>
            public Tab SetCustomView(int layoutResId) => SetCustomView(LayoutInflater.FromContext(parent.Context).Inflate(layoutResId, View, false));

            public Tab SetCustomView(View view)
            {
                customView = view;
                View.Refresh();
                return this;
            }

            public void Select() => parent.SelectTab(this);
        }

        /// <summary>A tab on screen: its custom view, else a text view with its text; a tap selects it.</summary>
        public sealed class TabView : LinearLayout
        {
            readonly Tab tab;
            readonly global::Android.Widget.TextView textView;

            internal TabView(Context context, Tab tab) : base(context)
            {
                this.tab = tab;
                Clickable = true;
                textView = new global::Android.Widget.TextView(context);
                Click += (s, e) => tab.Select();
                Refresh();
            }

            internal Tab Tab => tab;

            /// <summary>
            /// Shows only the custom view or the text, never an icon, and does not apply
            /// ContentDescription; the Material tab view can show an icon and text together and
            /// sets the content description.
            /// </summary>
            internal void Refresh()
            {
                RemoveAllViews();
                if (tab.CustomView != null)
                {
                    if (tab.CustomView.ParentGroup != null && tab.CustomView.ParentGroup != this)
                    {
                        tab.CustomView.ParentGroup.RemoveView(tab.CustomView);
                    }

                    AddView(tab.CustomView);
                }
                else
                {
                    textView.Text = tab.Text ?? "";
                    AddView(textView);
                }
            }
        }

        public interface IOnTabSelectedListener
        {
            void OnTabReselected(Tab tab);

            void OnTabSelected(Tab tab);

            void OnTabUnselected(Tab tab);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }

        public class TabUnselectedEventArgs : EventArgs
        {
            public TabUnselectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }

        public class TabReselectedEventArgs : EventArgs
        {
            public TabReselectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }
    }

    /// <summary>
    /// Reads no text, icon or layout from its attributes, unlike the Material TabItem.
    /// </summary>
    public class TabItem : View
    {
        public TabItem(Context context) : base(context)
        {
        }

        public TabItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public sealed class TabLayoutMediator : Java.Lang.Object
    {
        readonly TabLayout tabLayout;
        readonly ViewPager2 viewPager;
        readonly bool autoRefresh;
        readonly bool smoothScroll;
        readonly ITabConfigurationStrategy strategy;
        RV.Adapter adapter;
        PagerCallback pagerCallback;
        TabListener tabListener;
        AdapterObserver observer;
        bool attached;

        public TabLayoutMediator(TabLayout tabLayout, ViewPager2 viewPager, ITabConfigurationStrategy tabConfigurationStrategy)
            : this(tabLayout, viewPager, true, true, tabConfigurationStrategy)
        {
        }

        public TabLayoutMediator(TabLayout tabLayout, ViewPager2 viewPager, bool autoRefresh, ITabConfigurationStrategy tabConfigurationStrategy)
            : this(tabLayout, viewPager, autoRefresh, true, tabConfigurationStrategy)
        {
        }

        public TabLayoutMediator(TabLayout tabLayout, ViewPager2 viewPager, bool autoRefresh, bool smoothScroll, ITabConfigurationStrategy tabConfigurationStrategy)
        {
            this.tabLayout = tabLayout;
            this.viewPager = viewPager;
            this.autoRefresh = autoRefresh;
            this.smoothScroll = smoothScroll;
            strategy = tabConfigurationStrategy;
        }

        public bool IsAttached => attached;

        public void Attach()
        {
            if (attached)
            {
                throw new Java.Lang.IllegalStateException("TabLayoutMediator is already attached");
            }

            adapter = viewPager.Adapter;
            if (adapter == null)
            {
                throw new Java.Lang.IllegalStateException("TabLayoutMediator attached before ViewPager2 has an adapter");
            }

            attached = true;
            pagerCallback = new PagerCallback(tabLayout);
            viewPager.RegisterOnPageChangeCallback(pagerCallback);
            tabListener = new TabListener(viewPager, smoothScroll);
            tabLayout.AddOnTabSelectedListener(tabListener);
            if (autoRefresh)
            {
                observer = new AdapterObserver(this);
                adapter.RegisterAdapterDataObserver(observer);
            }

            Populate();
            tabLayout.SetScrollPosition(viewPager.CurrentItem, 0f, true);
        }

        public void Detach()
        {
            if (autoRefresh && adapter != null && observer != null)
            {
                adapter.UnregisterAdapterDataObserver(observer);
            }

            if (tabListener != null)
            {
                tabLayout.RemoveOnTabSelectedListener(tabListener);
            }

            if (pagerCallback != null)
            {
                viewPager.UnregisterOnPageChangeCallback(pagerCallback);
            }

            observer = null;
            tabListener = null;
            pagerCallback = null;
            adapter = null;
            attached = false;
        }

        void Populate()
        {
            tabLayout.RemoveAllTabs();
            if (adapter == null)
            {
                return;
            }

            var count = adapter.ItemCount;
            for (var i = 0; i < count; i++)
            {
                var tab = tabLayout.NewTab();
                strategy.OnConfigureTab(tab, i);
                tabLayout.AddTab(tab, false);
            }

            if (count > 0)
            {
                var current = Math.Min(viewPager.CurrentItem, count - 1);
                // The current page's tab is marked selected without calling listeners, whereas the
                // Material mediator calls selectTab here, so listeners hear of it.
                tabLayout.SetSelectedQuietly(tabLayout.GetTabAt(current));
            }
        }

        /// <summary>
        /// Reacts only to a selected page; the Material mediator's callback also follows scroll
        /// offsets to move the indicator.
        /// </summary>
        sealed class PagerCallback : ViewPager2.OnPageChangeCallback
        {
            readonly TabLayout tabLayout;

            internal PagerCallback(TabLayout tabLayout)
            {
                this.tabLayout = tabLayout;
            }

            public override void OnPageSelected(int position)
            {
                var tab = tabLayout.GetTabAt(position);
                if (tab != null && tabLayout.SelectedTabPosition != position)
                {
                    tabLayout.SelectTab(tab);
                }
            }
        }

        sealed class TabListener : Java.Lang.Object, TabLayout.IOnTabSelectedListener
        {
            readonly ViewPager2 viewPager;
            readonly bool smoothScroll;

            internal TabListener(ViewPager2 viewPager, bool smoothScroll)
            {
                this.viewPager = viewPager;
                this.smoothScroll = smoothScroll;
            }

            public void OnTabReselected(TabLayout.Tab tab)
            {
            }

            public void OnTabSelected(TabLayout.Tab tab) => viewPager.SetCurrentItem(tab.Position, smoothScroll);

            public void OnTabUnselected(TabLayout.Tab tab)
            {
            }
        }

        sealed class AdapterObserver : RV.AdapterDataObserver
        {
            readonly TabLayoutMediator mediator;

            internal AdapterObserver(TabLayoutMediator mediator)
            {
                this.mediator = mediator;
            }

            public override void OnChanged() => mediator.Populate();

            public override void OnItemRangeChanged(int positionStart, int itemCount) => mediator.Populate();

            public override void OnItemRangeInserted(int positionStart, int itemCount) => mediator.Populate();

            public override void OnItemRangeRemoved(int positionStart, int itemCount) => mediator.Populate();

            public override void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount) => mediator.Populate();
        }

        public interface ITabConfigurationStrategy
        {
            void OnConfigureTab(TabLayout.Tab tab, int position);
        }
    }
}
