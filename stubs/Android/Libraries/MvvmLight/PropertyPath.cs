// Stands in for the path walking inside MVVM Light's Android Binding: reads, writes and observes a member path such as ViewModel.Room.Name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using Android.Widget;

namespace GalaSoft.MvvmLight.Helpers
{
    /// <summary>
    /// A root object and the members walked from it. Observing the path subscribes to
    /// INotifyPropertyChanged on every object along it, and to the change event of a view whose
    /// Text (TextView: TextChanged) or Checked (CompoundButton: CheckedChange) is on the path.
    /// </summary>
    internal sealed class PropertyPath
    {
        readonly Func<object> root;
        readonly Step[] steps;
        readonly List<Action> unsubscribe = new List<Action>();
        Action changed;

        PropertyPath(Func<object> root, Step[] steps)
        {
            this.root = root;
            this.steps = steps;
        }

        /// <summary>Text of the path for messages, e.g. "ViewModel.Title".</summary>
        public string Text => steps.Length == 0 ? "(expression)" : string.Join(".", Array.ConvertAll(steps, s => s.Name));

        public static PropertyPath FromExpression(LambdaExpression expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }

            var body = StripConvert(expression.Body);
            var members = new List<Step>();
            var node = body;
            Func<object> root = null;
            while (node is MemberExpression member)
            {
                members.Insert(0, Step.ForMember(member.Member));
                if (member.Expression == null)
                {
                    // A static member: no owner object.
                    root = () => null;
                    node = null;
                    break;
                }

                node = StripConvert(member.Expression);
            }

            if (node != null)
            {
                if (node is ConstantExpression constant)
                {
                    var value = constant.Value;
                    root = () => value;
                }
                else
                {
                    var compiled = Expression.Lambda<Func<object>>(Expression.Convert(node, typeof(object))).Compile();
                    root = compiled;
                }
            }

            return new PropertyPath(root, members.ToArray());
        }

        public static PropertyPath FromName(object source, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("A binding path is needed.", nameof(path));
            }

            var names = path.Split('.');
            return new PropertyPath(() => source, Array.ConvertAll(names, Step.ForName));
        }

        static Expression StripConvert(Expression node)
        {
            while (node is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                node = unary.Operand;
            }

            return node;
        }

        /// <summary>The value at the end of the path; false when an object before the end is null.</summary>
        public bool TryGetValue(out object value)
        {
            value = root();
            for (var i = 0; i < steps.Length; i++)
            {
                if (value == null && !steps[i].IsStatic)
                {
                    return false;
                }

                value = steps[i].Get(value);
            }

            return true;
        }

        /// <summary>The type of the member at the end of the path (null when it can't be told).</summary>
        public Type GetValueType()
        {
            if (steps.Length == 0 || !TryGetOwner(out var owner))
            {
                return null;
            }

            return steps[steps.Length - 1].GetMemberType(owner);
        }

        /// <summary>Sets the member at the end of the path; false when the path can't be reached.</summary>
        public bool TrySetValue(object value)
        {
            if (steps.Length == 0 || !TryGetOwner(out var owner))
            {
                return false;
            }

            steps[steps.Length - 1].Set(owner, value);
            return true;
        }

        bool TryGetOwner(out object owner)
        {
            owner = root();
            for (var i = 0; i < steps.Length - 1; i++)
            {
                if (owner == null && !steps[i].IsStatic)
                {
                    return false;
                }

                owner = steps[i].Get(owner);
            }

            return owner != null || steps[steps.Length - 1].IsStatic;
        }

        /// <summary>Calls <paramref name="onChanged"/> whenever a member along the path changes.</summary>
        public void Observe(Action onChanged)
        {
            changed = onChanged;
            Subscribe();
        }

        public void StopObserving()
        {
            Unsubscribe();
            changed = null;
        }

        void Subscribe()
        {
            var owner = root();
            for (var i = 0; i < steps.Length; i++)
            {
                if (owner == null)
                {
                    break;
                }

                Watch(owner, steps[i].Name, i < steps.Length - 1);
                if (i < steps.Length - 1)
                {
                    owner = steps[i].Get(owner);
                }
            }
        }

        void Unsubscribe()
        {
            foreach (var action in unsubscribe)
            {
                action();
            }

            unsubscribe.Clear();
        }

        void Watch(object owner, string name, bool intermediate)
        {
            void OnChanged()
            {
                if (changed == null)
                {
                    return;
                }

                if (intermediate)
                {
                    // Another object now sits further down the path: watch that one instead.
                    Unsubscribe();
                    Subscribe();
                }

                changed?.Invoke();
            }

            if (owner is INotifyPropertyChanged notifying)
            {
                PropertyChangedEventHandler handler = (sender, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                    {
                        OnChanged();
                    }
                };
                notifying.PropertyChanged += handler;
                unsubscribe.Add(() => notifying.PropertyChanged -= handler);
            }

            if (owner is CompoundButton button && name == nameof(CompoundButton.Checked))
            {
                EventHandler<CompoundButton.CheckedChangeEventArgs> handler = (sender, e) => OnChanged();
                button.CheckedChange += handler;
                unsubscribe.Add(() => button.CheckedChange -= handler);
            }
            else if (owner is TextView textView && name == nameof(TextView.Text))
            {
                EventHandler<Android.Text.TextChangedEventArgs> handler = (sender, e) => OnChanged();
                textView.TextChanged += handler;
                unsubscribe.Add(() => textView.TextChanged -= handler);
            }
        }

        sealed class Step
        {
            readonly MemberInfo member;
            readonly Dictionary<Type, MemberInfo> byType;

            Step(string name, MemberInfo member)
            {
                Name = name;
                this.member = member;
                byType = member == null ? new Dictionary<Type, MemberInfo>() : null;
            }

            public string Name { get; }

            public bool IsStatic
            {
                get
                {
                    switch (member)
                    {
                        case FieldInfo fieldInfo:
                            return fieldInfo.IsStatic;
                        case PropertyInfo property:
                            return (property.GetMethod ?? property.SetMethod).IsStatic;
                        default:
                            return false;
                    }
                }
            }

            public static Step ForMember(MemberInfo member) => new Step(member.Name, member);

            public static Step ForName(string name) => new Step(name, null);

            public object Get(object owner)
            {
                switch (Resolve(owner))
                {
                    case PropertyInfo property:
                        return property.GetValue(owner);
                    case FieldInfo fieldInfo:
                        return fieldInfo.GetValue(owner);
                    default:
                        throw new InvalidOperationException($"Binding: {owner?.GetType().Name} has no property or field named {Name}.");
                }
            }

            public void Set(object owner, object value)
            {
                switch (Resolve(owner))
                {
                    case PropertyInfo property:
                        property.SetValue(owner, Coerce(value, property.PropertyType));
                        break;
                    case FieldInfo fieldInfo:
                        fieldInfo.SetValue(owner, Coerce(value, fieldInfo.FieldType));
                        break;
                    default:
                        throw new InvalidOperationException($"Binding: {owner?.GetType().Name} has no property or field named {Name}.");
                }
            }

            public Type GetMemberType(object owner)
            {
                switch (Resolve(owner))
                {
                    case PropertyInfo property:
                        return property.PropertyType;
                    case FieldInfo fieldInfo:
                        return fieldInfo.FieldType;
                    default:
                        return null;
                }
            }

            MemberInfo Resolve(object owner)
            {
                if (member != null)
                {
                    return member;
                }

                if (owner == null)
                {
                    return null;
                }

                var type = owner.GetType();
                lock (byType)
                {
                    if (!byType.TryGetValue(type, out var found))
                    {
                        found = Find(type, Name);
                        byType[type] = found;
                    }

                    return found;
                }
            }

            static MemberInfo Find(Type type, string name)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
                MemberInfo found = type.GetProperty(name, flags) ?? (MemberInfo)type.GetField(name, flags);
                if (found != null)
                {
                    return found;
                }

                // Properties implemented explicitly are found through the interfaces.
                foreach (var face in type.GetInterfaces())
                {
                    var property = face.GetProperty(name);
                    if (property != null)
                    {
                        return property;
                    }
                }

                return null;
            }
        }

        /// <summary>Converts a value to the type a member holds, as far as plain conversions go.</summary>
        internal static object Coerce(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type == typeof(string))
            {
                return value.ToString();
            }

            var plain = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (plain.IsEnum)
                {
                    return value is string text ? Enum.Parse(plain, text) : Enum.ToObject(plain, value);
                }

                return Convert.ChangeType(value, plain, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                throw new InvalidOperationException($"Binding: a {value.GetType().Name} can't be given to a member of type {type.Name}.", e);
            }
        }
    }
}
