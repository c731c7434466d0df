// Stands in for com.google.android.material.navigation: NavigationBarView (a menu of items, one
// selected; a tap selects an item through the listeners).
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

            if (item.IsChecked && reselectedListener != null)
            {
                reselectedListener.OnNavigationItemReselected(item);
                return true;
            }

            var accept = selectedListener?.OnNavigationItemSelected(item) ?? true;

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
    }
}
