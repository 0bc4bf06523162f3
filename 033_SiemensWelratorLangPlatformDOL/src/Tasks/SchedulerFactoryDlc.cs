/*
 * Publishes the scheduler as a service of a loaded DLC. Attach only stores the working context,
 * and the first GetService request for IScheduler builds the container and scheduler. Attach must
 * therefore come first, or the container constructor throws ArgumentNullException. PreDetach
 * disposes the container and with it the scheduler.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;

namespace Siemens.Welrator.Lang.Platform.DOL.Tasks
{
    internal class SchedulerFactoryDlc : IDlc, IServiceProvider
    {
        private IWorkingContext? m_WorkingContext;
        private DIContainer? m_DIContainer;

        private DIContainer DIContainer => m_DIContainer ?? (m_DIContainer = new DIContainer(WorkingContext!, new ApplicationIdleEvent()));

        private IScheduler Implementation => this.DIContainer.Scheduler;

        #region IServiceProvider Members

        public object? GetService(Type serviceType)
        {
            // Any type other than IScheduler yields null, and the scheduler is not created for it.
            return serviceType == typeof(IScheduler) ? Implementation : null;
        }
        #endregion

        #region IDlc Members

        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        public void PostAttach()
        {
            // do nothing
        }

        public void PreDetach()
        {
            m_DIContainer?.Dispose();
        }

        public void Detach()
        {
            // do nothing
        }

        public IDlc? Clone(IWorkingContext workingContext)
        {
            // no cloning
            return null;
        }

        public PreDetachResults CanUnload { get; }

        public string ClassName { get; }

        public IWorkingContext? WorkingContext => m_WorkingContext;

        #endregion

        #region ApplicationIdleEvent

        private class ApplicationIdleEvent : IEvent
        {
            public event EventHandler Event
            {
                // Subscribing forwards straight to the WinForms Application.Idle event, which is
                // raised on the UI thread when its message queue becomes empty.
                add => System.Windows.Forms.Application.Idle += value;
                remove => System.Windows.Forms.Application.Idle -= value;
            }
        }
        #endregion
    }
}
