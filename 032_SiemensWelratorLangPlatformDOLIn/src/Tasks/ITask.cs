using System;
using System.Threading;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
    /// <summary>
    /// Interface for tasks as return values of the <see ="ITaskFactory.StartNew"/> function.
    /// This interface allows to wait for completion, one way or another, of the started task.
    /// </summary>
    public interface ITask :
        IDisposable
    {
        /// <summary>
        /// This method cancels the task.
        /// </summary>
        void Cancel();

        /// <summary>
        /// This method waits until the task is either completed or canceled.
        /// </summary>
        void Wait();

        /// <summary>
        /// This method waits for the specified time until the task is either completed or canceled.
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns><c>true</c> if the task was completed or canceled, otherwise <c>false</c>.</returns>
        bool Wait(TimeSpan timeout);

        /// <summary>
        /// WaitHandle which can be used to wait for completion of the task.
        /// </summary>
        WaitHandle Completed { get; }
    }

    /// <summary>
    /// Internal interface for waiting on the result of tasks.
    /// </summary>
    public interface ITaskAction
        : IDisposable
    {
        /// <summary>
        /// This method waits for the specified time until the task is either completed or canceled.
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns><c>true</c> if the task was completed or canceled, otherwise <c>false</c>.</returns>
        bool Wait(TimeSpan timeout);

        /// <summary>
        /// WaitHandle which can be used to wait for completion of the task.
        /// </summary>
        WaitHandle Completed { get; }
    }
}
