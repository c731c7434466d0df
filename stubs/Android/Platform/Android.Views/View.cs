// Stands in for android.view.View: a plain in-memory view with id, visibility, state flags, tag,
// listeners and real .NET events (Click, LongClick, Touch); nothing is measured or drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        static readonly List<IOnClickListener> NoListeners = new List<IOnClickListener>();

        ViewStates visibility = ViewStates.Visible;
        bool enabled = true;
        bool attached;
        IOnClickListener clickListener;
        IOnLongClickListener longClickListener;
        IOnTouchListener touchListener;
        IOnApplyWindowInsetsListener insetsListener;
        List<IOnAttachStateChangeListener> attachListeners;
        ViewTreeObserver treeObserver;
        int measuredWidth = -1;
        int measuredHeight = -1;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Context = Android.App.Application.Context;
        }

        public Context Context { get; private set; }

        public virtual int Id { get; set; } = NoId;

        public const int NoId = -1;

        public virtual ViewStates Visibility
        {
            get => visibility;
            set => visibility = value;
        }

        public virtual bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        public bool Clickable { get; set; }

        public bool LongClickable { get; set; }

        public bool Focusable { get; set; }

        public bool FocusableInTouchMode { get; set; }

        public virtual bool Selected { get; set; }

        public virtual bool Activated { get; set; }

        public bool Pressed { get; set; }

        public float Alpha { get; set; } = 1f;

        public float ScaleX { get; set; } = 1f;

        public float ScaleY { get; set; } = 1f;

        public float TranslationX { get; set; }

        public float TranslationY { get; set; }

        public float Rotation { get; set; }

        public float Elevation { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public string ContentDescription { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public Drawable Background { get; set; }

        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IViewParent Parent => ParentGroup;

        internal ViewGroup ParentGroup { get; set; }

        public View RootView
        {
            get
            {
                var view = this;
                while (view.ParentGroup != null)
                {
                    view = view.ParentGroup;
                }

                return view;
            }
        }

        // --- padding, size and scroll: stored values, no layout pass ---

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public int PaddingStart => PaddingLeft;

        public int PaddingEnd => PaddingRight;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);

        /// <summary>A fixed size from the layout params; match_parent takes the parent's (or the screen's) width.</summary>
        public int Width => measuredWidth >= 0 ? measuredWidth : Extent(true);

        public int Height => measuredHeight >= 0 ? measuredHeight : Extent(false);

        public int MeasuredWidth => Width;

        public int MeasuredHeight => Height;

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right => Left + Width;

        public int Bottom => Top + Height;

        public int ScrollX { get; private set; }

        public int ScrollY { get; private set; }

        int Extent(bool horizontal)
        {
            var size = horizontal ? LayoutParameters?.Width : LayoutParameters?.Height;
            if (size > 0)
            {
                return size.Value;
            }

            if (size == ViewGroup.LayoutParams.MatchParent || (size == null && ParentGroup == null))
            {
                if (ParentGroup != null)
                {
                    return horizontal ? ParentGroup.Width : ParentGroup.Height;
                }

                var metrics = Android.Content.Res.Resources.Shared.DisplayMetrics;
                return horizontal ? metrics.WidthPixels : metrics.HeightPixels;
            }

            return 0;
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            this.measuredWidth = measuredWidth;
            this.measuredHeight = measuredHeight;
        }

        /// <summary>
        /// This empty base never sets a measured size, unlike Android, whose default onMeasure
        /// does.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        /// <summary>
        /// Only left and top are stored and right and bottom are ignored, unlike Android, which
        /// sets all four edges.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
        }

        public virtual void ScrollTo(int x, int y)
        {
            var oldX = ScrollX;
            var oldY = ScrollY;
            ScrollX = x;
            ScrollY = y;
            if (oldX != x || oldY != y)
            {
                OnScrollChanged(x, y, oldX, oldY);
            }
        }

        public void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);

        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
        }

        public virtual bool CanScrollHorizontally(int direction) => false;

        public virtual bool CanScrollVertically(int direction) => false;

        public void GetDrawingRect(Rect outRect) => outRect.Set(ScrollX, ScrollY, ScrollX + Width, ScrollY + Height);

        public void GetLocationOnScreen(int[] location)
        {
            // Always 0,0 here; Android reports the view's real position on screen.
            location[0] = 0;
            location[1] = 0;
        }

        // --- drawing: accepted, nothing drawn ---

        public virtual void Draw(Canvas canvas) => OnDraw(canvas);

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public void Invalidate()
        {
        }

        public void PostInvalidate()
        {
        }

        public void RequestLayout()
        {
        }

        public void ForceLayout()
        {
        }

        public void JumpDrawablesToCurrentState()
        {
        }

        /// <summary>Insets are dispatched to this view (and its children) on the next loop turn when attached.</summary>
        public void RequestApplyInsets()
        {
            StandIn.MainQueue.Instance.Post(() =>
            {
                if (attached)
                {
                    DispatchApplyWindowInsets(new WindowInsets());
                }
            });
        }

        /// <summary>
        /// Nothing gains focus and HasFocus stays false, while Android moves focus to the view.
        /// </summary>
        public bool RequestFocus() => Focusable;

        public void ClearFocus()
        {
        }

        public bool HasFocus => false;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Drawable.ForResource(resid);

        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;

        // --- finding views ---

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);

        /// <summary>
        /// A match on equal ToString text also counts here, and a null tag matches a view whose tag
        /// is null; Android compares with equals and returns null for a null tag.
        /// </summary>
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => Equals(Tag, tag) || (Tag != null && tag != null && Tag.ToString() == tag.ToString()) ? this : null;

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.FromContext(context).Inflate(resource, root);

        // --- clicks and touches ---

        public event EventHandler Click
        {
            add
            {
                ClickHandlers += value;
                Clickable = true;
            }
            remove => ClickHandlers -= value;
        }

        /// <summary>
        /// In Xamarin, Click and SetOnClickListener share one listener, so the later replaces the
        /// earlier; here both are kept, and CallOnClick runs both.
        /// </summary>
        EventHandler ClickHandlers;

        /// <summary>
        /// Subscribing here leaves LongClickable unchanged, unlike Xamarin, whose LongClick
        /// subscription goes through SetOnLongClickListener.
        /// </summary>
        public event EventHandler<LongClickEventArgs> LongClick;

        public event EventHandler<TouchEventArgs> Touch;

        public void SetOnClickListener(IOnClickListener l)
        {
            clickListener = l;
            if (l != null)
            {
                Clickable = true;
            }
        }

        public void SetOnLongClickListener(IOnLongClickListener l)
        {
            longClickListener = l;
            // A null listener clears LongClickable here, while Android's setOnLongClickListener
            // only ever turns it on.
            LongClickable = l != null;
        }

        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;

        /// <summary>True when something listens for this view's clicks (the host taps such views).</summary>
        public bool HasOnClickListeners => clickListener != null || ClickHandlers != null;

        /// <summary>Raises Click and calls the click listener; true when there was someone to call.</summary>
        public virtual bool CallOnClick()
        {
            var handlers = ClickHandlers;
            var listener = clickListener;
            handlers?.Invoke(this, EventArgs.Empty);
            listener?.OnClick(this);
            return handlers != null || listener != null;
        }

        /// <summary>What a tap does: for most views the same as CallOnClick.</summary>
        public virtual bool PerformClick() => CallOnClick();

        public virtual bool PerformLongClick()
        {
            var args = new LongClickEventArgs(true);
            LongClick?.Invoke(this, args);
            // Any LongClick subscriber makes this true whatever Handled is set to, unlike Xamarin,
            // which returns the handler's Handled value.
            return (longClickListener?.OnLongClick(this) ?? false) || LongClick != null;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            // The touch listener runs even when the view is disabled, unlike Android, which skips
            // it then.
            if (touchListener != null && touchListener.OnTouch(this, e))
            {
                return true;
            }

            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }

            return OnTouchEvent(e);
        }

        /// <summary>
        /// Always false here, so a touch never leads to a click; Android's onTouchEvent handles
        /// presses and clicks for clickable views.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        // --- window, attach state, insets ---

        public bool IsAttachedToWindow => attached;

        public Android.OS.IBinder WindowToken => attached ? WindowTokenValue : null;

        static readonly Android.OS.IBinder WindowTokenValue = new Android.OS.Binder();

        /// <summary>Visible itself and up the whole parent chain, inside a window.</summary>
        public bool IsShown
        {
            get
            {
                for (View view = this; view != null; view = view.ParentGroup)
                {
                    if (view.Visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                }

                return attached;
            }
        }

        public void AddOnAttachStateChangeListener(IOnAttachStateChangeListener listener)
        {
            (attachListeners ?? (attachListeners = new List<IOnAttachStateChangeListener>())).Add(listener);
        }

        public void RemoveOnAttachStateChangeListener(IOnAttachStateChangeListener listener) => attachListeners?.Remove(listener);

        internal virtual void DispatchAttached(bool isAttached)
        {
            if (attached == isAttached)
            {
                return;
            }

            attached = isAttached;
            if (isAttached)
            {
                OnAttachedToWindow();
            }
            else
            {
                OnDetachedFromWindow();
            }

            if (attachListeners != null)
            {
                foreach (var listener in attachListeners.ToArray())
                {
                    if (isAttached)
                    {
                        listener.OnViewAttachedToWindow(this);
                    }
                    else
                    {
                        listener.OnViewDetachedFromWindow(this);
                    }
                }
            }

            if (isAttached)
            {
                treeObserver?.ScheduleLayout();
            }
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        public void SetOnApplyWindowInsetsListener(IOnApplyWindowInsetsListener listener) => insetsListener = listener;

        internal IOnApplyWindowInsetsListener InsetsListener => insetsListener;

        public virtual WindowInsets DispatchApplyWindowInsets(WindowInsets insets)
        {
            // Without a listener, insets come back unchanged and OnApplyWindowInsets is never
            // called, unlike Android, which calls it.
            return insetsListener != null ? insetsListener.OnApplyWindowInsets(this, insets) : insets;
        }

        public virtual WindowInsets OnApplyWindowInsets(WindowInsets insets) => insets;

        public ViewTreeObserver ViewTreeObserver => treeObserver ?? (treeObserver = new ViewTreeObserver(this));

        // --- posting to the main thread ---

        public bool Post(Action action)
        {
            // The action goes straight to the main queue even while the view is detached; Android
            // holds it until the view is attached.
            StandIn.MainQueue.Instance.Post(action);
            return true;
        }

        public bool Post(Java.Lang.IRunnable action)
        {
            StandIn.MainQueue.Instance.Post(action.Run);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            StandIn.MainQueue.Instance.PostDelayed(action, delayMillis);
            return true;
        }

        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis)
        {
            StandIn.MainQueue.Instance.PostDelayed(action.Run, delayMillis);
            return true;
        }

        // --- inflation ---

        /// <summary>Takes the XML attributes the stand-in knows (subclasses add their own).</summary>
        internal virtual void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            var id = attrs.Android("id");
            if (id != null)
            {
                Id = StandIn.ResourceMap.Resolve(id);
            }

            var visibility = attrs.Android("visibility");
            if (visibility != null)
            {
                Visibility = LayoutInflater.ParseVisibility(visibility);
            }

            Enabled = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AndroidNs, "enabled", Enabled);
            Clickable = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AndroidNs, "clickable", Clickable);
            Focusable = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AndroidNs, "focusable", Focusable);
            Alpha = attrs.GetAttributeFloatValue(StandIn.XmlAttributeSet.AndroidNs, "alpha", Alpha);
            var tag = attrs.Android("tag");
            if (tag != null)
            {
                Tag = tag;
            }

            var description = attrs.Android("contentDescription");
            if (description != null)
            {
                ContentDescription = description;
            }

            var background = attrs.Android("background");
            if (background != null)
            {
                var resId = StandIn.ResourceMap.Resolve(background);
                Background = resId != 0 ? Drawable.ForResource(resId) : new ColorDrawable(new Color(StandIn.ResourceMap.ParseColor(background)));
            }
        }

        internal void FinishInflate() => OnFinishInflate();

        protected virtual void OnFinishInflate()
        {
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public override string ToString()
        {
            var name = StandIn.ResourceMap.GetName(Id);
            return GetType().Name + (name != null ? " #" + name : "");
        }

        // --- nested listener interfaces and event args ---

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener
        {
            bool OnLongClick(View v);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnAttachStateChangeListener
        {
            void OnViewAttachedToWindow(View attachedView);

            void OnViewDetachedFromWindow(View detachedView);
        }

        public interface IOnApplyWindowInsetsListener
        {
            WindowInsets OnApplyWindowInsets(View v, WindowInsets insets);
        }

        public interface IOnFocusChangeListener
        {
            void OnFocusChange(View v, bool hasFocus);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public static class MeasureSpec
        {
            public const int Unspecified = 0;
            public const int Exactly = 1 << 30;
            public const int AtMost = 2 << 30;

            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;

            public static int GetMode(int measureSpec) => measureSpec & unchecked((int)0xc0000000);

            public static int MakeMeasureSpec(int size, int mode) => (size & 0x3fffffff) | mode;
        }
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum TextAlignment
    {
        Inherit = 0,
        Gravity = 1,
        TextStart = 2,
        TextEnd = 3,
        Center = 4,
        ViewStart = 5,
        ViewEnd = 6,
    }

    /// <summary>Stands in for android.view.ViewParent.</summary>
    public interface IViewParent
    {
        IViewParent Parent { get; }

        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);

        void RequestLayout();
    }

    /// <summary>Stands in for android.view.WindowInsets: no system bars take room on the stand-in phone.</summary>
    public class WindowInsets : Java.Lang.Object
    {
        public static readonly WindowInsets Consumed = new WindowInsets();

        public int SystemWindowInsetTop => 0;

        public int SystemWindowInsetBottom => 0;
    }
}
