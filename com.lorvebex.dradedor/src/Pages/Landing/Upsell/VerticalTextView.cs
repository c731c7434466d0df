/*
 * A text view that draws its text turned a quarter turn, reading from bottom to top. OnMeasure
 * swaps the measured sides, and OnDraw rotates the canvas to match and draws only the text itself.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using AndroidX.AppCompat.Widget;

namespace com.lorvebex.dradedor.Pages.Landing.Upsell
{
    [Register("com.app.androidstudio.VerticalTextView")]
    public class VerticalTextView : AppCompatTextView
    {
        // the width of the text view
        private int _width;

        // the height of the text view
        private int _height;
        private readonly Rect _bounds = new();


        public VerticalTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public VerticalTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public VerticalTextView(Context context) : base(context)
        {
        }


        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // Swaps the sides the base measurement found, so a text that measures 200 by 40
            // reports 40 wide and 200 tall; _width and _height keep these values for OnDraw.
            _height = MeasuredWidth;
            _width = MeasuredHeight;

            SetMeasuredDimension(_width, _height);
        }

        protected override void OnDraw(Canvas canvas)
        {
            // save the canvas
            canvas.Save();

            // makes the TextView map from bottom to begin
            canvas.Translate(_width, _height);

            // rotates the canvas on the opposite direction
            canvas.Rotate(-90);

            var textPaint = Paint;
            // The base OnDraw is not called, so the color of the default text state is copied onto
            // the paint here.
            textPaint.Color = new Color(TextColors.DefaultColor);

            var textToDraw = Text;

            textPaint.GetTextBounds(textToDraw, 0, textToDraw.Length, _bounds);

            
            // After the rotation, x runs up from the bottom edge and y runs across the view. A y
            // of (bounds height - width) / 2, e.g. (20 - 40) / 2 = -10 for a view 40 wide, centers
            // the glyphs across the width.
            canvas.DrawText(textToDraw,
                CompoundPaddingLeft, ((_bounds.Height() - _width) / 2f), textPaint);

            // restore the canvas
            canvas.Restore();
        }
    }
}
