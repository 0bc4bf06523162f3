using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Siemens.TechTrace.Editor.Common.Threading
{
    /// <summary>
    /// Helper interface for handling threading tasks.
    /// </summary>
    interface IThreadHelper
    {
        /// <summary>
        /// execute async the provided action
        /// </summary>
        /// <param name="action">action to execute</param>
        /// <returns>new Task</returns>
        Task Run(Action action);

        /// <summary>
        /// Executes an action for each element without blocking main thread 
        /// </summary>
        /// <typeparam name="T">type of element</typeparam>
        /// <param name="elements">items to process</param>
        /// <param name="action">action takes element as parameter</param>
        void RunParallel<T>(IEnumerable<T> elements, Action<T> action);

        /// <summary>
        /// defines a new task
        /// </summary>
        /// <param name="action">action</param>
        /// <returns>new Task</returns>
        Task CreateTask(Action action);

        /// <summary>
        /// Creates a continuation that executes asynchronously when the target Task completes.
        /// </summary>
        /// <param name="baseTask">The antecedent task whose completion triggers the continuation.</param>
        /// <param name="action">An action to run when the antecedent completes.</param>
        /// <param name="continuationOptions">Options for when the continuation is scheduled and how it behaves.</param>
        /// <param name="taskScheduler">The TaskScheduler to associate with the continuation task and to use for its execution.</param>
        /// <param name="token">The CancellationToken to associate with the continuation task.</param>
        /// <returns>A task.</returns>
        Task ContinueWith(Task baseTask, Action<Task> action, TaskContinuationOptions continuationOptions, TaskScheduler taskScheduler, CancellationToken token);

        /// <summary>
        /// Creates a continuation that executes asynchronously when the target Task completes.
        /// </summary>
        /// <param name="baseTask">The antecedent task whose completion triggers the continuation.</param>
        /// <param name="action">An action to run when the antecedent completes.</param>
        /// <param name="continuationOptions">Options for when the continuation is scheduled and how it behaves.</param>
        /// <returns>A task.</returns>
        Task ContinueWith(Task baseTask, Action<Task> action, TaskContinuationOptions continuationOptions);
    }
}
