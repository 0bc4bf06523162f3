/*
 * Starts loading a resource on the default task scheduler as soon as it is constructed. Result
 * blocks until the load ends, and Dispose waits for the task before releasing it.
 */
using System;
using System.Threading.Tasks;
using Siemens.Welrator.Safety.Flx.Tia.KnowHow;

namespace Siemens.Welrator.Safety.Flx.Parsing
{
    public class LoadingTask<T> : IDisposable
    {
        private readonly Task<T> m_LoadingTask;

        public LoadingTask(ILoadingFactory<T> loadingFactory, IResourceFile resourceFile)
        {
            // Creating the task and then starting it runs the load right away, so a load failure
            // surfaces only later, through Result.
            m_LoadingTask = new Task<T>(() => loadingFactory.Load(resourceFile));
            m_LoadingTask.Start();
        }

        public T Result
        {
            // Blocks the caller until loading ends. On failure it throws AggregateException
            // wrapping the exception from Load.
            get { return m_LoadingTask.Result; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool dispose)
        {
            try
            {
                // Waiting first matters because Task.Dispose throws InvalidOperationException on a
                // task that has not completed.
                m_LoadingTask.Wait();
            }
            catch (AggregateException)
            {
                // A load failure is surfaced through Result, not on disposal.
            }
            m_LoadingTask.Dispose();
        }
    }
}
