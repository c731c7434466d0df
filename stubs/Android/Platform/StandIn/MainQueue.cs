// Stand-in plumbing for the Android main looper: the queue of work for the phone's UI thread and
// the SynchronizationContext that posts to it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace StandIn
{
    internal sealed class MainQueue : SynchronizationContext
    {
        internal static readonly MainQueue Instance = new MainQueue();

        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly List<(DateTime Due, Timer Timer)> delayed = new List<(DateTime, Timer)>();

        internal Thread Thread { get; private set; }

        internal bool IsCurrentThread => Thread == null || Thread.CurrentThread == Thread;

        /// <summary>Makes the calling thread the main thread.</summary>
        internal void Install()
        {
            Thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            Xamarin.Essentials.MainThread.Main = this;
        }

        /// <summary>
        /// Work posted here waits in the queue until RunUntilIdle or Drain runs it on the looping
        /// thread, whereas the base SynchronizationContext hands it to the thread pool.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue((d, state));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Off the main thread this blocks until the main loop runs the callback, then rethrows
        /// what it threw; the base class just calls it on the calling thread.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrentThread)
            {
                d(state);
                return;
            }

            using (var done = new ManualResetEventSlim())
            {
                System.Exception error = null;
                Post(_ =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (System.Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                done.Wait();
                if (error != null)
                {
                    throw error;
                }
            }
        }

        /// <summary>
        /// Gives back this same instance, where the base class returns a new one.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        internal void Post(Action action) => Post(_ => action(), null);

        internal void PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0)
            {
                Post(action);
                return;
            }

            lock (gate)
            {
                var due = DateTime.UtcNow.AddMilliseconds(delayMillis);
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    lock (gate)
                    {
                        delayed.RemoveAll(d => d.Timer == timer);
                        queue.Enqueue((s => action(), null));
                        Monitor.PulseAll(gate);
                    }

                    timer.Dispose();
                });
                delayed.Add((due, timer));
                timer.Change(delayMillis, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Runs queued work on the calling thread until nothing has been queued for <paramref name="quiet"/>
        /// and no delayed work falls due within <paramref name="lookAhead"/>.
        /// </summary>
        internal void RunUntilIdle(TimeSpan quiet, TimeSpan lookAhead)
        {
            var idleSince = DateTime.UtcNow;
            var cpu = Environment.CpuUsage.TotalTime;
            while (true)
            {
                (SendOrPostCallback Callback, object State) item;
                lock (gate)
                {
                    if (queue.Count == 0)
                    {
                        var now = DateTime.UtcNow;
                        var soonDue = delayed.Count > 0 && delayed.Exists(d => d.Due <= now + lookAhead);
                        // Work on other threads (an HTTP call, the server) keeps the process busy
                        // before it posts back, so the process's CPU time counts as activity too.
                        var busy = Environment.CpuUsage.TotalTime - cpu > TimeSpan.FromMilliseconds(10);
                        cpu = Environment.CpuUsage.TotalTime;
                        if (soonDue || busy)
                        {
                            idleSince = now;
                        }

                        var left = quiet - (now - idleSince);
                        if (left <= TimeSpan.Zero)
                        {
                            return;
                        }

                        Monitor.Wait(gate, left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
                        continue;
                    }

                    item = queue.Dequeue();
                }

                RunOne(item.Callback, item.State);
                idleSince = DateTime.UtcNow;
            }
        }

        /// <summary>Runs what is queued right now (and what that queues), without waiting.</summary>
        internal void Drain()
        {
            while (true)
            {
                (SendOrPostCallback Callback, object State) item;
                lock (gate)
                {
                    if (queue.Count == 0)
                    {
                        return;
                    }

                    item = queue.Dequeue();
                }

                RunOne(item.Callback, item.State);
            }
        }

        static void RunOne(SendOrPostCallback callback, object state)
        {
            try
            {
                callback(state);
            }
            catch (System.Exception ex)
            {
                // The error is reported and the loop goes on, whereas on Android an exception left
                // uncaught on the main thread ends the app.
                Phone.ReportError(ex);
            }
        }
    }
}
