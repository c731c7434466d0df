// Stands in for android.widget.PopupMenu: Show() puts the menu on the stand-in phone's screen; tapping
// an item's title calls the item click listener, then the menu goes away.
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class PopupMenu : Java.Lang.Object
    {
        readonly StandInMenu menu = new StandInMenu();
        IOnMenuItemClickListener clickListener;
        IOnDismissListener dismissListener;

        public PopupMenu(Context context, View anchor)
        {
            Context = context;
            Anchor = anchor;
            MenuInflater = new MenuInflater(context);
        }

        /// <summary>
        /// The gravity is ignored; Android aligns the popup to the anchor by it.
        /// </summary>
        public PopupMenu(Context context, View anchor, GravityFlags gravity) : this(context, anchor)
        {
        }

        public Context Context { get; }

        public View Anchor { get; }

        public IMenu Menu => menu;

        public MenuInflater MenuInflater { get; }

        public bool IsShowing => StandIn.Phone.Popup == this;

        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, menu);

        /// <summary>
        /// Does nothing; Android shows item icons when this is true.
        /// </summary>
        public void SetForceShowIcon(bool forceShowIcon)
        {
        }

        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) => clickListener = listener;

        public void SetOnDismissListener(IOnDismissListener listener) => dismissListener = listener;

        public void Show() => StandIn.Phone.Popup = this;

        public void Dismiss()
        {
            if (StandIn.Phone.Popup != this)
            {
                return;
            }

            StandIn.Phone.Popup = null;
            dismissListener?.OnDismiss(this);
        }

        /// <summary>A tap on an item: the listener is called and the menu closes.</summary>
        internal bool PerformItemClick(IMenuItem item)
        {
            if (!item.IsEnabled)
            {
                return false;
            }

            var handled = clickListener?.OnMenuItemClick(item) ?? false;
            Dismiss();
            return handled;
        }

        public interface IOnMenuItemClickListener
        {
            bool OnMenuItemClick(IMenuItem item);
        }

        public interface IOnDismissListener
        {
            void OnDismiss(PopupMenu menu);
        }
    }
}
