using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.SearchReplace.UI.Navigation;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.UI.CommandTarget.CommandEvaluator
{
    /// <summary>
    /// Opening the safety editor from a global search hit: valid where the hit's matched document is one the safety
    /// search provides, that of a failsafe info (the safety configuration) or of a runtime group (the types the
    /// SafetySearchDataProvider of the editors declares searchable).
    /// </summary>
    internal class OpenSaeFromGlobalSearchEvaluator : ICommandEvaluator
    {
        private readonly ICommand m_Command;

        public OpenSaeFromGlobalSearchEvaluator(ICommand command)
        {
            m_Command = command;
        }

        public bool IsValidToExecute
        {
            get
            {
                // The last element of the path is the browsable of the matched document; a command without a
                // path holds no hit.
                var matchedObject = NavigateToSearchHitCommandData.Parse(m_Command).MatchedDocumentBrowsablePath.LastOrDefault() as ICoreObject;
                return matchedObject != null
                       && (matchedObject.IsTypeOf(FailsafeInfo.FullName) || matchedObject.IsTypeOf(RuntimegroupInfo.FullName));
            }
        }
    }
}
