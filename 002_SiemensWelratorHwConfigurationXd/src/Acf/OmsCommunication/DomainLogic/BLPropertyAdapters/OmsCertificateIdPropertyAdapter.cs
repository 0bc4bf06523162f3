/*
 * Binds a UInt32 certificate id property for a CPU common module to the OMS communication role.
 * Reads return the role's OmsCertificateId. Writes convert the incoming value, store it in the
 * role, and then write an information entry to the security log naming the CPU and the assigned
 * certificate. The caller supplies the role and the core object, and the adapter keeps both for
 * its lifetime.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging.Enum;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.SecurityLogging;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic.BLPropertyAdapters
{
    internal class OmsCertificateIdPropertyAdapter : ICommunicationPropertyAdapter
    {
        #region Constructor
        /// <summary>
        /// Creates a new instance of <see cref="OmsCertificateIdPropertyAdapter"/>.
        /// </summary>
        internal OmsCertificateIdPropertyAdapter(IOMSCommunicationRole omsCommunicationRole, ICoreObject cpuCommonModule)
        {
            m_OmsCommunicationRole = omsCommunicationRole;
            m_CpuCommonModule = cpuCommonModule;
        }
        #endregion

        #region Interface Methods

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            ThinPropertyAdapter thinPropAdapter = new ThinPropertyAdapter(this, m_CpuCommonModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(UInt32),
                GetHandler = GetOmsCertificateId,
                SetHandler = SetOmsCertificateId,
                AttributesToObserve = m_AttributeObserve
            };

            return thinPropAdapter;
        }

        #endregion

        #region private methods
        private object GetOmsCertificateId(PropertyAdapterBase propertyAdapter)
        {
            return m_OmsCommunicationRole.OmsCertificateId;
        }

        /// <summary>
        /// The role is updated before logging, so a failure while resolving the writer or the
        /// certificate name surfaces after the new id is already stored. Convert.ToUInt32 accepts
        /// any IConvertible: the string "5" becomes 5 and null becomes 0. A negative or oversized
        /// value throws OverflowException before anything is written.
        /// </summary>
        private void SetOmsCertificateId(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            m_OmsCommunicationRole.OmsCertificateId = Convert.ToUInt32(propertyValue);
            LogOmsCommunicationCertificateUpdateMessage(propertyAdapter.CoreObject.GetConfigObject(), Convert.ToUInt32(propertyValue));
        }

        private void LogOmsCommunicationCertificateUpdateMessage(IConfigObject cpu, uint certificateId)
        {
            var certificateName = SecurityLoggerHelper.GetCertificateName(certificateId, cpu.GetParent());
            // The writer is looked up by name through the working context's resolver on every
            // logged change. The certificate name comes from the helper, which is given the CPU's
            // parent.
            var securityMessageWriterService = cpu.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<ISecurityMessageWriter>("Siemens.Simatic.HwConfiguration.BusinessLogic.Acf.PlcCertificateManager.CertificateLogWriter");
            securityMessageWriterService.Log("Certificate {0} assigned to PG/HMI Communication for {1}.", EventType.Information, cpu, certificateName);
        }
        #endregion

        #region Private Members

        private readonly IOMSCommunicationRole m_OmsCommunicationRole;

        private readonly ICoreObject m_CpuCommonModule;

        /// <summary>
        /// This name matches the key under which the adapter factory hands out this adapter.
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>() { "OmsCertificateId" };

        #endregion
    }
}
