// Stands in for androidx.appcompat.widget.Toolbar: a title, a navigation icon whose tap goes to the
// navigation listener (or, as the activity's support action bar, to OnSupportNavigateUp), and a menu of
// action items whose taps go to the menu item listener.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        readonly StandInMenu menu = new StandInMenu();
        IOnClickListener navigationListener;
        IOnMenuItemClickListener menuItemListener;

        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public Java.Lang.ICharSequence TitleFormatted
        {
            get => Title == null ? null : new Java.Lang.String(Title);
            set => Title = value?.ToString();
        }

        public Drawable NavigationIcon { get; private set; }

        public Drawable Logo { get; private set; }

        public IMenu Menu => menu;

        internal StandInMenu StandInMenu => menu;

        /// <summary>Set when this toolbar is an activity's support action bar: the Up handling.</summary>
        internal Func<bool> ActionBarNavigationClick { get; set; }

        public void SetTitle(int resId) => Title = Context?.GetString(resId);

        public void SetNavigationIcon(int resId) => NavigationIcon = resId == 0 ? null : Drawable.ForResource(resId);

        public void SetNavigationIcon(Drawable icon) => NavigationIcon = icon;

        public void SetLogo(int resId) => Logo = resId == 0 ? null : Drawable.ForResource(resId);

        public void SetLogo(Drawable drawable) => Logo = drawable;

        public void SetNavigationOnClickListener(IOnClickListener listener) => navigationListener = listener;

        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) => menuItemListener = listener;

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, menu);

        /// <summary>True when tapping the navigation icon does something.</summary>
        internal bool HasNavigationAction => navigationListener != null || (ActionBarNavigationClick != null && (NavigationIcon != null || HomeAsUp));

        /// <summary>Set through the support action bar's SetDisplayHomeAsUpEnabled: the Up arrow shows.</summary>
        internal bool HomeAsUp { get; set; }

        /// <summary>A tap on the navigation icon.</summary>
        public bool PerformNavigationClick()
        {
            // The public Toolbar has no such method and takes taps on its own navigation button;
            // in this stub a set listener wins, else the action-bar Up handling answers, and false
            // comes back when neither is set.
            if (navigationListener != null)
            {
                navigationListener.OnClick(this);
                return true;
            }

            return ActionBarNavigationClick?.Invoke() ?? false;
        }

        /// <summary>A tap on one of the toolbar's action items.</summary>
        public bool PerformMenuItemClick(IMenuItem item)
        {
            // The public Toolbar has no such method either; here a disabled item is refused, the
            // listener goes first, and only a support-action-bar toolbar inside an activity falls
            // back to OnOptionsItemSelected.
            if (!item.IsEnabled)
            {
                return false;
            }

            var handled = menuItemListener?.OnMenuItemClick(item) ?? false;

            if (!handled && ActionBarNavigationClick != null && Context is Android.App.Activity activity)
            {
                handled = activity.OnOptionsItemSelected(item);
            }

            return handled;
        }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var title = attrs.App("title") ?? attrs.Android("title");
            if (title != null)
            {
                Title = Android.Widget.TextView.ResourceText(title);
            }

            var navigationIcon = StandIn.ResourceMap.Resolve(attrs.App("navigationIcon"));
            if (navigationIcon != 0)
            {
                SetNavigationIcon(navigationIcon);
            }

            var logo = StandIn.ResourceMap.Resolve(attrs.App("logo"));
            if (logo != 0)
            {
                SetLogo(logo);
            }

            var menuRes = StandIn.ResourceMap.Resolve(attrs.App("menu"));
            if (menuRes != 0)
            {
                InflateMenu(menuRes);
            }
        }

        public interface IOnMenuItemClickListener
        {
            bool OnMenuItemClick(IMenuItem item);
        }
    }
}
