/*
 * Adds, deletes, updates and lists syslog servers on top of the data access. Each operation loads
 * a fresh store from the stored blob and applies one change through the store. The store is
 * written back only when the store reports success, so a rejected change leaves the stored
 * attribute untouched. No store is cached between calls.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess
{
    class SysLogServerRole : ISysLogServerRole
    {
        private readonly IConfigObject m_ConfigObject;
        private readonly ISysLogDataAccess m_SysLogDataAccess;

        #region Public Interface ISysLogServerRole

        /// <summary>
        /// Each read deserializes the stored blob again, so the returned servers are a snapshot and
        /// changing them stores nothing.
        /// </summary>
        IEnumerable<ISysLogServer> ISysLogServerRole.SysLogServers
        {
            get
            {
                return GetSysLogServers();
            }
        }

        #endregion Public Interface ISysLogServerRole

        internal SysLogServerRole(
            IConfigObject configObject,
            ISysLogDataAccess sysLogDataAccess)
        {
            m_ConfigObject = configObject;
            m_SysLogDataAccess = sysLogDataAccess;
        }

        #region Public Interface ISysLogServerRole

        bool ISysLogServerRole.AddSysLogServer(ISysLogServer sysLogServer)
        {
            DomainLogic.ISysLogServerStore store = m_SysLogDataAccess.GetSysLogServerStore();
            if (!store.AddSysLogServer(sysLogServer))
            {
                return false;
            }

            // Writes the whole modified store back; without this the change would exist only in
            // the local copy and be lost when it goes out of scope.
            m_SysLogDataAccess.SetSysLogCache(store);
            return true;
        }

        bool ISysLogServerRole.DeleteSysLogServer(ISysLogServer sysLogServer)
        {
            DomainLogic.ISysLogServerStore store = m_SysLogDataAccess.GetSysLogServerStore();
            if (!store.RemoveSysLogServer(sysLogServer))
            {
                return false;
            }

            m_SysLogDataAccess.SetSysLogCache(store);
            return true;
        }

        bool ISysLogServerRole.UpdateSysLogServer(ISysLogServer sysLogServer)
        {
            DomainLogic.ISysLogServerStore store = m_SysLogDataAccess.GetSysLogServerStore();
            if (!store.UpdateSysLogServer(sysLogServer))
            {
                return false;
            }

            m_SysLogDataAccess.SetSysLogCache(store);
            return true;
        }

        #endregion Public Interface ISysLogServerRole

        #region Private Methods

        private IEnumerable<ISysLogServer> GetSysLogServers()
        {
            return m_SysLogDataAccess.GetSysLogServerStore().SysLogServers;
        }

        #endregion Private Methods
    }
}
