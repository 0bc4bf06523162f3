using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.TechTrace.Editor.Interfaces;

namespace Siemens.TechTrace.Editor.Common
{
    /// <summary>
    /// The EventBlocker multicasts its buffer release event, so all the instances that have been added to the
    /// control in the process of disabling events will be released.
    /// </summary>
    public class EventBlocker : IEventBlocker, IDisposable
    {
        private PEList<IEventBlockable> m_BufferingHosts;
        private bool m_Disposed;
        public static IEventBlocker CreateEventBlocker() =>
            new EventBlocker();
        private EventBlocker()
        {
            m_Disposed = false;
            m_BufferingHosts = new PEList<IEventBlockable>();
        }
        /// <summary>
        /// Registers the given instance to the event block process
        /// </summary>
        /// <param name="blockableInstance">This is an interface for instances that can be added to the
        /// event blocker.</param>
        /// <returns>true if registering was successful, otherwise false.</returns>
        public bool RegisterInstance(IEventBlockable blockableInstance)
        {
            // A duplicate is rejected so each instance is resumed at most once on dispose.
            if (m_BufferingHosts.Contains(blockableInstance))
            {
                return false;
            }
            m_BufferingHosts.Add(blockableInstance);
            return true;
        }
        /// <summary>
        /// Disposes the object and resumes the events of all registered instances
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Finalizer for the EventBlocker class
        /// </summary>
        ~EventBlocker()
        {
            Dispose(false);
        }
        /// <summary>
        /// IDisposable implementation: when disposing, resumes the events of the registered instances
        /// in reverse order and clears the list, unless Dispose has been already called.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                // The flag is set before any resume call, so a nested Dispose from a ResumeEvents
                // callback returns at once and no instance is resumed twice.
                m_Disposed = true;
                // From the finalizer the registered instances are not touched, since they may
                // already have been finalized.
                if (disposing)
                {
                    // Resume in reverse registration order: with A then B registered, B resumes
                    // before A.
                    for (int i = m_BufferingHosts.Count - 1; i >= 0; i--)
                    {
                        m_BufferingHosts[i].ResumeEvents(this);
                    }
                    m_BufferingHosts.Clear();
                }
            }
        }
    }
}
