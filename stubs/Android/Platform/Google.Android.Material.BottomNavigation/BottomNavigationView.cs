// Stands in for com.google.android.material.bottomnavigation.BottomNavigationView: the bottom bar of
// menu items (see NavigationBarView).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : Google.Android.Material.Navigation.NavigationBarView
    {
        public BottomNavigationView(Context context) : base(context)
        {
        }

        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public BottomNavigationView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected BottomNavigationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
