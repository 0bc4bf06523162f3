/*
 * Wraps a task processor into a task factory. StartNew gives each task its own cancellation
 * source, has the processor start the processing with the context and that source's token, and
 * wraps the returned action in a task. Waiting goes through the action. The first wait that sees
 * it complete calls the processor's Finish on the waiting thread, and later waits skip that call.
 * Dispose releases the action and the cancellation source.
 */
using System;
using System.Threading;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;

namespace Siemens.Welrator.Lang.Infrastructure.DI.Tasks
{
    /// <summary>
    /// Builds the task factory over a task processor: a task started by it prepares and runs its
    /// processing through the processor, can be cancelled, and is finished (on the waiting thread)
    /// the first time it is waited for to the end.
    /// </summary>
    public static class TaskFactoryProvider
    {
        public static ITaskFactory Create(ITaskProcessor taskProcessor)
        {
            if (taskProcessor == null)
            {
                throw new ArgumentNullException(nameof(taskProcessor));
            }
            return new TaskFactory(taskProcessor);
        }

        private sealed class TaskFactory : ITaskFactory
        {
            private readonly ITaskProcessor m_Processor;

            public TaskFactory(ITaskProcessor processor)
            {
                m_Processor = processor;
            }

            public ITask StartNew<T>(ITaskProcessing<T> processing, T context = default)
            {
                // One source per task, so cancelling one task leaves the others running; the task
                // disposes it.
                var cancellation = new CancellationTokenSource();
                ITaskAction action = m_Processor.Start(processing, context, cancellation.Token);
                return new Task<T>(m_Processor, processing, context, action, cancellation);
            }
        }

        private sealed class Task<T> : ITask
        {
            private readonly ITaskProcessor m_Processor;
            private readonly ITaskProcessing<T> m_Processing;
            private readonly T m_Context;
            private readonly ITaskAction m_Action;
            private readonly CancellationTokenSource m_Cancellation;
            private bool m_Finished;

            public Task(ITaskProcessor processor, ITaskProcessing<T> processing, T context, ITaskAction action, CancellationTokenSource cancellation)
            {
                m_Processor = processor;
                m_Processing = processing;
                m_Context = context;
                m_Action = action;
                m_Cancellation = cancellation;
            }

            public WaitHandle Completed => m_Action.Completed;

            public void Cancel()
            {
                m_Cancellation.Cancel();
            }

            public void Wait()
            {
                // With no time limit this returns only once the action completes, and finishing
                // happens in the overload.
                Wait(Timeout.InfiniteTimeSpan);
            }

            public bool Wait(TimeSpan timeout)
            {
                if (!m_Action.Wait(timeout))
                {
                    return false;
                }
                // A timed-out wait returns false above and leaves Finish for later: Wait(100 ms)
                // times out and gives false, then Wait() runs Finish, and a third wait returns
                // true without it.
                if (!m_Finished)
                {
                    m_Finished = true;
                    m_Processor.Finish(m_Processing, m_Context);
                }
                return true;
            }

            public void Dispose()
            {
                // Dispose does not call Finish, so a task never waited for to completion is never
                // finished.
                m_Action.Dispose();
                m_Cancellation.Dispose();
            }
        }
    }
}
