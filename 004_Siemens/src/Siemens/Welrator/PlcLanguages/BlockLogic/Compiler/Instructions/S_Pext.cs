#region Using Directives

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction set S_Pext
  /// </summary>
  internal class S_Pext : Timer
  {
    #region Construction

    /// <summary>
    /// Selects PlusOperator.Pext in Timer.GenerateMC7p through its type check.
    /// </summary>
    internal S_Pext(BaseInstructionDependency dependency) : base(dependency)
    { }

    #endregion
  }
}
