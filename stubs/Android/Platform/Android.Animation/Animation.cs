// Stands in for android.animation: animators set their end values and report their end on the next
// loop turn (no frames, whatever the duration).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Animation
{
    public interface ITimeInterpolator
    {
        float GetInterpolation(float input);
    }

    public abstract class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> listeners = new List<IAnimatorListener>();

        public event EventHandler AnimationStart;

        public event EventHandler AnimationEnd;

        public event EventHandler AnimationCancel;

        public event EventHandler AnimationRepeat;

        public virtual long Duration { get; private set; } = 300;

        public bool IsRunning { get; private set; }

        public bool IsStarted => IsRunning;

        public ITimeInterpolator Interpolator { get; private set; }

        public virtual Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public virtual void SetInterpolator(ITimeInterpolator value) => Interpolator = value;

        public void AddListener(IAnimatorListener listener) => listeners.Add(listener);

        public void RemoveListener(IAnimatorListener listener) => listeners.Remove(listener);

        public void RemoveAllListeners() => listeners.Clear();

        public virtual void Start()
        {
            if (IsRunning)
            {
                return;
            }

            IsRunning = true;
            AnimationStart?.Invoke(this, EventArgs.Empty);
            foreach (var listener in listeners.ToArray())
            {
                listener.OnAnimationStart(this);
            }

            StandIn.MainQueue.Instance.Post(() =>
            {
                if (!IsRunning)
                {
                    return;
                }

                ApplyEnd();
                Finish();
            });
        }

        public virtual void Cancel()
        {
            if (!IsRunning)
            {
                return;
            }

            AnimationCancel?.Invoke(this, EventArgs.Empty);
            foreach (var listener in listeners.ToArray())
            {
                listener.OnAnimationCancel(this);
            }

            Finish();
        }

        public virtual void End()
        {
            if (IsRunning)
            {
                ApplyEnd();
                Finish();
            }
        }

        internal virtual void ApplyEnd()
        {
        }

        internal void Finish()
        {
            IsRunning = false;
            AnimationEnd?.Invoke(this, EventArgs.Empty);
            foreach (var listener in listeners.ToArray())
            {
                listener.OnAnimationEnd(this);
            }
        }

        public interface IAnimatorListener
        {
            void OnAnimationCancel(Animator animation);

            void OnAnimationEnd(Animator animation);

            void OnAnimationRepeat(Animator animation);

            void OnAnimationStart(Animator animation);
        }
    }

    public class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationCancel(Animator animation)
        {
        }

        public virtual void OnAnimationEnd(Animator animation)
        {
        }

        public virtual void OnAnimationRepeat(Animator animation)
        {
        }

        public virtual void OnAnimationStart(Animator animation)
        {
        }
    }

    public class ValueAnimator : Animator
    {
        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { Values = values };

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { Values = values.Select(v => (float)v).ToArray() };

        internal float[] Values { get; set; } = new float[0];

        /// <summary>
        /// Android gives the current value as a boxed Float, or an Integer for OfInt; here it is
        /// always the last value as a Java string.
        /// </summary>
        public Java.Lang.Object AnimatedValue => Values.Length == 0 ? null : new Java.Lang.String(Values[Values.Length - 1].ToString(System.Globalization.CultureInfo.InvariantCulture));

        public new ValueAnimator SetDuration(long duration)
        {
            base.SetDuration(duration);
            return this;
        }
    }

    public sealed class ObjectAnimator : ValueAnimator
    {
        Java.Lang.Object target;
        string propertyName;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
            => new ObjectAnimator { target = target, propertyName = propertyName, Values = values };

        /// <summary>Sets the named property (alpha, scaleX, translationY...) to the last value.</summary>
        internal override void ApplyEnd()
        {
            if (target == null || string.IsNullOrEmpty(propertyName) || Values.Length == 0)
            {
                return;
            }

            // Android calls a setter such as setAlpha; here a writable public float .NET property
            // with the capitalized name is set, or nothing happens.
            var name = char.ToUpperInvariant(propertyName[0]) + propertyName.Substring(1);
            var property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite && property.PropertyType == typeof(float))
            {
                property.SetValue(target, Values[Values.Length - 1]);
            }
        }
    }

    public sealed class AnimatorSet : Animator
    {
        readonly List<Animator> children = new List<Animator>();

        public void PlayTogether(params Animator[] items) => children.AddRange(items);

        /// <summary>
        /// Android plays these one after another; here they are added just as in PlayTogether, so
        /// all of them end together.
        /// </summary>
        public void PlaySequentially(params Animator[] items) => children.AddRange(items);

        public new AnimatorSet SetDuration(long duration)
        {
            base.SetDuration(duration);
            foreach (var child in children)
            {
                child.SetDuration(duration);
            }

            return this;
        }

        /// <summary>
        /// Unlike Android, the set never starts its children, so their own events and listeners get
        /// no calls; they only take their end values.
        /// </summary>
        internal override void ApplyEnd()
        {
            foreach (var child in children)
            {
                child.ApplyEnd();
            }
        }
    }

    public class LayoutTransition : Java.Lang.Object
    {
    }
}
