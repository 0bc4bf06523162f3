/*
 * Holds the state shared by the asynchronous request types. Each subclass's callback stores the
 * reported ServiceCBData in m_RequestResult and sets m_CallbackCalled, which stays false from
 * construction until that callback runs.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal abstract class PendingRequest
    {
        /// <summary>
        /// No constructor assigns this; it must be set before a subclass's InvokeRequest or
        /// Callback dereferences it.
        /// </summary>
        internal PendingRequestManager m_PendingRequestManager;
        internal Boolean m_CallbackCalled;
        internal ServiceCBData m_RequestResult;

        public Boolean CallbackCalled
        {
            get { return m_CallbackCalled; }
        }

        public ServiceCBData Result
        {
            get { return m_RequestResult; }
        }

        internal PendingRequest()
        {
            m_CallbackCalled = false;
        }
    }
}
