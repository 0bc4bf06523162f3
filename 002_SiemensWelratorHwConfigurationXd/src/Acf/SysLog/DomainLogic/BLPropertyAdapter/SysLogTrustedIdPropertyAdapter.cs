/*
 * Exposes the role's TrustedCertificateIds string as a property on the CPU core object. The setter
 * appends rather than replaces. A non-empty input is joined to the stored list with a semicolon,
 * and an empty or null input clears the list. A write is applied only when logging is enabled, the
 * protocol is 1 or 2, and the AutoAcceptClient attribute on the CPU object is false. Reads return
 * the whole joined string.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Factory;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;
using ISysLogTrustedCertificateAccessRole = Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface.ISysLogTrustedCertificateAccessRole;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter
{
    internal class SysLogTrustedIdPropertyAdapter
    {           
        private IConfigObject m_CpuCommonObject;
        private readonly ISysLogTrustedCertificateAccessRole m_SysLogRole;
        internal SysLogTrustedIdPropertyAdapter(ISysLogTrustedCertificateAccessRole sysLogRole, IConfigObject cpuCommonObject)
        {
            m_CpuCommonObject = cpuCommonObject;
            m_SysLogRole = sysLogRole;
        }

        internal IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            return new ThinPropertyAdapter(this, m_CpuCommonObject.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                GetHandler = GetSysLogTrustedCertificateId,
                SetHandler = SetSysLogTrustedCertificateId,
                PropertyType = typeof(string),
            };
        }

        private void SetSysLogTrustedCertificateId(PropertyAdapterBase adapter, object propertyValue)
        {
            // All three conditions are read before any of them is checked, so the roles and the
            // attribute are queried even for writes that get dropped.
            ISysLogDataAccessRole isSysLogPluginEnabled =
                ((IRoleFactory<ISysLogDataAccessRole>)new SysLogDataAccessRoleFactory(m_CpuCommonObject, new SysLogTransportProtocolAccessRoleFactory(m_CpuCommonObject), new SysLogClientCertificateRoleFactory(m_CpuCommonObject))).CreateRole();

            SysLogTransportProtocolAccessRoleFactory systemLogTransportProtocolFactory = new SysLogTransportProtocolAccessRoleFactory(m_CpuCommonObject);
            // The attribute is read directly from the CPU object, with false passed as the default
            // argument.
            bool autoAccept = m_CpuCommonObject.AttributeAccess.GetAnyAttribute<bool>("AutoAcceptClient", new AttributeAccessCode(), false);
            int protocol = ((IRoleFactory<ISysLogTransportProtocolAccessRole>)systemLogTransportProtocolFactory).CreateRole().TransportProtocol;

            if (!isSysLogPluginEnabled.EnableSysLogLevel)
            {
                return;
            }

            // The write continues only for protocol 1 or 2 with auto-accept off; for example,
            // protocol 2 with auto-accept on returns here.
            if (!((protocol == 1 || protocol == 2) && (!autoAccept)))
            {
                return;
            }

            // The cast accepts a string or null; any other type throws.
            string trustedCertificateId = (string)propertyValue;
            string trustedCertificateIds = m_SysLogRole.TrustedCertificateIds;
            string certificateValue = string.Empty;
            // An empty or null input wipes every stored id, not just one.
            if (string.IsNullOrEmpty(trustedCertificateId))
            {
                m_SysLogRole.TrustedCertificateIds = certificateValue;
                return;
            }

            // No duplicate check: with "3" stored, writing "3" again gives "3;3".
            if (string.IsNullOrEmpty(trustedCertificateIds))
            {
                certificateValue = trustedCertificateId.ToString();
            }
            else
            {
                // For example, "3" stored and "7" written gives "3;7"; with nothing stored, the
                // same write gives just "7".
                certificateValue = trustedCertificateIds + ";" + trustedCertificateId.ToString();
            }
            m_SysLogRole.TrustedCertificateIds = certificateValue;
        }

        private object GetSysLogTrustedCertificateId(PropertyAdapterBase adapter)
        {
            return m_SysLogRole.TrustedCertificateIds;
        }
    }
}
