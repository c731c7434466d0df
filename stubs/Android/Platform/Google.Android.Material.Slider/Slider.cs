// Stands in for com.google.android.material.slider: a slider with a value between ValueFrom and ValueTo;
// change listeners are told of each value set (StandIn.Phone.Type sets it as the user).
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Google.Android.Material.Slider
{
    public interface IBaseOnChangeListener
    {
        void OnValueChange(Java.Lang.Object slider, float value, bool fromUser);
    }

    public interface ILabelFormatter
    {
        string GetFormattedValue(float value);
    }

    public abstract class BaseSlider : View
    {
        readonly List<IBaseOnChangeListener> listeners = new List<IBaseOnChangeListener>();
        float value;

        protected BaseSlider(Context context) : base(context)
        {
        }

        protected BaseSlider(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected BaseSlider(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected BaseSlider(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public float ValueFrom { get; set; }

        public float ValueTo { get; set; } = 1f;

        public float StepSize { get; set; }

        public ILabelFormatter LabelFormatter { get; set; }

        public int LabelBehavior { get; set; }

        public float Value
        {
            get => value;
            set => SetValue(value, false);
        }

        internal void SetValue(float newValue, bool fromUser)
        {
            // This stub throws at the call, while the library only checks on its next draw, where
            // it also rejects a value that is not a whole number of StepSize steps above
            // ValueFrom; this stub makes no step check.
            if (newValue < ValueFrom || newValue > ValueTo)
            {
                throw new Java.Lang.IllegalStateException("Slider value(" + newValue.ToString(CultureInfo.InvariantCulture) + ") must be greater or equal to valueFrom(" + ValueFrom.ToString(CultureInfo.InvariantCulture) + "), and lower or equal to valueTo(" + ValueTo.ToString(CultureInfo.InvariantCulture) + ")");
            }

            if (value == newValue)
            {
                return;
            }

            value = newValue;
            foreach (var listener in listeners.ToArray())
            {
                listener.OnValueChange(this, newValue, fromUser);
            }
        }

        public void AddOnChangeListener(IBaseOnChangeListener listener) => listeners.Add(listener);

        public void RemoveOnChangeListener(IBaseOnChangeListener listener) => listeners.Remove(listener);

        public void ClearOnChangeListeners() => listeners.Clear();

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            ValueFrom = attrs.GetAttributeFloatValue(StandIn.XmlAttributeSet.AndroidNs, "valueFrom", ValueFrom);
            ValueTo = attrs.GetAttributeFloatValue(StandIn.XmlAttributeSet.AndroidNs, "valueTo", ValueTo);
            StepSize = attrs.GetAttributeFloatValue(StandIn.XmlAttributeSet.AndroidNs, "stepSize", StepSize);
            value = attrs.GetAttributeFloatValue(StandIn.XmlAttributeSet.AndroidNs, "value", ValueFrom);
        }
    }

    public class Slider : BaseSlider
    {
        public Slider(Context context) : base(context)
        {
        }

        public Slider(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Slider(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Slider(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
