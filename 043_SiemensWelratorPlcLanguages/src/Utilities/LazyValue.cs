using System;
using System.Threading;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Creates a value on first use and stores it in the caller's field.
    /// </summary>
    public static class LazyValue
    {
        /// <summary>
        /// Returns the value in <paramref name="valueStore"/>, creating it with <paramref name="factory"/> while
        /// the field is null. A null result is not stored, so the next call tries again; when two threads
        /// race, the value stored first is the one both return.
        /// </summary>
        public static T Get<T>(ref T valueStore, Func<T> factory)
            where T : class
        {
            T value = valueStore;
            if (value != null)
            {
                return value;
            }
            value = factory();
            return value == null ? null : Interlocked.CompareExchange(ref valueStore, value, null) ?? value;
        }
    }
}
