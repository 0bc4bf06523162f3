#region Using Directives

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;


#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction set S_Odt
  /// </summary>
  internal class S_Odt : Timer
  {
    #region Construction

    /// <summary>
    /// Selects PlusOperator.Odt in Timer.GenerateMC7p through its type check.
    /// </summary>
    internal S_Odt(BaseInstructionDependency dependency) : base(dependency)
    { }

    #endregion
  }
}
