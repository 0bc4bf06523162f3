namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
  /// <summary>
  /// The values are fixed numbers; do not renumber them.
  /// </summary>
  public enum FlgSyntaxCheckReason
  {
    /// <summary>
    /// Undefined check reason
    /// </summary>
    Undef = 0,
    /// <summary>
    /// rechecking of the operand
    /// </summary>
    Recheck = 1,
    /// <summary>
    /// triggered by the user change content
    /// </summary>
    User = 2
  }
}
