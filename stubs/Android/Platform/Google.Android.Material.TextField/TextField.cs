// Stands in for com.google.android.material.textfield: TextInputLayout (a hint and error over its edit text) and TextInputEditText.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Google.Android.Material.TextField
{
    public class TextInputEditText : AndroidX.AppCompat.Widget.AppCompatEditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected TextInputEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class TextInputLayout : global::Android.Widget.LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected TextInputLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// These settings are only stored and nothing is drawn, whereas the Material
        /// TextInputLayout shows the hint, error and helper text, and setting Error there turns
        /// error display on.
        /// </summary>
        public string Hint { get; set; }

        public string Error { get; set; }

        public bool ErrorEnabled { get; set; }

        public string HelperText { get; set; }

        public bool HelperTextEnabled { get; set; }

        public bool HintEnabled { get; set; } = true;

        public int EndIconMode { get; set; }

        public bool PasswordVisibilityToggleEnabled { get; set; }

        /// <summary>
        /// Searches depth-first for the first EditText anywhere below, whereas the Material
        /// TextInputLayout keeps the single edit text added to it.
        /// </summary>
        public global::Android.Widget.EditText EditText => FindEditText(this);

        static global::Android.Widget.EditText FindEditText(global::Android.Views.ViewGroup group)
        {
            for (var i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (child is global::Android.Widget.EditText edit)
                {
                    return edit;
                }

                if (child is global::Android.Views.ViewGroup inner && FindEditText(inner) is global::Android.Widget.EditText found)
                {
                    return found;
                }
            }

            return null;
        }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var hint = attrs.Android("hint");
            if (hint != null)
            {
                Hint = global::Android.Widget.TextView.ResourceText(hint);
            }
        }
    }
}
