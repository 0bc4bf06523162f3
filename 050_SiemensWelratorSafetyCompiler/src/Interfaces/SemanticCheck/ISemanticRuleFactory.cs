/*
 * Supplies semantic rule sets for each checking level, from program and runtime group down to
 * instruction and post-check. Only the program and block rules take the F-CPU, so the other sets
 * cannot vary by CPU through this contract.
 */
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck
{
    internal interface ISemanticRuleFactory
    {
        IEnumerable<ISemanticRule> GetProgramSemanticRules(IFCpu cpu);

        IEnumerable<ISemanticRule> GetRtgSemanticRules();

        IEnumerable<ISemanticRule> GetBlockSemanticRules(IFCpu cpu);

        IEnumerable<ISemanticRule> GetDataBlockSemanticRules();

        IEnumerable<ISemanticRule> GetPostBlockSemanticRules();

        IEnumerable<ISemanticRule> GetNetworkSemanticRules();

        IEnumerable<ISemanticRule> GetInstructionSemanticRules();

        IEnumerable<ISemanticRule> GetPostCheckSemanticRules();
    }
}
