// Stands in for com.google.android.material.textview.MaterialTextView: a text view.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Google.Android.Material.TextView
{
    public class MaterialTextView : AndroidX.AppCompat.Widget.AppCompatTextView
    {
        public MaterialTextView(Context context) : base(context)
        {
        }

        public MaterialTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MaterialTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected MaterialTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
