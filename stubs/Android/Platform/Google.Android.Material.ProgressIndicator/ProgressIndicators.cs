// Stands in for com.google.android.material.progressindicator: progress indicators whose Show()/Hide() set their visibility.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Google.Android.Material.ProgressIndicator
{
    public abstract class BaseProgressIndicator : global::Android.Widget.ProgressBar
    {
        protected BaseProgressIndicator(Context context) : base(context)
        {
        }

        protected BaseProgressIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected BaseProgressIndicator(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected BaseProgressIndicator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// This stub shows and hides at once, with no delay or animation, unlike the library's
        /// indicator.
        /// </summary>
        public void Show() => Visibility = global::Android.Views.ViewStates.Visible;

        public void Hide() => Visibility = global::Android.Views.ViewStates.Invisible;

        public int ShowAnimationBehavior { get; set; }

        public int HideAnimationBehavior { get; set; }

        /// <summary>
        /// This stub ignores the colours, unlike the library, which draws the indicator in them.
        /// </summary>
        public void SetIndicatorColor(params int[] indicatorColors)
        {
        }

        public int TrackColor { get; set; }
    }

    public class CircularProgressIndicator : BaseProgressIndicator
    {
        public CircularProgressIndicator(Context context) : base(context)
        {
        }

        public CircularProgressIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CircularProgressIndicator(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CircularProgressIndicator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int IndicatorSize { get; set; }
    }

    public class LinearProgressIndicator : BaseProgressIndicator
    {
        public LinearProgressIndicator(Context context) : base(context)
        {
        }

        public LinearProgressIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearProgressIndicator(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected LinearProgressIndicator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
