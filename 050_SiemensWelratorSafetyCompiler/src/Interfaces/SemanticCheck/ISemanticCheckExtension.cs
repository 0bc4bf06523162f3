/*
 * Lets a safety extension contribute semantic rules at two levels: one set for block checks and
 * one for program checks.
 */
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Interface;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck
{
    internal interface ISemanticCheckExtension : ISafetyExtension
    {
        IEnumerable<ISemanticRule> BlockSemanticCheckRules();

        IEnumerable<ISemanticRule> GetProgramSemanticRules();
    }
}
