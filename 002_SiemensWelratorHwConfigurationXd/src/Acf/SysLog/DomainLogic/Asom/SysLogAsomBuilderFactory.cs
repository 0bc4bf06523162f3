/*
 * Chooses which container builder to create for a CPU and passes the same six roles to whichever
 * builder it picks. The choice is made on each call from the CPU object, so one factory can yield
 * different builders for different CPUs. A null CPU yields null rather than a builder.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    internal class SysLogAsomBuilderFactory : ISysLogAsomBuilderFactory
    {
        internal SysLogAsomBuilderFactory(ISysLogServerRole sysLogServerRole, ISysLogDataAccessRole sysLogDataAccessRole, 
                                          ISysLogTransportProtocolAccessRole sysLogTransportProtocolAccessRole, ISysLogTrustedCertificateAccessRole sysLogTrustedCertificateAccessRole, 
                                          ISysLogClientCertificateRole sysLogClientCertificateRole, ISysLogAutoAcceptClientRole sysLogAutoAcceptRole)
        {
            m_SysLogServerRole = sysLogServerRole;
            m_SysLogDataAccessRole = sysLogDataAccessRole;
            m_SysLogTransportProtocolAccessRole = sysLogTransportProtocolAccessRole;
            m_TrustedCertificateAccessRole = sysLogTrustedCertificateAccessRole;
            m_ClientCertificateAccessRole = sysLogClientCertificateRole;
            m_sysLogAutoAccessRole = sysLogAutoAcceptRole;
        }

        ISysLogAsomBuilder ISysLogAsomBuilderFactory.CreateSysLogAsomBuilder(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                // The handler calls Build methods on the result without checking it, so a null
                // here surfaces there as a NullReferenceException.
                return null;
            }

            System.Collections.Generic.IEnumerable<ICoreObject> redundantCapableCpus = HSystemBasics.GetRedundantCapableCpus(coreObject);
            // Exactly two redundancy-capable CPUs select the redundant builder; null, zero, one,
            // or three or more fall back to the single-CPU builder.
            bool isRedundantSystem = redundantCapableCpus != null && redundantCapableCpus.Count() == 2;

            if (isRedundantSystem)
            {
                // Both builders take the roles in the same order; the redundant one adds two
                // caches and does not derive address types again.
                return new RhSysLogAsomBuilder(m_SysLogServerRole, m_SysLogDataAccessRole, m_SysLogTransportProtocolAccessRole, m_TrustedCertificateAccessRole, m_ClientCertificateAccessRole, m_sysLogAutoAccessRole);
            }
            
            return new SysLogAsomBuilder(m_SysLogServerRole, m_SysLogDataAccessRole, m_SysLogTransportProtocolAccessRole, m_TrustedCertificateAccessRole, m_ClientCertificateAccessRole, m_sysLogAutoAccessRole);
        }

        /// <summary>
        /// The roles are stored as given, without null checks, and shared by every builder this
        /// factory creates.
        /// </summary>
        private readonly ISysLogServerRole m_SysLogServerRole;
        private readonly ISysLogDataAccessRole m_SysLogDataAccessRole;
        private readonly ISysLogTransportProtocolAccessRole m_SysLogTransportProtocolAccessRole;
        private readonly ISysLogTrustedCertificateAccessRole m_TrustedCertificateAccessRole;
        private readonly ISysLogClientCertificateRole m_ClientCertificateAccessRole;
        private readonly ISysLogAutoAcceptClientRole m_sysLogAutoAccessRole;
    }
}
