/*
 * Disposes single objects, or each item of a sequence, when they implement IDisposable, and can
 * throw a TechTraceException for items that do not. The sequence overloads keep going after a
 * failure. Each item is attempted, and the first RecoverableException is remembered and rethrown
 * through ExceptionHelper only after the loop, so later items are still disposed.
 */
using System;
using System.Collections;
using Siemens.Automation.Basics;

namespace Siemens.TechTrace.Editor.Common
{
    internal static class DisposeHelper
    {
        public static bool CallDispose(this object obj)
        {
            // Extension form. Objects that are not disposable are ignored and reported by a false
            // result.
            return CallDispose(obj, false);
        }

        public static bool CallDispose(object obj, bool throwIfNotDisposable)
        {
            if (obj is IDisposable disposable)
            {
                disposable.Dispose();
                return true;
            }
            if (throwIfNotDisposable)
            {
                throw new TechTraceException(string.Format("The object does not support IDisposable."), obj);
            }
            return false;
        }

        public static void CallDispose(IEnumerable enumerable)
        {
            CallDispose(enumerable, false);
        }

        public static void CallDispose(IEnumerable enumerable, bool throwIfNotDisposable)
        {
            ExceptionHelper.ThrowIfNull(enumerable, nameof(enumerable));

            // Only the first RecoverableException survives and later ones are dropped; exceptions
            // of any other type leave the loop at once.
            RecoverableException firstException = null;
            foreach (var obj in enumerable)
            {
                try
                {
                    CallDispose(obj, throwIfNotDisposable);
                }
                catch (RecoverableException ex)
                {
                    if (firstException is null)
                    {
                        firstException = ex;
                    }
                }
            }
            if (firstException is not null)
            {
                ExceptionHelper.Rethrow(firstException);
            }
        }

        public static void DisposeAndNullify<T>(T disposable, Action<T> nullifyAction) where T : class, IDisposable
        {
            if (disposable is not null)
            {
                disposable.Dispose();
                // The callback receives null so the caller can clear its own reference; nothing
                // happens at all when the argument is already null.
                nullifyAction(null);
            }
        }
    }
}
