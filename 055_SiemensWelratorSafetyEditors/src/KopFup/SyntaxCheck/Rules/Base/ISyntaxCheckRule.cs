/*
 * One syntax check rule; Validate runs the check and returns its result.
 */
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base
{
    internal interface ISyntaxCheckRule
    {
        SyntaxCheckRuleResult Validate();
    }
}
