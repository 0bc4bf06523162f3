#region Using Directives

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction set S_Odts
  /// </summary>
  internal class S_Odts : Timer
  {
    #region Construction

    /// <summary>
    /// Selects PlusOperator.Odts in Timer.GenerateMC7p through its type check.
    /// </summary>
    internal S_Odts(BaseInstructionDependency dependency) : base(dependency)
    { }

    #endregion
  }
}
