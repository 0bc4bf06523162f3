#region Using Directives

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction set S_Offdt
  /// </summary>
  internal class S_Offdt : Timer
  {
    #region Construction

    /// <summary>
    /// Selects PlusOperator.Ofdt in Timer.GenerateMC7p through its type check.
    /// </summary>
    internal S_Offdt(BaseInstructionDependency dependency) : base(dependency)
    { }

    #endregion
  }
}
