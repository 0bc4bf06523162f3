/*
 * One shared limit for semantic rules: a maximum nesting level of 24.
 */
namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.SharedLogic {
  public static class SemanticRuleConstants {
    public const int MaxNestingLevel = 24;
  }
}
