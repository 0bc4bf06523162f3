/*
 * Adapts a job-based invoker to ISynchronizeInvoke by passing a fixed job id with each Invoke and
 * BeginInvoke call. Built with a null invoker, every member does nothing: the calls return null
 * and InvokeRequired is false.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.Synchronizer;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.OnlineServices
{
    internal class SynchronizeInvokeAdapter : ISynchronizeInvokeAdapter, ISynchronizeInvoke
    {
        private readonly IJobbasedSynchronizeInvoke m_JobbasedSynchronizeInvoke;
        /// <summary>
        /// Fixed at construction and attached to every delegate this adapter schedules.
        /// </summary>
        private readonly int m_JobId;

        internal SynchronizeInvokeAdapter(IJobbasedSynchronizeInvoke jobbasedSynchronizeInvoke, int jobId)
        {
            m_JobbasedSynchronizeInvoke = jobbasedSynchronizeInvoke;
            m_JobId = jobId;
        }

        #region ISynchronizeInvoke Members

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            IAsyncResult result = null;
            if (m_JobbasedSynchronizeInvoke != null)
            {
                // Returns null when there is no invoker, so a caller must not hand that result to
                // EndInvoke expecting a completed call.
                result = m_JobbasedSynchronizeInvoke.BeginInvoke(method, args, m_JobId);
            }
            return result;
        }

        public object EndInvoke(IAsyncResult result)
        {
            object retVal = null;
            if (m_JobbasedSynchronizeInvoke != null)
            {
                // No job id is needed here; the IAsyncResult from BeginInvoke identifies the call.
                retVal = m_JobbasedSynchronizeInvoke.EndInvoke(result);
            }
            return retVal;
        }

        public object Invoke(Delegate method, object[] args)
        {
            object retVal = null;
            if (m_JobbasedSynchronizeInvoke != null)
            {
                // Synchronous: returns the delegate's result from the invoker, or null when there
                // is no invoker.
                retVal = m_JobbasedSynchronizeInvoke.Invoke(method, args, m_JobId);
            }
            return retVal;
        }

        public Boolean InvokeRequired
        {
            // The short-circuit avoids dereferencing a null invoker and reports that no
            // marshalling is required.
            get { return m_JobbasedSynchronizeInvoke != null && m_JobbasedSynchronizeInvoke.InvokeRequired; }
        }

        #endregion
    }
}
