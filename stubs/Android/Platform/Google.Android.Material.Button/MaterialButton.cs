// Stands in for com.google.android.material.button: MaterialButton (an icon and, inside a toggle group,
// a checked state) and MaterialButtonToggleGroup (checks its buttons, single selection when asked).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Button
{
    public class MaterialButton : AndroidX.AppCompat.Widget.AppCompatButton
    {
        bool isChecked;

        public MaterialButton(Context context) : base(context)
        {
        }

        public MaterialButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MaterialButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected MaterialButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Drawable Icon { get; set; }

        public int IconPadding { get; set; }

        public int IconSize { get; set; }

        public int IconGravity { get; set; }

        public ColorStateList IconTint { get; set; }

        public ColorStateList StrokeColor { get; set; }

        public int StrokeWidth { get; set; }

        public int CornerRadius { get; set; }

        public ColorStateList RippleColor { get; set; }

        public bool Checkable { get; set; }

        /// <summary>Only a checkable button (e.g. in a toggle group) takes a checked state.</summary>
        public bool Checked
        {
            get => isChecked;
            set
            {
                if (!Checkable || isChecked == value)
                {
                    return;
                }

                isChecked = value;
                GroupHook?.Invoke(this, value);
            }
        }

        internal Action<MaterialButton, bool> GroupHook { get; set; }

        public void Toggle() => Checked = !Checked;

        public void SetIconResource(int iconResourceId) => Icon = iconResourceId == 0 ? null : Drawable.ForResource(iconResourceId);

        /// <summary>
        /// This stub ignores the resource and leaves IconTint as it is, unlike the library, which
        /// sets the icon tint from the colour resource.
        /// </summary>
        public void SetIconTintResource(int iconTintResourceId)
        {
        }

        /// <summary>A tap toggles a checkable button, then the click listeners are called.</summary>
        public override bool PerformClick()
        {
            if (Checkable)
            {
                Toggle();
            }

            return CallOnClick() || Checkable;
        }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var icon = StandIn.ResourceMap.Resolve(attrs.App("icon"));
            if (icon != 0)
            {
                SetIconResource(icon);
            }

            Checkable = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AndroidNs, "checkable", Checkable);
            if (Checkable)
            {
                isChecked = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AndroidNs, "checked", false);
            }
        }
    }

    public class MaterialButtonToggleGroup : LinearLayout
    {
        readonly List<IOnButtonCheckedListener> listeners = new List<IOnButtonCheckedListener>();
        int initialChecked;
        bool updating;

        public MaterialButtonToggleGroup(Context context) : base(context)
        {
        }

        public MaterialButtonToggleGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MaterialButtonToggleGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected MaterialButtonToggleGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool SingleSelection { get; set; }

        public bool SelectionRequired { get; set; }

        public event EventHandler<ButtonCheckedEventArgs> ButtonChecked;

        IEnumerable<MaterialButton> Buttons => Children.OfType<MaterialButton>();

        /// <summary>The checked button in single selection (else the first checked one), or -1.</summary>
        public int CheckedButtonId => Buttons.FirstOrDefault(b => b.Checked)?.Id ?? -1;

        public IList<Java.Lang.Integer> CheckedButtonIds => Buttons.Where(b => b.Checked).Select(b => new Java.Lang.Integer(b.Id)).ToList();

        public void AddOnButtonCheckedListener(IOnButtonCheckedListener listener) => listeners.Add(listener);

        public void RemoveOnButtonCheckedListener(IOnButtonCheckedListener listener) => listeners.Remove(listener);

        public void ClearOnButtonCheckedListeners() => listeners.Clear();

        public void Check(int id)
        {
            var button = Buttons.FirstOrDefault(b => b.Id == id);
            if (button != null)
            {
                button.Checked = true;
            }
        }

        public void Uncheck(int id)
        {
            var button = Buttons.FirstOrDefault(b => b.Id == id);
            if (button != null)
            {
                button.Checked = false;
            }
        }

        public void ClearChecked()
        {
            updating = true;
            var unchecked_ = Buttons.Where(b => b.Checked).ToList();
            foreach (var button in unchecked_)
            {
                button.Checked = false;
            }

            updating = false;
            foreach (var button in unchecked_)
            {
                Notify(button.Id, false);
            }
        }

        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
            if (child is MaterialButton button)
            {
                button.Checkable = true;
                button.GroupHook = ButtonChanged;
            }
        }

        public override void OnViewRemoved(View child)
        {
            base.OnViewRemoved(child);
            if (child is MaterialButton button)
            {
                button.GroupHook = null;
            }
        }

        void ButtonChanged(MaterialButton button, bool isChecked)
        {
            if (updating)
            {
                return;
            }

            if (!isChecked && SelectionRequired && !Buttons.Any(b => b.Checked))
            {
                updating = true;
                button.Checked = true;
                updating = false;
                return;
            }

            var changed = new List<(int, bool)>();
            if (isChecked && SingleSelection)
            {
                updating = true;
                foreach (var other in Buttons.Where(b => b != button && b.Checked).ToList())
                {
                    other.Checked = false;
                    changed.Add((other.Id, false));
                }

                updating = false;
            }

            foreach (var (id, value) in changed)
            {
                Notify(id, value);
            }

            Notify(button.Id, isChecked);
        }

        void Notify(int id, bool isChecked)
        {
            foreach (var listener in listeners.ToArray())
            {
                listener.OnButtonChecked(this, id, isChecked);
            }

            ButtonChecked?.Invoke(this, new ButtonCheckedEventArgs(this, id, isChecked));
        }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            SingleSelection = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AppNs, "singleSelection", SingleSelection);
            SelectionRequired = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AppNs, "selectionRequired", SelectionRequired);
            initialChecked = StandIn.ResourceMap.Resolve(attrs.App("checkedButton"));
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            if (initialChecked != 0)
            {
                Check(initialChecked);
            }
        }

        public interface IOnButtonCheckedListener
        {
            void OnButtonChecked(MaterialButtonToggleGroup group, int checkedId, bool isChecked);
        }

        public class ButtonCheckedEventArgs : EventArgs
        {
            public ButtonCheckedEventArgs(MaterialButtonToggleGroup group, int checkedId, bool isChecked)
            {
                Group = group;
                CheckedId = checkedId;
                IsChecked = isChecked;
            }

            public MaterialButtonToggleGroup Group { get; }

            public int CheckedId { get; }

            public bool IsChecked { get; }
        }
    }
}
