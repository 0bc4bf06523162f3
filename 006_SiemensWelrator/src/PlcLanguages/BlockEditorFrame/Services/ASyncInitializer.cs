/*
 * Runs an initializer delegate either immediately or, when a thread synchronizer is available,
 * once after a delay on the synchronizer's thread. Invoke chooses the path. GetSynchronizer
 * returns null when there is no working context or resolver, no application ID, or an ID
 * containing "NUnit", and then the delegate runs synchronously. Otherwise a one-shot timer starts,
 * and its Elapsed handler passes the delegate through the synchronizer.
 */
using System;
using System.ComponentModel;
using System.Timers;

using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    public class ASyncInitializer
    {
        #region Properties

        private IWorkingContext WorkingContext { get; }

        private InitializerAction InitializerAction { get; }

        private double Delay { get; }

        #endregion // Properties

        #region Fields

        private Timer m_InitTimer;
        private ISynchronizeInvoke m_ThreadSynchronizer;

        #endregion // Fields

        #region Construction

        public ASyncInitializer(IWorkingContext workingContext, double delay, InitializerAction initializer)
        {
            WorkingContext = workingContext;
            Delay = delay;
            InitializerAction = initializer;
        }

        #endregion // Construction

        #region Methods

        public void Invoke()
        {
            m_ThreadSynchronizer = GetSynchronizer();

            if (m_ThreadSynchronizer == null)
            {
                // In some cases the threadSynchronizer is not available at this point, so that means
                // that we can invoke the initialization-delegate directly.
                InitializerAction();
                return;
            }

            StartTimer();
        }

        private void StartTimer()
        {
            // AutoReset false makes the timer fire once. Interval is in milliseconds, so a Delay
            // of 500 runs the initializer about half a second after Invoke.
            m_InitTimer = new Timer
            {
                Interval = Delay,
                Enabled = true,
                AutoReset = false
            };
            m_InitTimer.Elapsed += OnTimedEvent;
            m_InitTimer.Start();
        }

        private ISynchronizeInvoke GetSynchronizer()
        {
            if (WorkingContext == null || WorkingContext.DlcResolver == null)
            {
                return null;
            }

            // Do not execute asynchronously in unit tests.
            string applicationId = WorkingContext.ApplicationId?.ToString();
            if (string.IsNullOrEmpty(applicationId) || applicationId.Contains("NUnit"))
            {
                return null;
            }

            return (ISynchronizeInvoke)WorkingContext.DlcManager.Load("Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer");
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
             // System.Timers.Timer raises Elapsed on a thread-pool thread, so the delegate goes
             // through the synchronizer's Invoke to run on the synchronizer's thread.
             if (m_ThreadSynchronizer.InvokeRequired)
             {
                 m_ThreadSynchronizer.Invoke(new System.Action(delegate
                 {
                     InitializerAction();
                 }), null);
             }
        }

        #endregion // Methods
    }
}
