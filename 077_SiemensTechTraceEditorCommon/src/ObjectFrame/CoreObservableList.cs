/*
 * Extends ObservableList so that every change to the list marks the owning business logic as
 * needing a flush under a service cookie. With a null flush logic, the list behaves like a plain
 * ObservableList.
 */
using System.Collections.Specialized;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame
{
    internal class CoreObservableList<T> : ObservableList<T> where T : class
    {
        #region Fields

        private readonly IBusinessLogicFlush m_FlushLogic;
        private readonly int m_ServiceCookie;

        #endregion

        #region Propreties

        protected IBusinessLogicFlush FlushLogic => m_FlushLogic;

        protected int ServiceCookie => m_ServiceCookie;
        #endregion

        #region Constructors

        public CoreObservableList(IBusinessLogicFlush flushLogic, int serviceCookie)
        {
            m_FlushLogic = flushLogic;
            m_ServiceCookie = serviceCookie;
        }

        public CoreObservableList(IBusinessLogicFlush flushLogic, int serviceCookie, int capacity)
            : base(capacity)
        {
            m_FlushLogic = flushLogic;
            m_ServiceCookie = serviceCookie;
        }

        #endregion

        #region Protected Method

        /// <summary>
        /// Subscribers are notified first, then the flag is set only if it is not already set. For
        /// example, three Adds in a row set the flag on the first change, and the next two find it
        /// already set and skip the call.
        /// </summary>
        protected override void OnListChanged(NotifyCollectionChangedEventArgs eventArgs)
        {
            base.OnListChanged(eventArgs);
            if (m_FlushLogic != null && !m_FlushLogic.IsFlushFlagSet(m_ServiceCookie))
            {
                m_FlushLogic.SetFlushFlag(m_ServiceCookie);
            }
        }

        #endregion
    }
}
