/*
 * Acts as a service provider that answers only ITaskFactory requests, returning a lazily built
 * factory backed by a TaskProcessor over a newly created thread factory.
 */
using Siemens.Automation.Basics.Threading;
using Siemens.Welrator.Lang.Infrastructure.DI.Tasks;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;
using System;

namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    internal class TaskFactoryDlc : IServiceProvider
    {
        private ITaskFactory m_Implementation;
        /// <summary>
        /// Built on first request and cached, so later requests get the same instance.
        /// </summary>
        private ITaskFactory Implementation => m_Implementation ?? (m_Implementation = TaskFactoryProvider.Create(new TaskProcessor(ThreadFactory.Create())));

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ITaskFactory))
            {
                return Implementation;
            }

            return null;
        }
    }
}
