using Siemens.Welrator.Safety.Interface.Common.ConnectionRules;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules
{
    /// <summary>
    /// Defines all connection rules that are relevant for KOP in Failsafe, i.e. all non
    /// failsafe connection rules are ignored.
    /// </summary>
    internal class FailsafeConnectionRulesLAD : FailsafeConnectionRulesBase, IFailsafeConnectionRulesLAD
    {
        /// <summary>
        /// Private, so instances are only created by reflection-based frameworks. The language is
        /// fixed to LAD for the position checker.
        /// </summary>
        private FailsafeConnectionRulesLAD() : base()
        {
            m_Language = ProgrammingLanguage.LAD;
        }
    }
}
