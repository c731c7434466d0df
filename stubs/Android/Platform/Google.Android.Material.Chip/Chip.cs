// Stands in for com.google.android.material.chip: Chip (a checkable chip) and ChipGroup (checks its chips,
// one at a time when single selection is on).
using System;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Google.Android.Material.Chip
{
    public class Chip : AndroidX.AppCompat.Widget.AppCompatCheckBox
    {
        public Chip(Context context) : base(context)
        {
        }

        public Chip(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Chip(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Chip(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ColorStateList ChipBackgroundColor { get; set; }

        public ColorStateList ChipIconTint { get; set; }

        public ColorStateList ChipStrokeColor { get; set; }

        public bool Checkable { get; set; } = true;

        public bool CloseIconVisible { get; set; }

        public bool ChipIconVisible { get; set; }

        /// <summary>
        /// This stub ignores the id and shows no icon, unlike the library, which sets the chip icon
        /// from the drawable resource.
        /// </summary>
        public void SetChipIconResource(int id)
        {
        }

        public void SetChipBackgroundColorResource(int id) => ChipBackgroundColor = ColorStateList.ValueOf(new global::Android.Graphics.Color(Context.GetColor(id)));

        public override void Toggle()
        {
            if (Checkable)
            {
                base.Toggle();
            }
        }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            Checkable = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AndroidNs, "checkable", Checkable);
        }
    }

    public class ChipGroup : global::Android.Views.ViewGroup
    {
        IOnCheckedChangeListener listener;
        int checkedId = -1;
        int initialChecked;
        bool updating;

        public ChipGroup(Context context) : base(context)
        {
        }

        public ChipGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ChipGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ChipGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool SingleSelection { get; set; }

        public bool SelectionRequired { get; set; }

        public bool SingleLine { get; set; }

        /// <summary>
        /// Unlike the library, which gives -1 whenever single selection is off, this stub returns
        /// the first checked chip in that mode.
        /// </summary>
        public int CheckedChipId => SingleSelection ? checkedId : Children.OfType<Chip>().FirstOrDefault(c => c.Checked)?.Id ?? -1;

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => this.listener = listener;

        /// <summary>Checks the chip with that id (an id of no chip here changes nothing).</summary>
        public void Check(int id)
        {
            if (Children.OfType<Chip>().FirstOrDefault(c => c.Id == id) is Chip chip)
            {
                chip.Checked = true;
            }
        }

        public void ClearCheck()
        {
            updating = true;
            foreach (var chip in Children.OfType<Chip>())
            {
                chip.Checked = false;
            }

            updating = false;
            SetChecked(-1);
        }

        public override void OnViewAdded(global::Android.Views.View child)
        {
            base.OnViewAdded(child);
            if (child is Chip chip)
            {
                chip.GroupHook = ChipChanged;
            }
        }

        public override void OnViewRemoved(global::Android.Views.View child)
        {
            base.OnViewRemoved(child);
            if (child is Chip chip)
            {
                chip.GroupHook = null;
            }
        }

        void ChipChanged(CompoundButton chip, bool isChecked)
        {
            if (updating)
            {
                return;
            }

            if (isChecked)
            {
                if (SingleSelection)
                {
                    updating = true;
                    foreach (var other in Children.OfType<Chip>().Where(c => c != chip && c.Checked).ToList())
                    {
                        other.Checked = false;
                    }

                    updating = false;
                }

                SetChecked(chip.Id);
            }
            else if (chip.Id == checkedId)
            {
                if (SelectionRequired)
                {
                    updating = true;
                    chip.Checked = true;
                    updating = false;
                    return;
                }

                SetChecked(-1);
            }
        }

        void SetChecked(int id)
        {
            if (checkedId == id)
            {
                return;
            }

            checkedId = id;
            if (SingleSelection)
            {
                listener?.OnCheckedChanged(this, id);
            }
        }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            SingleSelection = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AppNs, "singleSelection", SingleSelection);
            SelectionRequired = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AppNs, "selectionRequired", SelectionRequired);
            initialChecked = StandIn.ResourceMap.Resolve(attrs.App("checkedChip"));
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            if (initialChecked != 0)
            {
                Check(initialChecked);
            }
        }

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(ChipGroup group, int checkedId);
        }
    }
}
