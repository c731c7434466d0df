// Stands in for android.widget's layouts and plain views (FrameLayout, LinearLayout, RelativeLayout,
// GridLayout, ScrollView, HorizontalScrollView, ProgressBar, Space, ImageView, ImageButton): children and
// state are kept, nothing is laid out or drawn.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public GravityFlags ForegroundGravity { get; set; }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        public GravityFlags Gravity { get; set; }

        public float WeightSum { get; set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var orientation = attrs.Android("orientation");
            if (orientation != null)
            {
                Orientation = orientation == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            }
        }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public float Weight { get; set; }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>
            /// The rule is dropped, so children keep no relative position; Android's addRule stores
            /// the verb in the child's rules for RelativeLayout to place it.
            /// </summary>
            public void AddRule(LayoutRules verb)
            {
            }

            public void AddRule(LayoutRules verb, int subject)
            {
            }
        }
    }

    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context)
        {
        }

        public GridLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public GridLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected GridLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ColumnCount { get; set; }

        public int RowCount { get; set; }

        public GridOrientation Orientation { get; set; }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Does nothing here, unlike Android, where this scrolls to the top or bottom edge by
        /// direction.
        /// </summary>
        public void FullScroll(FocusSearchDirection direction)
        {
        }

        /// <summary>
        /// Jumps at once through ScrollTo; Android animates the scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);

        /// <summary>
        /// True whenever there is a child, for either direction; Android answers false at the edge
        /// the direction points to or when the content fits.
        /// </summary>
        public override bool CanScrollVertically(int direction) => ChildCount > 0;
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);

        /// <summary>
        /// Does nothing; Android scrolls to the left or right edge.
        /// </summary>
        public void FullScroll(FocusSearchDirection direction)
        {
        }

        /// <summary>
        /// As in ScrollView, true with any child, whatever the direction.
        /// </summary>
        public override bool CanScrollHorizontally(int direction) => ChildCount > 0;
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Progress takes any value here; Android clamps it into Min..Max, so setting 150 with Max
        /// 100 reads back 100 there but 150 here.
        /// </summary>
        public int Progress { get; set; }

        public int Max { get; set; } = 100;

        public int Min { get; set; }

        public bool Indeterminate { get; set; } = true;

        public ColorStateList ProgressTintList { get; set; }

        public ColorStateList IndeterminateTintList { get; set; }

        /// <summary>
        /// The animate flag is ignored and the value is set at once.
        /// </summary>
        public void SetProgress(int progress, bool animate) => Progress = progress;

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            Max = attrs.GetAttributeIntValue(StandIn.XmlAttributeSet.AndroidNs, "max", Max);
            Progress = attrs.GetAttributeIntValue(StandIn.XmlAttributeSet.AndroidNs, "progress", Progress);
            Indeterminate = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AndroidNs, "indeterminate", Indeterminate);
        }
    }

    public class Space : View
    {
        public Space(Context context) : base(context)
        {
        }

        public Space(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Space(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Space(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Drawable Drawable { get; private set; }

        /// <summary>The drawable resource last set (0 when none or set otherwise).</summary>
        public int ImageResourceId { get; private set; }

        public ColorStateList ImageTintList { get; set; }

        public ScaleType GetScaleType() => scaleType;

        ScaleType scaleType = ScaleType.FitCenter;

        public void SetScaleType(ScaleType type) => scaleType = type;

        public bool AdjustViewBounds { get; set; }

        public void SetImageResource(int resId)
        {
            ImageResourceId = resId;
            Drawable = resId == 0 ? null : Drawable.ForResource(resId);
        }

        public void SetImageDrawable(Drawable drawable)
        {
            ImageResourceId = drawable?.ResourceId ?? 0;
            Drawable = drawable;
        }

        public void SetImageBitmap(Bitmap bitmap)
        {
            ImageResourceId = 0;
            // The bitmap is ignored: Drawable becomes an empty BitmapDrawable, where Android wraps
            // the given bitmap.
            Drawable = new BitmapDrawable();
        }

        /// <summary>
        /// Does nothing; Android tints the image with this color.
        /// </summary>
        public void SetColorFilter(Color color)
        {
        }

        public void ClearColorFilter()
        {
        }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var src = StandIn.ResourceMap.Resolve(attrs.Android("src") ?? attrs.App("srcCompat"));
            if (src != 0)
            {
                SetImageResource(src);
            }
        }

        public enum ScaleType
        {
            Matrix = 0,
            FitXy = 1,
            FitStart = 2,
            FitCenter = 3,
            FitEnd = 4,
            Center = 5,
            CenterCrop = 6,
            CenterInside = 7,
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            // Android's ImageButton is also made focusable; here only Clickable is set.
            Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Clickable = true;
        }

        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public enum GridOrientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public enum LayoutRules
    {
        AlignParentTop = 10,
        AlignParentBottom = 12,
        CenterInParent = 13,
        CenterHorizontal = 14,
        CenterVertical = 15,
        Below = 3,
        Above = 2,
        RightOf = 1,
        LeftOf = 0,
    }
}
