using System;
using System.Collections.Generic;

namespace LormeBex.Core.Common.Disposable
{
    /// <summary>
    /// Collects disposables; Clear disposes each one and empties the bag, which can be filled
    /// again.
    /// </summary>
    public sealed class CompositeDisposable
    {
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public void Add(IDisposable item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            _disposables.Add(item);
        }

        public void Clear()
        {
            var disposables = _disposables.ToArray();
            _disposables.Clear();
            foreach (var disposable in disposables)
            {
                disposable.Dispose();
            }
        }
    }
}
