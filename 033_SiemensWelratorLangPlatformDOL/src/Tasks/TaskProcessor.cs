/*
 * Runs task processing on a worker thread: Start calls Prepare on the caller's thread, then gives
 * a thread factory a configuration whose Run delegate executes Do in the background. Exceptions
 * from Do are stored in an ExceptionCollector that is passed, together with the thread, into the
 * returned TaskAction, while cancellation is swallowed. Finish is a separate call the caller makes
 * to run the processing's Finish step.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Threading;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Threading;

namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    internal class TaskProcessor : ITaskProcessor
    {
        private readonly IThreadFactory m_ThreadFactory;

        public TaskProcessor(IThreadFactory threadFactory)
        {
            m_ThreadFactory = threadFactory ?? throw new ArgumentNullException(nameof(threadFactory));
        }

        public ITaskAction Start<T>(ITaskProcessing<T> processing, T context = default, CancellationToken cancellationToken = default)
        {
            if (processing == null)
            {
                throw new ArgumentNullException(nameof(processing));
            }

            // Prepare runs synchronously before any thread is created, so its exceptions reach the
            // caller of Start directly.
            processing.Prepare(context);

            // One collector per Start call, shared between the thread delegate and the returned
            // TaskAction.
            var exceptionCollector = new ExceptionCollector();
            var workingParams = new ThreadConfiguration
            {
                Run = wc => Run(wc, processing, context, exceptionCollector, cancellationToken),
                Name = processing.GetType().Name
            };

            var thread = m_ThreadFactory.Create(workingParams);
            return new TaskAction(thread, exceptionCollector);
        }

        public void Finish<T>(ITaskProcessing<T> processing, T context)
        {
            if (processing == null)
            {
                throw new ArgumentNullException(nameof(processing));
            }

            processing.Finish(context);
        }

        private static void Run<T>(IWorkingContext workingContext, ITaskBackgroundProcessing<T> processing, T context, ExceptionCollector exceptionCollector, CancellationToken cancellationToken = default)
        {
            // Attach and Detach hooks are optional; they are found either by the processing
            // implementing IAttachable or through its service provider.
            var attachable = TryGetService<IAttachable<T>>(processing);
            attachable?.Attach(workingContext, context);

            try
            {
                processing.Do(context, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // OperationCanceledException isn't an error
            }
            catch (Exception ex)
            {
                exceptionCollector.Catch(ex);
            }
            finally
            {
                // Detach runs even when Do throws or is cancelled.
                attachable?.Detach(context);
            }
        }

        // Provide same behaviour for interface and service provider based access
        private static T TryGetService<T>(object obj) where T : class
            => obj is T tObj ? tObj : (obj as IServiceProvider)?.GetService<T>();
    }
}
