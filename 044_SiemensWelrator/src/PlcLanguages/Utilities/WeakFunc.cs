/*
 * Weak wrappers for functions with zero or one parameter that call through DynamicInvokeImpl and
 * turn its object result back into TResult.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public class WeakFunc<TResult> : WeakDelegate
    {
        public WeakFunc(System.Func<TResult> func)
            : base(func)
        {
            if (func == null)
            {
                throw new System.ArgumentNullException(nameof(func));
            }
        }

        public TResult Invoke()
        {
            object result = DynamicInvokeImpl(null);
            // A result that is null or not a TResult yields default; for example, a WeakFunc<int>
            // whose call returns null gives 0.
            if (result is TResult)
            {
                return (TResult) result;
            }
            return default(TResult);
        }

        public static implicit operator System.Func<TResult>(WeakFunc<TResult> func)
        {
            // The returned Func targets this wrapper, so the wrapper stays reachable while the
            // Func is held.
            return func.Invoke;
        }
    }

    public class WeakFunc<T, TResult> : WeakDelegate
    {
        public WeakFunc(System.Func<T, TResult> func)
            : base(func)
        {
            if (func == null)
            {
                throw new System.ArgumentNullException(nameof(func));
            }
        }

        public TResult Invoke(T arg)
        {
            // The single argument is boxed into a one-element array.
            object result = DynamicInvokeImpl(new object[] { arg });
            if (result is TResult)
            {
                return (TResult) result;
            }
            return default(TResult);
        }

        public static implicit operator System.Func<T, TResult>(WeakFunc<T, TResult> func)
        {
            return func.Invoke;
        }
    }
}
