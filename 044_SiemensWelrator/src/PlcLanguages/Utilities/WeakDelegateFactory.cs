/*
 * Extension methods that turn Action, Func and Predicate delegates into their weak wrappers, so a
 * call such as handler.ToWeakAction() replaces a constructor call with explicit type arguments.
 * Each method only constructs the wrapper and leaves null handling to that wrapper's constructor.
 */
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public static class WeakDelegateFactory
    {
        #region Action

        /// <summary>
        /// A null action reaches the WeakAction constructor, which throws ArgumentNullException.
        /// </summary>
        public static WeakAction ToWeakAction(this Action action)
        {
            return new WeakAction(action);
        }

        public static WeakAction<T> ToWeakAction<T>(this Action<T> action)
        {
            return new WeakAction<T>(action);
        }

        public static WeakAction<T1, T2> ToWeakAction<T1, T2>(this Action<T1, T2> action)
        {
            return new WeakAction<T1, T2>(action);
        }

        public static WeakAction<T1, T2, T3> ToWeakAction<T1, T2, T3>(this Action<T1, T2, T3> action)
        {
            return new WeakAction<T1, T2, T3>(action);
        }

        /// <summary>
        /// Four parameters is the largest action arity offered here.
        /// </summary>
        public static WeakAction<T1, T2, T3, T4> ToWeakAction<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action)
        {
            return new WeakAction<T1, T2, T3, T4>(action);
        }
        #endregion

        #region Func

        /// <summary>
        /// The type arguments are inferred from the Func, with TResult last, as in Func itself.
        /// </summary>
        public static WeakFunc<TResult> ToWeakFunc<TResult>(this Func<TResult> func)
        {
            return new WeakFunc<TResult>(func);
        }

        public static WeakFunc<T, TResult> ToWeakFunc<T, TResult>(this Func<T, TResult> func)
        {
            return new WeakFunc<T, TResult>(func);
        }

        public static WeakFunc<T1, T2, TResult> ToWeakFunc<T1, T2, TResult>(this Func<T1, T2, TResult> func)
        {
            return new WeakFunc<T1, T2, TResult>(func);
        }

        public static WeakFunc<T1, T2, T3, TResult> ToWeakFunc<T1, T2, T3, TResult>(this Func<T1, T2, T3, TResult> func)
        {
            return new WeakFunc<T1, T2, T3, TResult>(func);
        }
        #endregion

        #region Predicate

        /// <summary>
        /// Predicate has its own wrapper instead of a Func&lt;T, bool&gt; one, because
        /// Predicate&lt;T&gt; and Func&lt;T, bool&gt; are distinct delegate types.
        /// </summary>
        public static WeakPredicate<T> ToWeakPredicate<T>(this Predicate<T> predicate)
        {
            return new WeakPredicate<T>(predicate);
        }
        #endregion
    }
}
