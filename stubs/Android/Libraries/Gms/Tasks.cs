// Stands in for Google Play services' Tasks API (Xamarin binding Android.Gms.Tasks: Task, IOnCompleteListener).
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace Android.Gms.Tasks
{
    /// <summary>
    /// Defines a task that completes once with a result or an exception, and hands each complete
    /// listener, whether it was added before or after completion, to the main thread's queue.
    /// </summary>
    public interface IOnCompleteListener
    {
        void OnComplete(Task task);
    }

    /// <summary>An asynchronous result; complete listeners are called on the main thread.</summary>
    public abstract class Task : Java.Lang.Object
    {
        public abstract bool IsSuccessful { get; }

        /// <summary>The result of a successful task.</summary>
        public abstract Java.Lang.Object Result { get; }

        /// <summary>The failure of an unsuccessful task, else null.</summary>
        public abstract Java.Lang.Exception Exception { get; }

        public abstract Task AddOnCompleteListener(IOnCompleteListener listener);
    }

    /// <summary>The stand-in's task: completed once with a result or an exception.</summary>
    internal sealed class CompletableTask : Task
    {
        readonly object gate = new object();
        readonly List<IOnCompleteListener> listeners = new List<IOnCompleteListener>();
        bool complete;
        Java.Lang.Object result;
        Java.Lang.Exception exception;

        public override bool IsSuccessful
        {
            get
            {
                lock (gate)
                {
                    return complete && exception == null;
                }
            }
        }

        public override Java.Lang.Object Result
        {
            get
            {
                lock (gate)
                {
                    if (!complete)
                    {
                        throw new Java.Lang.IllegalStateException("Task is not yet complete");
                    }

                    if (exception != null)
                    {
                        // A failed task here throws a plain RuntimeException that carries only the
                        // message, unlike the Play services Task, which throws a
                        // RuntimeExecutionException whose cause is the failure.
                        throw new Java.Lang.RuntimeException(exception.Message);
                    }

                    return result;
                }
            }
        }

        public override Java.Lang.Exception Exception
        {
            get
            {
                lock (gate)
                {
                    return exception;
                }
            }
        }

        public override Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            if (listener == null)
            {
                throw new ArgumentNullException(nameof(listener));
            }

            lock (gate)
            {
                if (!complete)
                {
                    listeners.Add(listener);
                    return this;
                }
            }

            Dispatch(listener);
            return this;
        }

        internal void SetResult(Java.Lang.Object value) => Complete(value, null);

        internal void SetException(Java.Lang.Exception error) => Complete(null, error ?? throw new ArgumentNullException(nameof(error)));

        void Complete(Java.Lang.Object value, Java.Lang.Exception error)
        {
            IOnCompleteListener[] waiting;
            lock (gate)
            {
                if (complete)
                {
                    throw new Java.Lang.IllegalStateException("Task is already complete");
                }

                complete = true;
                result = value;
                exception = error;
                waiting = listeners.ToArray();
                listeners.Clear();
            }

            foreach (var listener in waiting)
            {
                Dispatch(listener);
            }
        }

        void Dispatch(IOnCompleteListener listener) => MainThread.BeginInvokeOnMainThread(() => listener.OnComplete(this));
    }
}
