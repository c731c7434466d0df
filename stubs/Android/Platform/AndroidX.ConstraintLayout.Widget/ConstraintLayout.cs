// Stands in for androidx.constraintlayout.widget: ConstraintLayout (a plain view group, nothing is
// constrained) and Group, whose visibility is applied to the views it references
// (app:constraint_referenced_ids).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            // Referenced views get the group's visibility only here, on a visibility set, or on
            // SetReferencedIds; the real ConstraintLayout applies it again before each layout.
            foreach (var helper in Children.OfType<ConstraintHelper>())
            {
                helper.UpdateReferenced();
            }
        }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public abstract class ConstraintHelper : View
    {
        int[] referencedIds = new int[0];

        protected ConstraintHelper(Context context) : base(context)
        {
        }

        protected ConstraintHelper(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ConstraintHelper(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public int[] GetReferencedIds() => referencedIds.ToArray();

        public void SetReferencedIds(int[] ids)
        {
            referencedIds = ids?.ToArray() ?? new int[0];
            UpdateReferenced();
        }

        /// <summary>The referenced views among the parent's children.</summary>
        internal IEnumerable<View> Referenced()
        {
            var parent = ParentGroup;
            if (parent == null)
            {
                yield break;
            }

            foreach (var id in referencedIds)
            {
                var view = parent.FindViewById(id);
                if (view != null && view != this)
                {
                    yield return view;
                }
            }
        }

        internal virtual void UpdateReferenced()
        {
        }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var ids = attrs.App("constraint_referenced_ids");
            if (ids != null)
            {
                referencedIds = ids.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0)
                    .Select(s => StandIn.ResourceMap.GetOrAddId("Id", s.StartsWith("@") ? s.Substring(s.IndexOf('/') + 1) : s))
                    .ToArray();
            }
        }
    }

    public class Group : ConstraintHelper
    {
        ViewStates visibility = ViewStates.Visible;

        public Group(Context context) : base(context)
        {
        }

        public Group(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Group(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>Setting it sets the referenced views' visibility too.</summary>
        public override ViewStates Visibility
        {
            get => visibility;
            set
            {
                visibility = value;
                UpdateReferenced();
            }
        }

        internal override void UpdateReferenced()
        {
            foreach (var view in Referenced())
            {
                view.Visibility = visibility;
            }
        }
    }

    /// <summary>
    /// Keeps the default visibility here; the real Guideline makes itself GONE and ignores later
    /// visibility changes.
    /// </summary>
    public class Guideline : View
    {
        public Guideline(Context context) : base(context)
        {
        }

        public Guideline(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
