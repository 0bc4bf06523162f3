using System;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    internal interface IConditionalSynchronizeContext
    {
        /// <summary>
        /// Executes the given action(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult InvokeIf(Func<bool> condition, Action action);

        /// <summary>
        /// Executes the given action(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult InvokeIf<T1>(Func<bool> condition, Action<T1> action, T1 arg1);

        /// <summary>
        /// Executes the given action(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult InvokeIf<T1, T2>(Func<bool> condition, Action<T1, T2> action, T1 arg1, T2 arg2);

        /// <summary>
        /// Executes the given action(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult InvokeIf<T1, T2, T3>(Func<bool> condition, Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3);

        /// <summary>
        /// Executes the given action(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult InvokeIf<T1, T2, T3, T4>(Func<bool> condition, Action<T1, T2, T3, T4> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4);

        /// <summary>
        /// Executes the given func(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult<TOut> InvokeIf<TOut>(Func<bool> condition, Func<TOut> func);

        /// <summary>
        /// Executes the given func(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult<TOut> InvokeIf<T1, TOut>(Func<bool> condition, Func<T1, TOut> func, T1 arg1);

        /// <summary>
        /// Executes the given func(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult<TOut> InvokeIf<T1, T2, TOut>(Func<bool> condition, Func<T1, T2, TOut> func, T1 arg1, T2 arg2);

        /// <summary>
        /// Executes the given func(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult<TOut> InvokeIf<T1, T2, T3, TOut>(Func<bool> condition, Func<T1, T2, T3, TOut> func, T1 arg1, T2 arg2, T3 arg3);

        /// <summary>
        /// Executes the given func(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult<TOut> InvokeIf<T1, T2, T3, T4, TOut>(Func<bool> condition, Func<T1, T2, T3, T4, TOut> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4);

        /// <summary>
        /// Executes the given func(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult<IAsyncResult> BeginInvokeIf<T1, T2, TOut>(Func<bool> condition, Func<T1, T2, TOut> func, T1 arg1, T2 arg2);

        /// <summary>
        /// Executes the given func(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult<IAsyncResult> BeginInvokeIf<T1, T2, T3, TOut>(Func<bool> condition, Func<T1, T2, T3, TOut> func, T1 arg1, T2 arg2, T3 arg3);

        /// <summary>
        /// Executes the given func(s) if the domain service denotes to execute it.
        /// </summary>
        /// <returns>An InvocationResult. Don't use any of the contained properties in case the object is being disposed!</returns>
        /// <remarks>These methods never dead lock. It illustrates a technique called a continuation.
        /// Instead of waiting for a resource to become available so it can run to completion, the method releases the thread.
        /// It specifies a continuation to run when the resource becomes available.</remarks>
        InvocationResult<IAsyncResult> BeginInvokeIf<T1, T2, T3, T4, TOut>(Func<bool> condition, Func<T1, T2, T3, T4, TOut> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4);

        /// <summary>
        /// Completes a call started by a BeginInvokeIf overload; pass the IAsyncResult it returned.
        /// </summary>
        InvocationResult<TOut> EndInvoke<TOut>(IAsyncResult asyncResult);

        /// <summary>
        /// Runs the action asynchronously when the condition holds; nothing is returned, so the
        /// caller cannot observe the outcome.
        /// </summary>
        void InvokeAsyncIf(Func<bool> condition, Action action);
        /// <summary>
        /// Same as above, passing one argument to the action.
        /// </summary>
        void InvokeAsyncIf<T1>(Func<bool> condition, Action<T1> action, T1 arg1);
    }
}
