namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    public class RuleSupportAttribute : System.Attribute
    {
    }
}
