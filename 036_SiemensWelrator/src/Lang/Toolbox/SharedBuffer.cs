using System;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Lends a working buffer that is kept per thread and element type, so loops that copy or write through a
    /// buffer (decompressing, writing IFRs) do not allocate one on each call. A buffer lent while the thread's
    /// buffer is already out is a new one.
    /// </summary>
    public static class SharedBuffer
    {
        /// <summary>The number of elements of a lent buffer.</summary>
        public const int BufferSize = 4096;

        /// <summary>Lends the thread's buffer of <typeparamref name="T"/> until the returned usage is disposed.</summary>
        public static SharedBufferUsage<T> UseBuffer<T>()
        {
            T[] buffer = Pool<T>.Free ?? new T[BufferSize];
            Pool<T>.Free = null;
            return new SharedBufferUsage<T>(buffer);
        }

        private static class Pool<T>
        {
            [ThreadStatic]
            internal static T[] Free;
        }

        /// <summary>A lent buffer; disposing gives it back to the thread.</summary>
        public sealed class SharedBufferUsage<T> : IDisposable
        {
            internal SharedBufferUsage(T[] buffer)
            {
                Buffer = buffer;
            }

            public T[] Buffer { get; private set; }

            public void Dispose()
            {
                if (Buffer != null)
                {
                    Pool<T>.Free = Buffer;
                    Buffer = null;
                }
            }
        }
    }
}
