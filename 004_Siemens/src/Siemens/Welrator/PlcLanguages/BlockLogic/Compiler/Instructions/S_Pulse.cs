#region Using Directives

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction set S_Pulse
  /// </summary>
  internal class S_Pulse : Timer
  {
    #region Construction

    /// <summary>
    /// Selects PlusOperator.Pulse in Timer.GenerateMC7p through its type check.
    /// </summary>
    internal S_Pulse(BaseInstructionDependency dependency) : base(dependency)
    { }

    #endregion
  }
}
