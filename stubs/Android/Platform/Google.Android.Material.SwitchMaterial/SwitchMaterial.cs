// Stands in for com.google.android.material.switchmaterial.SwitchMaterial: an on/off switch.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Google.Android.Material.SwitchMaterial
{
    public class SwitchMaterial : AndroidX.AppCompat.Widget.SwitchCompat
    {
        public SwitchMaterial(Context context) : base(context)
        {
        }

        public SwitchMaterial(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SwitchMaterial(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected SwitchMaterial(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
