/*
 * Validation rule that passes only when the source port's "IsImAutoConnect" attribute reads false,
 * and fails with "FeedbackMsgOpnsImConnectionDisconnectNotAllowed" otherwise.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Openness;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.IM._Validations
{
    internal class AutoConnectModuleRule : IRule
    {
        private IConfigBase m_sourcePort;

        internal AutoConnectModuleRule(IConfigBase sourcePort)
        {
            this.m_sourcePort = sourcePort;
        }

        string IRule.ErrorMessageId
        {
            get{return "FeedbackMsgOpnsImConnectionDisconnectNotAllowed";}
        }

        bool IRule.Validate()
        {
            // The default false is used when the attribute cannot be read, so such a port passes
            // the rule.
            return !m_sourcePort.AttributeAccess.GetAnyAttribute<bool>("IsImAutoConnect", new AttributeAccessCode(), false);
        }
    }
}
