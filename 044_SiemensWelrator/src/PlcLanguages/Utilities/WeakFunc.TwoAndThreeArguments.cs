/*
 * Wraps two- and three-argument Func delegates in the WeakDelegate base class and calls them
 * through its DynamicInvokeImpl, with the arguments boxed into an array. A result that is null or
 * not a TResult comes back as default. The implicit conversions let a wrapper stand wherever a
 * matching Func is expected; the resulting delegate points at the wrapper's Invoke.
 */
using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public class WeakFunc<T1, T2, TResult> : WeakDelegate
    {
        public WeakFunc(Func<T1, T2, TResult> func) : base(func)
        {
            if (func == null)
            {
                throw new ArgumentNullException(nameof(func));
            }
        }

        public TResult Invoke(T1 arg1, T2 arg2)
        {
            object result = DynamicInvokeImpl(new object[] { arg1, arg2 });
            // For a value-type TResult a null result gives its default, e.g. 0 for int.
            if (result is TResult typedResult)
            {
                return typedResult;
            }

            return default;
        }

        public static implicit operator Func<T1, T2, TResult>(WeakFunc<T1, T2, TResult> func)
        {
            return new Func<T1, T2, TResult>(func.Invoke);
        }
    }

    public class WeakFunc<T1, T2, T3, TResult> : WeakDelegate
    {
        public WeakFunc(Func<T1, T2, T3, TResult> func) : base(func)
        {
            if (func == null)
            {
                throw new ArgumentNullException(nameof(func));
            }
        }

        public TResult Invoke(T1 arg1, T2 arg2, T3 arg3)
        {
            object result = DynamicInvokeImpl(new object[] { arg1, arg2, arg3 });
            if (result is TResult typedResult)
            {
                return typedResult;
            }

            return default;
        }

        public static implicit operator Func<T1, T2, T3, TResult>(WeakFunc<T1, T2, T3, TResult> func)
        {
            return new Func<T1, T2, T3, TResult>(func.Invoke);
        }
    }
}
