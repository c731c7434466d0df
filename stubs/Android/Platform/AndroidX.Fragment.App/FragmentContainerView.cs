// Stands in for androidx.fragment.app.FragmentContainerView: the frame a fragment's view goes into.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// Any child view is accepted. AndroidX throws unless the added view belongs to a fragment.
    /// </summary>
    public class FragmentContainerView : FrameLayout
    {
        public FragmentContainerView(Context context) : base(context)
        {
        }

        public FragmentContainerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FragmentContainerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected FragmentContainerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
