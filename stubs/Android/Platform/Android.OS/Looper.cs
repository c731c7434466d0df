// Stands in for android.os.Looper and android.os.Handler: one main looper, the phone's UI thread,
// whose queue StandIn.Phone pumps.
using System;
using System.Collections.Generic;
using System.Threading;
using StandIn;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        static readonly Looper Main = new Looper();

        Looper()
        {
        }

        public static Looper MainLooper => Main;

        /// <summary>The main looper on the main thread; null on other threads.</summary>
        public static Looper MyLooper() => MainQueue.Instance.IsCurrentThread ? Main : null;

        public static Looper MyLooper(bool unused) => MyLooper();

        public Thread Thread => MainQueue.Instance.Thread;

        public bool IsCurrentThread => MainQueue.Instance.IsCurrentThread;
    }

    public class Handler : Java.Lang.Object
    {
        readonly object gate = new object();
        readonly HashSet<object> cancelled = new HashSet<object>();

        public Handler()
        {
        }

        /// <summary>
        /// The looper is ignored and every handler posts to the main queue; Android runs a
        /// handler's posts on its looper's thread.
        /// </summary>
        public Handler(Looper looper)
        {
        }

        public Looper Looper => Looper.MainLooper;

        public bool Post(Action action) => PostDelayed(action, 0);

        public bool Post(Java.Lang.IRunnable runnable) => PostDelayed(runnable, 0);

        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) => Enqueue(runnable, runnable.Run, delayMillis);

        public bool PostDelayed(Action action, long delayMillis) => Enqueue(action, action, delayMillis);

        bool Enqueue(object key, Action action, long delayMillis)
        {
            lock (gate)
            {
                cancelled.Remove(key);
            }

            MainQueue.Instance.PostDelayed(() =>
            {
                lock (gate)
                {
                    if (cancelled.Contains(key))
                    {
                        return;
                    }
                }

                action();
            }, delayMillis);
            return true;
        }

        public void RemoveCallbacks(Java.Lang.IRunnable runnable)
        {
            lock (gate)
            {
                cancelled.Add(runnable);
            }
        }

        public void RemoveCallbacks(Action action)
        {
            lock (gate)
            {
                cancelled.Add(action);
            }
        }

        /// <summary>
        /// Removes nothing; Android removes pending posts and messages with this token, or all when
        /// it is null.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
        }
    }

    /// <summary>Stands in for android.os.IBinder (window tokens).</summary>
    public interface IBinder
    {
    }

    internal sealed class Binder : Java.Lang.Object, IBinder
    {
    }
}
