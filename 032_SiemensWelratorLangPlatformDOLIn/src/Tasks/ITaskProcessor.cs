using System.Threading;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Tasks
{
    /// <summary>
    /// This is the interface of internal tasks, which started after updating the dependencies.
    /// The tasks are executed individually per symbol dependant on the partial models.
    /// </summary>
    public interface ITaskProcessor
    {
        /// <summary>
        /// This method allows to start a new task.
        /// The task is an instance of an implementation the <see ="ITaskProcessing"/> interface and performs a task
        /// defined by this interface instance.
        /// Generic typing is used to avoid passing of a context reference to this method.
        /// Internally the method differentiates steps related to background processing and foreground processing.
        /// </summary>
        /// <typeparam name="T">the type of the context</typeparam>
        /// <param name="processing">Reference to a task processing object.</param>
        /// <param name="context">Reference to a context object, which should be passed to the task.</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Returns ITaskAction object which can be expected.</returns>
        ITaskAction Start<T>(ITaskProcessing<T> processing, T context = default, CancellationToken cancellationToken = default);

        /// <summary>
        /// This method can be used to finish the tasks after execution,.
        /// The task is an instance of an implementation the <see ="ITaskProcessing"/> interface and performs a task
        /// defined by this interface instance.
        /// Generic typing is used to avoid passing of a context reference to this method.
        /// Internally the method differentiates steps related to background processing and foreground processing.
        /// </summary>
        /// <typeparam name="T">the type of the context</typeparam>
        /// <param name="processing">Reference to a task processing object.</param>
        /// <param name="context">Reference to a context object, which should be passed to the task.</param>
        void Finish<T>(ITaskProcessing<T> processing, T context = default);
    }
}
