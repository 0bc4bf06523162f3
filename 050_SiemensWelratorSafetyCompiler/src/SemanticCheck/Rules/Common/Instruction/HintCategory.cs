namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    /// <summary>
    /// When a semantic rule's findings are given as hints (the category the rules' RuleSupport attribute names).
    /// </summary>
    public enum HintCategory
    {
        OfflineOnlySoft
    }
}
