/*
 * Validation rule that passes only when the partner given to the constructor is non-null, and
 * reports "FeedbackMsgOpnsImConnectionNotAvailable" otherwise.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Openness;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.IM._Validations
{
    internal class PartnerPortNullRule : IRule
    {
        /// <summary>
        /// Captured once at construction, so Validate tests only whether this reference was null.
        /// </summary>
        private IConfigBase m_partner;

        public PartnerPortNullRule(IConfigBase partner)
        {
            m_partner = partner;
        }

        string IRule.ErrorMessageId
        {
            get { return "FeedbackMsgOpnsImConnectionNotAvailable"; }
        }

        bool IRule.Validate()
        {
            return m_partner != null;
        }
    }
}
