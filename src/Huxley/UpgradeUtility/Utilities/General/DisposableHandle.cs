using System;

namespace VALNEVIK.Huxley.Utilities.General
{
    /// <summary>
    /// Owns one disposable object at a time: attaching a new target disposes the one held before,
    /// and disposing the handle disposes the target and leaves the handle empty for reuse.
    /// </summary>
    public sealed class DisposableHandle<T> : IDisposable where T : class, IDisposable
    {
        public T Target { get; private set; }

        public void Attach(T target)
        {
            if (!ReferenceEquals(Target, target))
            {
                Target?.Dispose();
            }
            Target = target;
        }

        public void Dispose()
        {
            Attach(null);
        }
    }
}
