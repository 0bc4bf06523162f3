using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>Creates the <see cref="OnDisposeDo"/> objects that end a scope.</summary>
    public static class OnDispose
    {
        /// <summary>A scope whose end runs <paramref name="action"/>.</summary>
        public static OnDisposeDo Invoke(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            return new OnDisposeDo(action);
        }

        /// <summary>A scope whose end does nothing.</summary>
        public static OnDisposeDo DoNothing()
        {
            return new OnDisposeDo(null);
        }

        /// <summary>A scope whose end disposes the given objects, in order.</summary>
        public static OnDisposeDo Dispose(params IDisposable[] disposables)
        {
            return new OnDisposeDo(() =>
            {
                foreach (IDisposable disposable in disposables)
                {
                    disposable?.Dispose();
                }
            });
        }
    }
}
