/*
 * Reads the warning switch and level through adapters from the certificate configuration factory,
 * and returns early when an adapter is missing, the warning is off, or the level is in range. Only
 * then is a message logged, and only when the method data carries consistency-check logging.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// The consistency check of the certificate settings of a CPU: with the certificate expiration warning on,
    /// its remaining certificate life must lie in 1..100 percent; else the message MSG_REMAINING_CERTIFICATE_LIFE
    /// is logged for the CPU.
    /// </summary>
    internal class DynamicCertificateConsistencyCheck : IDynamicCertificateConsistencyCheck
    {
        private readonly ICertificateConfigurationFactory m_CertificateConfigurationFactory;

        internal DynamicCertificateConsistencyCheck(ICertificateConfigurationFactory certificateConfigurationFactory)
        {
            m_CertificateConfigurationFactory = certificateConfigurationFactory;
        }

        public void ConsistencyCheckDynamicCertificate(IMethodData methodData)
        {
            IPropertyAdapter enableAdapter = m_CertificateConfigurationFactory.CreatePropertyAdapter("EnableCertificateWarningLevel");
            IPropertyAdapter levelAdapter = m_CertificateConfigurationFactory.CreatePropertyAdapter("CertificateWarningLevel");
            // Convert.ToBoolean(null) is false, so a null switch value counts as off and nothing
            // is checked.
            if (enableAdapter == null || levelAdapter == null || !Convert.ToBoolean(enableAdapter.PropertyValue))
            {
                return;
            }
            // Convert.ToUInt32(null) yields 0, so an unset level is out of range and gets
            // reported. For example, 50 passes and returns, while 0 or 150 goes on to the log.
            uint level = Convert.ToUInt32(levelAdapter.PropertyValue);
            if (level >= WarningLevelRole.MinimumWarningLevel && level <= WarningLevelRole.MaximumWarningLevel)
            {
                return;
            }
            // Other kinds of method data end the check silently, without a message.
            if (methodData is ICheckConsistencyMethodData checkConsistencyMethodData)
            {
                // The CPU's name is the message argument, or an empty string when the attribute is
                // absent.
                object[] arguments = { checkConsistencyMethodData.ConfigObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), "") };
                // The message is logged against the checked object and tied to the
                // CertificateWarningLevel attribute.
                checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "AcfDynamicCertificateManager", "MSG_REMAINING_CERTIFICATE_LIFE",
                    new MessageCellParameters(null, "", false, arguments), "CertificateWarningLevel");
            }
        }
    }
}
