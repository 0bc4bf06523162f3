/*
 * Typed wrappers over WeakDelegate for actions with zero to four parameters. Each constructor
 * hands the delegate to the base class. Each Invoke packs its arguments into an object array, or
 * passes null when there are none, for DynamicInvokeImpl. Each implicit conversion produces an
 * ordinary Action bound to the wrapper's Invoke, so the wrapper can be passed where a plain
 * delegate is expected.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public class WeakAction : WeakDelegate
    {
        public WeakAction(System.Action action)
            : base(action)
        {
            // C# runs the base constructor first, so this check happens after the base class has
            // already received the delegate.
            if (action == null)
            {
                throw new System.ArgumentNullException(nameof(action));
            }
        }

        public void Invoke()
        {
            DynamicInvokeImpl(null);
        }

        public static implicit operator System.Action(WeakAction action)
        {
            // The returned delegate targets this wrapper and keeps it reachable for as long as the
            // delegate lives; a null wrapper throws NullReferenceException here.
            return action.Invoke;
        }
    }

    public class WeakAction<T> : WeakDelegate
    {
        public WeakAction(System.Action<T> action)
            : base(action)
        {
            if (action == null)
            {
                throw new System.ArgumentNullException(nameof(action));
            }
        }

        public void Invoke(T arg1)
        {
            // Value-type arguments are boxed into the array.
            DynamicInvokeImpl(new object[] { arg1 });
        }

        public static implicit operator System.Action<T>(WeakAction<T> action)
        {
            return action.Invoke;
        }
    }

    public class WeakAction<T1, T2> : WeakDelegate
    {
        public WeakAction(System.Action<T1, T2> action)
            : base(action)
        {
            if (action == null)
            {
                throw new System.ArgumentNullException(nameof(action));
            }
        }

        public void Invoke(T1 arg1, T2 arg2)
        {
            DynamicInvokeImpl(new object[] { arg1, arg2 });
        }

        public static implicit operator System.Action<T1, T2>(WeakAction<T1, T2> action)
        {
            return action.Invoke;
        }
    }

    public class WeakAction<T1, T2, T3> : WeakDelegate
    {
        public WeakAction(System.Action<T1, T2, T3> action)
            : base(action)
        {
            if (action == null)
            {
                throw new System.ArgumentNullException(nameof(action));
            }
        }

        public void Invoke(T1 arg1, T2 arg2, T3 arg3)
        {
            DynamicInvokeImpl(new object[] { arg1, arg2, arg3 });
        }

        public static implicit operator System.Action<T1, T2, T3>(WeakAction<T1, T2, T3> action)
        {
            return action.Invoke;
        }
    }

    public class WeakAction<T1, T2, T3, T4> : WeakDelegate
    {
        public WeakAction(System.Action<T1, T2, T3, T4> action)
            : base(action)
        {
            if (action == null)
            {
                throw new System.ArgumentNullException(nameof(action));
            }
        }

        public void Invoke(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            // The argument order in the array must match the parameter order of the wrapped
            // action.
            DynamicInvokeImpl(new object[] { arg1, arg2, arg3, arg4 });
        }

        public static implicit operator System.Action<T1,T2, T3, T4>(WeakAction<T1, T2, T3, T4> action)
        {
            return action.Invoke;
        }
    }
}
