/*
 * Runs the program rules that the rule factory returns for the given CPU, with the section type
 * set to Cpu and no need for a current block, network or node.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal class ProgramChecker : BaseChecker, ISemanticChecker
    {
        internal ProgramChecker(IFCpu fCpu, ISemanticRuleFactory semanticRuleFactory)
        {
            SetRules(semanticRuleFactory.GetProgramSemanticRules(fCpu));
        }

        protected override void PreCheck(ISemanticContext context)
        {
            context.SemanticContextSectionType = SemanticContextSectionType.Cpu;
        }
    }
}
