// Stands in for com.google.android.material.checkbox.MaterialCheckBox: a check box.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Google.Android.Material.CheckBox
{
    public class MaterialCheckBox : AndroidX.AppCompat.Widget.AppCompatCheckBox
    {
        public MaterialCheckBox(Context context) : base(context)
        {
        }

        public MaterialCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MaterialCheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected MaterialCheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
