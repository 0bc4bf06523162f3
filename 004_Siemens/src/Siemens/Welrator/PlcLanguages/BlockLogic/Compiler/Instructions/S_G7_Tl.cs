#region Using Directives


using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction set S_G7_Tl
  /// </summary>
  internal class S_G7_Tl : G7_Timer
  {
    #region Construction

    /// <summary>
    /// Sequence timer variant. All generation comes from G7_Timer, since nothing is
    /// overridden here.
    /// </summary>
    internal S_G7_Tl(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    #endregion
  }
}
