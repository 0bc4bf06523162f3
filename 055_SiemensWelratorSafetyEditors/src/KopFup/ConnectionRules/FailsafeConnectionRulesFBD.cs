using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface.Common.ConnectionRules;

namespace Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules
{
    /// <summary>
    /// Defines all connection rules that are relevant for FBD in Failsafe, i.e. all non
    /// failsafe connection rules are ignored.
    /// </summary>
    internal class FailsafeConnectionRulesFBD : FailsafeConnectionRulesBase, IFailsafeConnectionRulesFBD
    {
        /// <summary>
        /// Private, so instances are only created by reflection-based frameworks. The language is
        /// fixed to FBD for the position checker.
        /// </summary>
        private FailsafeConnectionRulesFBD() : base()
        {
            m_Language = ProgrammingLanguage.FBD;
        }
    }
}
