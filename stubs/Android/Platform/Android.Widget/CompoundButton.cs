// Stands in for android.widget.CompoundButton and its kinds (CheckBox, RadioButton, Switch,
// ToggleButton) and RadioGroup: a checked state; changing it raises CheckedChange.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    public abstract class CompoundButton : Button
    {
        bool isChecked;
        IOnCheckedChangeListener listener;

        protected CompoundButton(Context context) : base(context)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Setting a different value raises CheckedChange and calls the listener.</summary>
        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                {
                    return;
                }

                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                listener?.OnCheckedChanged(this, value);
                GroupHook?.Invoke(this, value);
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>Told of changes by the group holding this button (RadioGroup, toggle groups).</summary>
        internal Action<CompoundButton, bool> GroupHook { get; set; }

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => this.listener = listener;

        public virtual void Toggle() => Checked = !Checked;

        /// <summary>A tap toggles, then the click listeners are called.</summary>
        public override bool PerformClick()
        {
            Toggle();
            CallOnClick();
            return true;
        }

        /// <summary>
        /// Ignored in this stub; Android replaces the check mark drawn beside the text.
        /// </summary>
        public void SetButtonDrawable(int resId)
        {
        }

        public Android.Content.Res.ColorStateList ButtonTintList { get; set; }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            isChecked = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AndroidNs, "checked", isChecked);
        }

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>A radio button is only ever checked by a tap, never unchecked.</summary>
        public override void Toggle()
        {
            if (!Checked)
            {
                Checked = true;
            }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Switch(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string TextOn { get; set; }

        public string TextOff { get; set; }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context)
        {
        }

        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ToggleButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    /// <summary>Stands in for android.widget.RadioGroup: at most one of its radio buttons is checked.</summary>
    public class RadioGroup : LinearLayout
    {
        IOnCheckedChangeListener listener;
        int checkedId = -1;
        int initialCheckedId = -1;
        bool updating;

        public RadioGroup(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
        }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
        }

        protected RadioGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int CheckedRadioButtonId => checkedId;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => this.listener = listener;

        /// <summary>Checks the radio button with that id (and unchecks the others); -1 clears.</summary>
        public void Check(int id)
        {
            if (id != -1 && id == checkedId)
            {
                return;
            }

            if (id == -1)
            {
                ClearCheck();
                return;
            }

            if (FindViewById(id) is CompoundButton button && button.ParentGroup == this)
            {
                button.Checked = true;
            }
            else
            {
                SetChecked(id);
            }
        }

        public void ClearCheck()
        {
            updating = true;
            foreach (var child in Children)
            {
                if (child is RadioButton radio)
                {
                    radio.Checked = false;
                }
            }

            updating = false;
            SetChecked(-1);
        }

        public override void OnViewAdded(Android.Views.View child)
        {
            base.OnViewAdded(child);
            if (child is RadioButton radio)
            {
                radio.GroupHook = ButtonChanged;
                if (radio.Checked)
                {
                    ButtonChanged(radio, true);
                }
            }
        }

        public override void OnViewRemoved(Android.Views.View child)
        {
            base.OnViewRemoved(child);
            if (child is RadioButton radio)
            {
                radio.GroupHook = null;
            }
        }

        void ButtonChanged(CompoundButton button, bool isChecked)
        {
            if (updating)
            {
                return;
            }

            if (isChecked)
            {
                updating = true;
                foreach (var child in Children)
                {
                    if (child != button && child is RadioButton other && other.Checked)
                    {
                        other.Checked = false;
                    }
                }

                updating = false;
                SetChecked(button.Id);
            }
            else if (button.Id == checkedId)
            {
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
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
            listener?.OnCheckedChanged(this, id);
        }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            initialCheckedId = StandIn.ResourceMap.Resolve(attrs.Android("checkedButton"));
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            if (initialCheckedId != 0 && initialCheckedId != -1)
            {
                Check(initialCheckedId);
            }
        }

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(RadioGroup group, int checkedId);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }
    }
}
