using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Type of normal compiled from LAD+ instructions.
  /// </summary>
  /// <remarks>
  /// This should not be used for compiler-internal instructions.
  /// </remarks>
  internal class T_Add : TimeInstruction
  {
    #region ctor

    /// <summary>
    /// Constructor fpr internal usage.
    /// </summary>
    /// <remarks>
    /// Compiler-internal instructions should not compose this.
    /// </remarks>
    /// <param name="dependency">BaseInstructionDependency</param>
    internal T_Add(BaseInstructionDependency dependency) : base(dependency) { }

    #endregion
  }
}
