/*
 * Marshals calls onto the thread captured by Attach: every invoke form funnels into Run, which
 * either runs the delegate inline or sends it through the captured SynchronizationContext and
 * waits. The argument-taking InvokeIf overloads wrap their arguments into a parameterless closure
 * and forward to the two core InvokeIf methods, which test the condition inside Run, so it is
 * checked on the target thread. BeginInvokeIf runs the call at once and hands its result back in a
 * Completed object, from which EndInvoke casts it out again. Until Attach has run, both fields are
 * null and every call runs on the caller's thread.
 */
using System;
using System.Threading;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// The thread synchronizer context (DLC RequiredServices.ThreadSynchronizerContext): runs a call on the thread the
    /// context was attached on, where its condition holds at the time of the call. Calls made on that thread run at once;
    /// the asynchronous forms run at once too, their results kept in the completed IAsyncResult that EndInvoke reads.
    /// Calls from another thread wait on the attaching thread's synchronization context where it has one, else run on
    /// the calling thread.
    /// </summary>
    internal class ThreadSynchronizerContext : DlcBase, ISynchronizeContext
    {
        /// <summary>
        /// Null when the attaching thread had no synchronization context; Run then never marshals,
        /// whatever thread calls.
        /// </summary>
        private SynchronizationContext m_context;
        private Thread m_thread;

        protected override void Attach()
        {
            // The base attach runs first; then the current thread's context and the thread itself
            // are captured for Run.
            base.Attach();
            m_context = SynchronizationContext.Current;
            m_thread = Thread.CurrentThread;
        }

        private void Run(Action action)
        {
            // Runs directly on the calling thread, so any exception the action throws propagates
            // unchanged.
            if (m_context == null || Thread.CurrentThread == m_thread)
            {
                action();
                return;
            }
            // Send blocks the caller until the delegate has run on the context's thread; the
            // exception is caught there and kept in this local so it can be rethrown on the
            // calling thread once Send returns.
            Exception thrown = null;
            m_context.Send(_ =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    thrown = e;
                }
            }, null);
            if (thrown != null)
            {
                throw thrown;
            }
        }

        public InvocationResult InvokeIf(Func<bool> condition, Action action)
        {
            // Stays false when the condition is false, so the result reports that nothing ran; it
            // is set only after the action returns, so an action that throws yields no result and
            // the exception leaves through Run.
            bool invoked = false;
            Run(() =>
            {
                if (condition())
                {
                    action();
                    invoked = true;
                }
            });
            return new InvocationResult(invoked);
        }

        public InvocationResult InvokeIf<T1>(Func<bool> condition, Action<T1> action, T1 arg1) => InvokeIf(condition, () => action(arg1));

        public InvocationResult InvokeIf<T1, T2>(Func<bool> condition, Action<T1, T2> action, T1 arg1, T2 arg2) => InvokeIf(condition, () => action(arg1, arg2));

        public InvocationResult InvokeIf<T1, T2, T3>(Func<bool> condition, Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3) => InvokeIf(condition, () => action(arg1, arg2, arg3));

        public InvocationResult InvokeIf<T1, T2, T3, T4>(Func<bool> condition, Action<T1, T2, T3, T4> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4) => InvokeIf(condition, () => action(arg1, arg2, arg3, arg4));

        public InvocationResult<TOut> InvokeIf<TOut>(Func<bool> condition, Func<TOut> func)
        {
            // Replaced only when the condition holds; for example a false condition returns
            // NotInvoked and func is never called.
            InvocationResult<TOut> result = InvocationResult<TOut>.NotInvoked;
            Run(() =>
            {
                if (condition())
                {
                    result = new InvocationResult<TOut>(true, func());
                }
            });
            return result;
        }

        public InvocationResult<TOut> InvokeIf<T1, TOut>(Func<bool> condition, Func<T1, TOut> func, T1 arg1) => InvokeIf(condition, () => func(arg1));

        public InvocationResult<TOut> InvokeIf<T1, T2, TOut>(Func<bool> condition, Func<T1, T2, TOut> func, T1 arg1, T2 arg2) => InvokeIf(condition, () => func(arg1, arg2));

        public InvocationResult<TOut> InvokeIf<T1, T2, T3, TOut>(Func<bool> condition, Func<T1, T2, T3, TOut> func, T1 arg1, T2 arg2, T3 arg3) => InvokeIf(condition, () => func(arg1, arg2, arg3));

        public InvocationResult<TOut> InvokeIf<T1, T2, T3, T4, TOut>(Func<bool> condition, Func<T1, T2, T3, T4, TOut> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4) => InvokeIf(condition, () => func(arg1, arg2, arg3, arg4));

        public InvocationResult<IAsyncResult> BeginInvokeIf<T1, T2, TOut>(Func<bool> condition, Func<T1, T2, TOut> func, T1 arg1, T2 arg2) => Begin(InvokeIf(condition, () => func(arg1, arg2)));

        public InvocationResult<IAsyncResult> BeginInvokeIf<T1, T2, T3, TOut>(Func<bool> condition, Func<T1, T2, T3, TOut> func, T1 arg1, T2 arg2, T3 arg3) => Begin(InvokeIf(condition, () => func(arg1, arg2, arg3)));

        public InvocationResult<IAsyncResult> BeginInvokeIf<T1, T2, T3, T4, TOut>(Func<bool> condition, Func<T1, T2, T3, T4, TOut> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4) => Begin(InvokeIf(condition, () => func(arg1, arg2, arg3, arg4)));

        /// <summary>
        /// The argument must be the Completed that BeginInvokeIf handed out, or the cast throws;
        /// invoked is always reported true, since Begin creates a Completed only for calls that
        /// ran.
        /// </summary>
        public InvocationResult<TOut> EndInvoke<TOut>(IAsyncResult asyncResult) => new InvocationResult<TOut>(true, (TOut)((Completed)asyncResult).AsyncState);

        public void InvokeAsyncIf(Func<bool> condition, Action action) => InvokeIf(condition, action);

        public void InvokeAsyncIf<T1>(Func<bool> condition, Action<T1> action, T1 arg1) => InvokeIf(condition, action, arg1);

        /// <summary>
        /// Goes through Run like the synchronous forms, so it returns only once the action has run.
        /// </summary>
        public void InvokeAsync(Action action) => Run(action);

        public void InvokeAsync<T>(Action<T> action, T arg) => Run(() => action(arg));

        /// <summary>
        /// A call that did not run passes through as NotInvoked with no IAsyncResult; otherwise its
        /// result is boxed into a Completed.
        /// </summary>
        private static InvocationResult<IAsyncResult> Begin<TOut>(InvocationResult<TOut> result) =>
            result.IsInvoked ? new InvocationResult<IAsyncResult>(true, new Completed(result.FuncResult)) : InvocationResult<IAsyncResult>.NotInvoked;

        /// <summary>A call that has run: its state is the call's result.</summary>
        private sealed class Completed : IAsyncResult
        {
            public Completed(object result)
            {
                AsyncState = result;
            }

            public object AsyncState { get; }

            /// <summary>
            /// Created signaled, so waiting on it returns at once.
            /// </summary>
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);

            public bool CompletedSynchronously => true;

            public bool IsCompleted => true;
        }
    }
}
