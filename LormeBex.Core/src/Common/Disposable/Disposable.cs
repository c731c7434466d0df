/*
 * Wraps a disposal action in an AnonymousDisposable, which runs it at most once. A null action is
 * rejected here so that the failure surfaces at creation rather than at disposal.
 */
using System;

namespace LormeBex.Core.Common.Disposable
{
    public static class Disposable
    {
        public static IDisposable Create(Action dispose)
        {
            if (dispose == null)
                throw new ArgumentNullException(nameof(dispose));

            return new AnonymousDisposable(dispose);
        }

        /// <summary>
        /// Only the action is checked, so a null or default state is accepted. The state is passed
        /// to the action when Dispose runs.
        /// </summary>
        public static IDisposable Create<TState>(TState state, Action<TState> dispose)
        {
            if (dispose == null)
                throw new ArgumentNullException(nameof(dispose));

            return new AnonymousDisposable<TState>(state, dispose);
        }
    }
}
