// Stand-in for Xamarin.Essentials' MainThread. The main thread is whichever thread runs the
// SynchronizationContext set in Main (the Android stand-in's main looper installs itself there);
// with no Main set, every thread counts as the main thread and the work runs inline.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static SynchronizationContext Main { get; set; }

        public static bool IsMainThread
        {
            get
            {
                var main = Main;
                return main == null || SynchronizationContext.Current == main;
            }
        }

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
            {
                action();
                return;
            }

            Main.Post(_ => action(), null);
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            return InvokeOnMainThreadAsync(() =>
            {
                action();
                return Task.FromResult(true);
            });
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            return InvokeOnMainThreadAsync(async () =>
            {
                await funcTask().ConfigureAwait(false);
                return true;
            });
        }

        /// <summary>
        /// On the main thread the function runs inline; from any other thread it is posted to
        /// Main and the returned task ends with the task the function gives.
        /// </summary>
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (IsMainThread)
            {
                return funcTask();
            }

            var completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Main.Post(async _ =>
            {
                try
                {
                    completion.SetResult(await funcTask().ConfigureAwait(false));
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }
            }, null);
            return completion.Task;
        }
    }
}
