/*
 * Wraps a Predicate in the WeakDelegate base class; Invoke calls it through DynamicInvokeImpl, and
 * the implicit conversion yields a Predicate bound to Invoke.
 */
using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public class WeakPredicate<T> : WeakDelegate
    {
        public WeakPredicate(Predicate<T> predicate) : base(predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }
        }

        public bool Invoke(T arg1)
        {
            object result = DynamicInvokeImpl(new object[] { arg1 });
            // Only a boxed true counts as a match; null or any non-bool result gives false.
            return result is bool boolResult && boolResult;
        }

        public static implicit operator Predicate<T>(WeakPredicate<T> predicate)
        {
            return new Predicate<T>(predicate.Invoke);
        }
    }
}
