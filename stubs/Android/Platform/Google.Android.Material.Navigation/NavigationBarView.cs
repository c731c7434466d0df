// Stands in for com.google.android.material.navigation: NavigationBarView (a menu of items, one
// selected; a tap selects an item through the listeners) and NavigationView (the side menu).
using System;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Navigation
{
    public abstract class NavigationBarView : FrameLayout
    {
        readonly StandInMenu menu = new StandInMenu();
        IOnItemSelectedListener selectedListener;
        IOnItemReselectedListener reselectedListener;

        protected NavigationBarView(Context context) : base(context)
        {
        }

        protected NavigationBarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected NavigationBarView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected NavigationBarView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IMenu Menu => menu;

        internal StandInMenu StandInMenu => menu;

        public int LabelVisibilityMode { get; set; }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public event EventHandler<ItemReselectedEventArgs> ItemReselected;

        /// <summary>The checked item's id; setting it selects that item as a tap would.</summary>
        public int SelectedItemId
        {
            get => menu.Items.FirstOrDefault(i => i.IsChecked)?.ItemId ?? 0;
            set
            {
                var item = menu.FindItem(value);
                if (item != null)
                {
                    PerformItemSelected(item);
                }
            }
        }

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, menu);

        public void SetOnItemSelectedListener(IOnItemSelectedListener listener) => selectedListener = listener;

        public void SetOnItemReselectedListener(IOnItemReselectedListener listener) => reselectedListener = listener;

        /// <summary>A tap on an item: reselection, or selection (the item is checked when the listener agrees).</summary>
        public bool PerformItemSelected(IMenuItem item)
        {
            if (!item.IsEnabled || !item.IsVisible)
            {
                return false;
            }

            if (item.IsChecked && (reselectedListener != null || ItemReselected != null))
            {
                reselectedListener?.OnNavigationItemReselected(item);
                ItemReselected?.Invoke(this, new ItemReselectedEventArgs(item));
                return true;
            }

            var accept = selectedListener == null && ItemSelected == null;
            if (selectedListener != null)
            {
                accept |= selectedListener.OnNavigationItemSelected(item);
            }

            if (ItemSelected != null)
            {
                var args = new ItemSelectedEventArgs(true, item);
                ItemSelected(this, args);
                accept |= args.Handled;
            }

            if (accept)
            {
                CheckOnly(item);
            }

            return accept;
        }

        /// <summary>Checks this item and unchecks the others (no listener is called).</summary>
        internal void CheckOnly(IMenuItem item)
        {
            foreach (var other in menu.Items)
            {
                other.SetChecked(other == item);
            }
        }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var menuRes = StandIn.ResourceMap.Resolve(attrs.App("menu"));
            if (menuRes != 0)
            {
                InflateMenu(menuRes);
                if (menu.Size() > 0 && !menu.Items.Any(i => i.IsChecked))
                {
                    menu.GetItem(0).SetChecked(true);
                }
            }
        }

        public interface IOnItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem item);
        }

        public interface IOnItemReselectedListener
        {
            void OnNavigationItemReselected(IMenuItem item);
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }

        public class ItemReselectedEventArgs : EventArgs
        {
            public ItemReselectedEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }
        }
    }

    public class NavigationView : FrameLayout
    {
        readonly StandInMenu menu = new StandInMenu();
        IOnNavigationItemSelectedListener listener;

        public NavigationView(Context context) : base(context)
        {
        }

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected NavigationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IMenu Menu => menu;

        internal StandInMenu StandInMenu => menu;

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, menu);

        public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => this.listener = listener;

        public bool PerformItemSelected(IMenuItem item) => item.IsEnabled && (listener?.OnNavigationItemSelected(item) ?? false);

        public View GetHeaderView(int index) => ChildCount > index ? GetChildAt(index) : null;

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var menuRes = StandIn.ResourceMap.Resolve(attrs.App("menu"));
            if (menuRes != 0)
            {
                InflateMenu(menuRes);
            }

            var header = StandIn.ResourceMap.Resolve(attrs.App("headerLayout"));
            if (header != 0)
            {
                LayoutInflater.FromContext(Context).Inflate(header, this, true);
            }
        }

        public interface IOnNavigationItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem menuItem);
        }
    }
}
