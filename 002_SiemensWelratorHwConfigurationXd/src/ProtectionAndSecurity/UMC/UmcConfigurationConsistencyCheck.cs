using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// Checks a CPU's user management server settings: with the central user management on, the
    /// trusted certificates of the server must be set (and not too many). A broken rule is logged
    /// as the rule's message.
    /// </summary>
    internal class UmcConfigurationConsistencyCheck : IUmcConfigurationConsistencyCheck
    {
        private readonly IUmcDataAccess m_UmcDataAccess;

        internal UmcConfigurationConsistencyCheck(IUmcDataAccess umcDataAccess)
        {
            m_UmcDataAccess = umcDataAccess;
        }

        public void ConsistencyCheck(IMethodData methodData)
        {
            var checkConsistencyMethodData = methodData as ICheckConsistencyMethodData;
            if (checkConsistencyMethodData == null || m_UmcDataAccess == null || !m_UmcDataAccess.GlobalUserConfiguration)
            {
                return;
            }

            IValidationRule trustedCertificatesRule = new UmcTrustedCertificateIdsRule();
            if (!trustedCertificatesRule.Validate(m_UmcDataAccess.UmcTrustedCertificateIds))
            {
                object[] arguments = { checkConsistencyMethodData.ConfigObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), "") };
                checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "AcfUmcConfiguration", trustedCertificatesRule.ErrorMessageId,
                    new MessageCellParameters(null, "", false, arguments), "UmcConfiguration");
            }
        }
    }
}
