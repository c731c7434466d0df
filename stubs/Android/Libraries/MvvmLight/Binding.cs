// Stands in for MVVM Light's Android data binding (GalaSoft.MvvmLight.Platform): BindingMode, Binding and Binding<TSource, TTarget>.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace GalaSoft.MvvmLight.Helpers
{
    public enum BindingMode
    {
        /// <summary>The same as OneWay.</summary>
        Default,
        OneTime,
        OneWay,
        TwoWay,
    }

    /// <summary>A binding between a source member path and an optional target member path.</summary>
    public abstract class Binding
    {
        /// <summary>Stops observing source and target; the binding does nothing more.</summary>
        public abstract void Detach();

        /// <summary>The current source value as the target sees it (after conversion).</summary>
        internal abstract object CurrentValue { get; }

        /// <summary>Raised after each change of the source.</summary>
        internal event Action SourceChanged;

        protected void RaiseSourceChanged() => SourceChanged?.Invoke();
    }

    /// <summary>
    /// Source → target on every change along the source path (INotifyPropertyChanged of each object on
    /// it, or the view's TextChanged/CheckedChange for a TextView.Text/CompoundButton.Checked source);
    /// target → source for TwoWay through the target's change event or INotifyPropertyChanged.
    /// </summary>
    public class Binding<TSource, TTarget> : Binding
    {
        readonly PropertyPath source;
        readonly PropertyPath target;
        readonly TSource fallbackValue;
        readonly TSource targetNullValue;
        readonly List<Action> sourceCallbacks = new List<Action>();
        readonly BindingMode mode;
        Func<TSource, TTarget> convertToTarget;
        Func<TTarget, TSource> convertToSource;
        bool updatingTarget;
        bool updatingSource;
        bool detached;

        /// <summary>The expressions carry their own roots (e.g. <c>() => ViewModel.Title</c> starts at the fragment).</summary>
        public Binding(
            object source,
            Expression<Func<TSource>> sourcePropertyExpression,
            object target = null,
            Expression<Func<TTarget>> targetPropertyExpression = null,
            BindingMode mode = BindingMode.Default,
            TSource fallbackValue = default,
            TSource targetNullValue = default)
            : this(
                PropertyPath.FromExpression(sourcePropertyExpression),
                targetPropertyExpression == null ? null : PropertyPath.FromExpression(targetPropertyExpression),
                mode,
                fallbackValue,
                targetNullValue)
        {
        }

        public Binding(
            object source,
            string sourcePropertyName,
            object target = null,
            string targetPropertyName = null,
            BindingMode mode = BindingMode.Default,
            TSource fallbackValue = default,
            TSource targetNullValue = default)
            : this(
                PropertyPath.FromName(source ?? throw new ArgumentNullException(nameof(source)), sourcePropertyName),
                targetPropertyName == null ? null : PropertyPath.FromName(target ?? throw new ArgumentNullException(nameof(target)), targetPropertyName),
                mode,
                fallbackValue,
                targetNullValue)
        {
        }

        Binding(PropertyPath source, PropertyPath target, BindingMode mode, TSource fallbackValue, TSource targetNullValue)
        {
            this.source = source;
            this.target = target;
            this.fallbackValue = fallbackValue;
            this.targetNullValue = targetNullValue;
            this.mode = mode == BindingMode.Default ? BindingMode.OneWay : mode;

            UpdateTarget();
            if (this.mode != BindingMode.OneTime)
            {
                source.Observe(OnSourceChanged);
            }

            if (this.mode == BindingMode.TwoWay && target != null)
            {
                target.Observe(OnTargetChanged);
            }
        }

        /// <summary>The source value converted for the target.</summary>
        public TTarget Value => ToTarget(ReadSource());

        internal override object CurrentValue => Value;

        /// <summary>Converts source values before they reach the target; the target is updated at once.</summary>
        public Binding<TSource, TTarget> ConvertSourceToTarget(Func<TSource, TTarget> convert)
        {
            convertToTarget = convert;
            UpdateTarget();
            return this;
        }

        /// <summary>Converts target values before they reach the source (TwoWay).</summary>
        public Binding<TSource, TTarget> ConvertTargetToSource(Func<TTarget, TSource> convert)
        {
            convertToSource = convert;
            return this;
        }

        /// <summary>Runs <paramref name="callback"/> now and after every change of the source.</summary>
        public Binding<TSource, TTarget> WhenSourceChanges(Action callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            sourceCallbacks.Add(callback);
            callback();
            return this;
        }

        public override void Detach()
        {
            detached = true;
            source.StopObserving();
            target?.StopObserving();
            sourceCallbacks.Clear();
        }

        TSource ReadSource()
        {
            if (!source.TryGetValue(out var value))
            {
                return fallbackValue;
            }

            if (value == null)
            {
                return targetNullValue;
            }

            return value is TSource typed ? typed : (TSource)PropertyPath.Coerce(value, typeof(TSource));
        }

        TTarget ToTarget(TSource value)
        {
            if (convertToTarget != null)
            {
                return convertToTarget(value);
            }

            if (value is TTarget same)
            {
                return same;
            }

            return (TTarget)PropertyPath.Coerce(value, typeof(TTarget));
        }

        TSource ToSource(TTarget value)
        {
            if (convertToSource != null)
            {
                return convertToSource(value);
            }

            if (value is TSource same)
            {
                return same;
            }

            return (TSource)PropertyPath.Coerce(value, typeof(TSource));
        }

        void UpdateTarget()
        {
            if (target == null || detached)
            {
                return;
            }

            var value = Value;
            updatingTarget = true;
            try
            {
                target.TrySetValue(value);
            }
            finally
            {
                updatingTarget = false;
            }
        }

        void OnSourceChanged()
        {
            if (detached)
            {
                return;
            }

            if (!updatingSource && mode != BindingMode.OneTime)
            {
                UpdateTarget();
            }

            foreach (var callback in sourceCallbacks.ToArray())
            {
                callback();
            }

            RaiseSourceChanged();
        }

        void OnTargetChanged()
        {
            if (detached || updatingTarget || !target.TryGetValue(out var raw))
            {
                return;
            }

            var value = raw is TTarget typed ? typed : (TTarget)PropertyPath.Coerce(raw, typeof(TTarget));
            updatingSource = true;
            try
            {
                source.TrySetValue(ToSource(value));
            }
            finally
            {
                updatingSource = false;
            }
        }
    }
}
