/*
 * Hands the alarm subsystem its alarm service, loading the component once through the working
 * context's DLC manager on first read and caching it.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.AlarmServices.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming.AlarmSubsystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider
{
    /// <summary>
    /// Provides not-by-default required dependencies.
    /// </summary>
    internal sealed class AlarmContainer : IRequiredServices
    {
        /// <summary>
        /// The underlying working context - do not publish!
        /// </summary>
        private readonly IWorkingContext m_Wc;

        /// <summary>Backing field for lazy initialized alarm service.</summary>
        private IAlarmServices m_AlarmServices;

        /// <summary>
        /// A null working context is rejected here, so the lazy getter can dereference m_Wc without
        /// a check.
        /// </summary>
        public AlarmContainer(IWorkingContext wc)
        {
            if (wc == null)
                throw new ArgumentNullException("wc");
            m_Wc = wc;
        }

        #region IRequiredServices Members

        #region AlarmServices

        public IAlarmServices AlarmServices
        {
            get
            {
                // The component is loaded and cast only while the cache is null. A failed cast
                // throws InvalidCastException, and a null load result is loaded again on the next
                // read.
                return m_AlarmServices
                            ?? (m_AlarmServices = (IAlarmServices)m_Wc.DlcManager.Load("Siemens.Welrator.AlarmServices")
                       );
            }
        }

        #endregion AlarmServices

        #endregion IRequiredServices Members
    }
}
