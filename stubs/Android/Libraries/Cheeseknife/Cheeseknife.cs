// Stands in for the Cheeseknife view-injection library: [InjectView] fields/properties and [InjectOn*] event handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Views;

namespace Cheeseknife
{
    /// <summary>
    /// Base of the injection attributes: the resource id of the view they refer to. It lives in the
    /// namespace the app imports with <c>using Cheeseknife;</c>; the attributes and the static
    /// Cheeseknife class are in <c>com.lorvebex.dradedor</c>, where the app's code finds them first.
    /// </summary>
    public abstract class InjectAttributeBase : Attribute
    {
        protected InjectAttributeBase(int resourceId)
        {
            ResourceId = resourceId;
        }

        public int ResourceId { get; }

        /// <summary>The .NET event of the view a method attribute subscribes to; null for InjectView.</summary>
        internal abstract string EventName { get; }
    }
}

namespace com.lorvebex.dradedor
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InjectViewAttribute : global::Cheeseknife.InjectAttributeBase
    {
        public InjectViewAttribute(int resourceId) : base(resourceId)
        {
        }

        internal override string EventName => null;
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class InjectOnClickAttribute : global::Cheeseknife.InjectAttributeBase
    {
        public InjectOnClickAttribute(int resourceId) : base(resourceId)
        {
        }

        internal override string EventName => "Click";
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class InjectOnCheckedChangeAttribute : global::Cheeseknife.InjectAttributeBase
    {
        public InjectOnCheckedChangeAttribute(int resourceId) : base(resourceId)
        {
        }

        internal override string EventName => "CheckedChange";
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class InjectOnEditorActionAttribute : global::Cheeseknife.InjectAttributeBase
    {
        public InjectOnEditorActionAttribute(int resourceId) : base(resourceId)
        {
        }

        internal override string EventName => "EditorAction";
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class InjectOnTextChangedAttribute : global::Cheeseknife.InjectAttributeBase
    {
        public InjectOnTextChangedAttribute(int resourceId) : base(resourceId)
        {
        }

        internal override string EventName => "TextChanged";
    }

    /// <summary>
    /// Sets each [InjectView(id)] field or property of a parent object (activity, fragment, view holder,
    /// custom view) to the view with that id, and subscribes each [InjectOn...(id)] method to that view's
    /// event. Reset undoes both.
    /// </summary>
    public static class Cheeseknife
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly ConditionalWeakTable<object, List<Subscription>> Subscriptions = new ConditionalWeakTable<object, List<Subscription>>();

        static readonly Dictionary<Type, Plan> Plans = new Dictionary<Type, Plan>();

        /// <summary>Injects from the activity's content view; called after SetContentView.</summary>
        public static void Inject(Activity parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            Inject(parent, id => parent.FindViewById<View>(id), parent.GetType().Name);
        }

        /// <summary>Injects from the given view tree (the view itself included).</summary>
        public static void Inject(object parent, View view)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            if (view == null)
            {
                throw new ArgumentNullException(nameof(view), "Cheeseknife.Inject needs the view to inject " + parent.GetType().Name + " from.");
            }

            Inject(parent, id => view.Id == id ? view : view.FindViewById(id), parent.GetType().Name);
        }

        /// <summary>Unsubscribes the injected handlers and clears the injected fields and properties.</summary>
        public static void Reset(object parent)
        {
            if (parent == null)
            {
                return;
            }

            Unsubscribe(parent);
            foreach (var member in GetPlan(parent.GetType()).Views)
            {
                member.Set(parent, null);
            }
        }

        static void Inject(object parent, Func<int, View> find, string parentName)
        {
            // A second injection (e.g. a new SetContentView) replaces the first one's handlers.
            Unsubscribe(parent);

            var plan = GetPlan(parent.GetType());
            foreach (var member in plan.Views)
            {
                var view = Find(find, member.ResourceId, member.Name, parentName);
                if (!member.Type.IsInstanceOfType(view))
                {
                    throw new InvalidOperationException(
                        $"Cheeseknife: {parentName}.{member.Name} is a {member.Type.Name}, but the view with id {Describe(member.ResourceId)} is a {view.GetType().Name}.");
                }

                member.Set(parent, view);
            }

            if (plan.Handlers.Count == 0)
            {
                return;
            }

            var subscriptions = Subscriptions.GetValue(parent, _ => new List<Subscription>());
            foreach (var handler in plan.Handlers)
            {
                var view = Find(find, handler.ResourceId, handler.Method.Name, parentName);
                var evt = view.GetType().GetEvent(handler.EventName, BindingFlags.Instance | BindingFlags.Public);
                if (evt == null)
                {
                    throw new InvalidOperationException(
                        $"Cheeseknife: {parentName}.{handler.Method.Name} handles {handler.EventName}, but the view with id {Describe(handler.ResourceId)} ({view.GetType().Name}) has no such event.");
                }

                Delegate callback;
                try
                {
                    callback = Delegate.CreateDelegate(evt.EventHandlerType, parent, handler.Method);
                }
                catch (ArgumentException e)
                {
                    throw new InvalidOperationException(
                        $"Cheeseknife: {parentName}.{handler.Method.Name} does not fit the {handler.EventName} event ({evt.EventHandlerType.Name}).", e);
                }

                evt.AddEventHandler(view, callback);
                subscriptions.Add(new Subscription(view, evt, callback));
            }
        }

        static View Find(Func<int, View> find, int id, string memberName, string parentName)
        {
            var view = find(id);
            if (view == null)
            {
                throw new InvalidOperationException(
                    $"Cheeseknife: no view with id {Describe(id)} for {parentName}.{memberName}; the layout must hold it.");
            }

            return view;
        }

        static void Unsubscribe(object parent)
        {
            if (!Subscriptions.TryGetValue(parent, out var subscriptions))
            {
                return;
            }

            foreach (var subscription in subscriptions)
            {
                subscription.Event.RemoveEventHandler(subscription.View, subscription.Handler);
            }

            subscriptions.Clear();
        }

        static string Describe(int id)
        {
            var name = StandIn.ResourceMap.GetName(id);
            return name == null ? id.ToString() : $"{id} ({name})";
        }

        static Plan GetPlan(Type type)
        {
            lock (Plans)
            {
                if (Plans.TryGetValue(type, out var plan))
                {
                    return plan;
                }

                plan = new Plan();
                // Private members of base classes are only visible on their declaring type.
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var field in t.GetFields(Members))
                    {
                        var attribute = field.GetCustomAttribute<InjectViewAttribute>();
                        if (attribute != null)
                        {
                            plan.Views.Add(new ViewMember(attribute.ResourceId, field.Name, field.FieldType, field.SetValue));
                        }
                    }

                    foreach (var property in t.GetProperties(Members))
                    {
                        var attribute = property.GetCustomAttribute<InjectViewAttribute>();
                        if (attribute != null)
                        {
                            plan.Views.Add(new ViewMember(attribute.ResourceId, property.Name, property.PropertyType, property.SetValue));
                        }
                    }

                    foreach (var method in t.GetMethods(Members))
                    {
                        foreach (var attribute in method.GetCustomAttributes<global::Cheeseknife.InjectAttributeBase>().Where(a => a.EventName != null))
                        {
                            plan.Handlers.Add(new Handler(attribute.ResourceId, attribute.EventName, method));
                        }
                    }
                }

                Plans[type] = plan;
                return plan;
            }
        }

        sealed class Plan
        {
            public readonly List<ViewMember> Views = new List<ViewMember>();
            public readonly List<Handler> Handlers = new List<Handler>();
        }

        sealed class ViewMember
        {
            public ViewMember(int resourceId, string name, Type type, Action<object, object> set)
            {
                ResourceId = resourceId;
                Name = name;
                Type = type;
                Set = set;
            }

            public int ResourceId { get; }
            public string Name { get; }
            public Type Type { get; }
            public Action<object, object> Set { get; }
        }

        sealed class Handler
        {
            public Handler(int resourceId, string eventName, MethodInfo method)
            {
                ResourceId = resourceId;
                EventName = eventName;
                Method = method;
            }

            public int ResourceId { get; }
            public string EventName { get; }
            public MethodInfo Method { get; }
        }

        sealed class Subscription
        {
            public Subscription(View view, EventInfo evt, Delegate handler)
            {
                View = view;
                Event = evt;
                Handler = handler;
            }

            public View View { get; }
            public EventInfo Event { get; }
            public Delegate Handler { get; }
        }
    }
}
