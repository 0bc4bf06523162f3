namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    /// <summary>
    /// Marks a semantic rule with the hint category it supports and the rule interface it serves.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class RuleSupportAttribute : System.Attribute
    {
        public RuleSupportAttribute(HintCategory hintCategory, System.Type ruleType)
        {
            HintCategory = hintCategory;
            RuleType = ruleType;
        }

        public HintCategory HintCategory { get; }

        public System.Type RuleType { get; }
    }
}
