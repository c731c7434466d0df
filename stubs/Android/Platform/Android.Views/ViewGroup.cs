// Stands in for android.view.ViewGroup: a view holding an ordered list of child views.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public int IndexOfChild(View child) => children.IndexOf(child);

        internal IReadOnlyList<View> Children => children;

        public virtual void AddView(View child) => AddView(child, -1, null);

        public virtual void AddView(View child, int index) => AddView(child, index, null);

        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        public virtual void AddView(View child, int width, int height) => AddView(child, -1, GenerateLayoutParams(width, height));

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null)
            {
                throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            }

            if (child.ParentGroup != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }

            if (@params != null)
            {
                child.LayoutParameters = @params;
            }
            else if (child.LayoutParameters == null)
            {
                child.LayoutParameters = GenerateLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            }

            // An index past the end appends here, while Android throws IndexOutOfBoundsException.
            if (index < 0 || index > children.Count)
            {
                children.Add(child);
            }
            else
            {
                children.Insert(index, child);
            }

            child.ParentGroup = this;
            OnViewAdded(child);
            if (IsAttachedToWindow)
            {
                child.DispatchAttached(true);
            }
        }

        public virtual void RemoveView(View view)
        {
            var index = children.IndexOf(view);
            if (index >= 0)
            {
                RemoveViewAt(index);
            }
        }

        public virtual void RemoveViewAt(int index)
        {
            var child = children[index];
            children.RemoveAt(index);
            child.ParentGroup = null;
            child.DispatchAttached(false);
            OnViewRemoved(child);
        }

        public virtual void RemoveAllViews()
        {
            while (children.Count > 0)
            {
                RemoveViewAt(children.Count - 1);
            }
        }

        public void RemoveAllViewsInLayout() => RemoveAllViews();

        public virtual void OnViewAdded(View child)
        {
        }

        public virtual void OnViewRemoved(View child)
        {
        }

        /// <summary>The layout params a child gets here (subclasses give their own kind).</summary>
        internal virtual LayoutParams GenerateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }

            foreach (var child in children.ToArray())
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            var self = base.FindViewWithTagTraversal(tag);
            if (self != null)
            {
                return self;
            }

            foreach (var child in children.ToArray())
            {
                var found = child.FindViewWithTagTraversal(tag);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        internal override void DispatchAttached(bool isAttached)
        {
            base.DispatchAttached(isAttached);
            foreach (var child in children.ToArray())
            {
                child.DispatchAttached(isAttached);
            }
        }

        public override WindowInsets DispatchApplyWindowInsets(WindowInsets insets)
        {
            var result = base.DispatchApplyWindowInsets(insets);
            foreach (var child in children.ToArray())
            {
                // Each child gets the insets passed in, not this group's result, and gets them
                // even when the group consumed them; Android passes the result and stops once the
                // insets are consumed.
                child.DispatchApplyWindowInsets(insets);
            }

            return result;
        }

        IViewParent IViewParent.Parent => Parent;

        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            // Only forwards up the chain; Android also records the flag on this group, and
            // OnInterceptTouchEvent is never consulted here.
            ParentGroup?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>
        /// Leaves the rect untouched here, while Android shifts it between the two views'
        /// coordinates.
        /// </summary>
        public void OffsetDescendantRectToMyCoords(View descendant, Rect rect)
        {
        }

        public void OffsetRectIntoDescendantCoords(View descendant, Rect rect)
        {
        }

        public bool ClipChildren { get; set; } = true;

        public bool ClipToPadding { get; set; } = true;

        public Android.Animation.LayoutTransition LayoutTransition { get; set; }

        /// <summary>Stands in for ViewGroup.LayoutParams: a width and height (or MatchParent / WrapContent).</summary>
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public int MarginStart
            {
                get => LeftMargin;
                set => LeftMargin = value;
            }

            public int MarginEnd
            {
                get => RightMargin;
                set => RightMargin = value;
            }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }
}
