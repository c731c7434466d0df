// Stands in for androidx.cardview.widget.CardView: a frame with a card background color (not drawn).
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context)
        {
        }

        public CardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ColorStateList CardBackgroundColor { get; private set; }

        /// <summary>
        /// Radius, elevation, compat padding and corner overlap are only stored here; the real
        /// CardView uses them to draw and pad the card.
        /// </summary>
        public float Radius { get; set; }

        public float CardElevation { get; set; }

        public bool UseCompatPadding { get; set; }

        public bool PreventCornerOverlap { get; set; }

        public void SetCardBackgroundColor(int color) => CardBackgroundColor = ColorStateList.ValueOf(new Android.Graphics.Color(color));

        public void SetCardBackgroundColor(ColorStateList color) => CardBackgroundColor = color;
    }
}
