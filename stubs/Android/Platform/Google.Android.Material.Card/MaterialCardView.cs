// Stands in for com.google.android.material.card.MaterialCardView: a card with checked/dragged states (not drawn).
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Google.Android.Material.Card
{
    public class MaterialCardView : AndroidX.CardView.Widget.CardView
    {
        public MaterialCardView(Context context) : base(context)
        {
        }

        public MaterialCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MaterialCardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected MaterialCardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool Dragged { get; set; }

        public bool Checkable { get; set; }

        /// <summary>
        /// Unlike the library, where only a checkable, enabled card changes its checked state, this
        /// stub's Checked setter and Toggle ignore Checkable.
        /// </summary>
        public bool Checked { get; set; }

        public ColorStateList StrokeColorStateList { get; set; }

        public int StrokeWidth { get; set; }

        public void SetStrokeColor(int color) => StrokeColorStateList = ColorStateList.ValueOf(new global::Android.Graphics.Color(color));

        public void SetStrokeColor(ColorStateList color) => StrokeColorStateList = color;

        public void Toggle() => Checked = !Checked;
    }
}
