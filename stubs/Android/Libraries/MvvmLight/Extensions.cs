// Stands in for MVVM Light's Android binding extensions (GalaSoft.MvvmLight.Platform): SetBinding and SetCommand.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Command;

namespace GalaSoft.MvvmLight.Helpers
{
    public static class Extensions
    {
        /// <summary>A binding with a source only (use WhenSourceChanges to act on changes).</summary>
        public static Binding<TSource, TSource> SetBinding<TSource>(
            this object source,
            Expression<Func<TSource>> sourcePropertyExpression,
            BindingMode mode = BindingMode.Default,
            TSource fallbackValue = default,
            TSource targetNullValue = default)
        {
            return new Binding<TSource, TSource>(source, sourcePropertyExpression, null, null, mode, fallbackValue, targetNullValue);
        }

        /// <summary>A binding from the source expression's member to the target expression's member.</summary>
        public static Binding<TSource, TTarget> SetBinding<TSource, TTarget>(
            this object target,
            Expression<Func<TSource>> sourcePropertyExpression,
            Expression<Func<TTarget>> targetPropertyExpression,
            BindingMode mode = BindingMode.Default,
            TSource fallbackValue = default,
            TSource targetNullValue = default)
        {
            return new Binding<TSource, TTarget>(target, sourcePropertyExpression, target, targetPropertyExpression, mode, fallbackValue, targetNullValue);
        }

        /// <summary>Executes the command on the element's default event: CheckedChange for a CompoundButton, else Click.</summary>
        public static void SetCommand(this object element, ICommand command)
        {
            var eventName = element is CompoundButton ? nameof(CompoundButton.CheckedChange) : nameof(View.Click);
            SetCommand(element, eventName, command);
        }

        /// <summary>Executes the command (parameter null) whenever the element raises the named event.</summary>
        public static void SetCommand(this object element, string eventName, ICommand command)
        {
            Wire(element, eventName, command, () => null, null);
        }

        /// <summary>As SetCommand(element, eventName, command), for an event whose arguments are <typeparamref name="TEventArgs"/>.</summary>
        public static void SetCommand<TEventArgs>(this object element, string eventName, ICommand command)
        {
            Wire(element, eventName, command, () => null, null);
        }

        /// <summary>Executes the command on the named event with the binding's current value as parameter.</summary>
        public static void SetCommand<T>(this object element, string eventName, RelayCommand<T> command, Binding commandParameterBinding)
        {
            if (commandParameterBinding == null)
            {
                throw new ArgumentNullException(nameof(commandParameterBinding));
            }

            Wire(element, eventName, command, () => commandParameterBinding.CurrentValue, commandParameterBinding);
        }

        static void Wire(object element, string eventName, ICommand command, Func<object> parameter, Binding parameterBinding)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            var evt = element.GetType().GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public);
            if (evt == null)
            {
                throw new ArgumentException($"SetCommand: {element.GetType().Name} has no event named {eventName}.", nameof(eventName));
            }

            evt.AddEventHandler(element, MakeHandler(evt.EventHandlerType, () =>
            {
                var value = parameter();
                if (command.CanExecute(value))
                {
                    command.Execute(value);
                }
            }));

            // As MVVM Light does: a view is enabled while the command can execute.
            if (element is View view)
            {
                void Requery() => view.Enabled = command.CanExecute(parameter());

                Requery();
                command.CanExecuteChanged += (sender, e) => Requery();
                if (parameterBinding != null)
                {
                    parameterBinding.SourceChanged += Requery;
                }
            }
        }

        /// <summary>A delegate of any event handler type that ignores its arguments and runs <paramref name="action"/>.</summary>
        static Delegate MakeHandler(Type handlerType, Action action)
        {
            var invoke = handlerType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var body = Expression.Invoke(Expression.Constant(action));
            return Expression.Lambda(handlerType, body, parameters).Compile();
        }
    }
}
