using System.Collections.Generic;
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.Internal.Tools;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Type of normal compiled from LAD+ instructions.
  /// </summary>
  /// <remarks>
  /// This should not be used for compiler-internal instructions.
  /// </remarks>
  internal class T_Conv : TimeInstruction
  {
    #region ctor

    /// <summary>
    /// Constructor fpr internal usage.
    /// </summary>
    /// <remarks>
    /// Compiler-internal instructions should not compose this.
    /// </remarks>
    /// <param name="dependency">BaseInstructionDependency</param>
    internal T_Conv(BaseInstructionDependency dependency) : base(dependency) { }

    #endregion
    /// <summary>
    /// The conversion is a typed move from input 0 to output 1.
    /// </summary>
    protected override void GenerateMC7p
      (IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      if (InstructionTemplates.TemplateValueCount != 2 ||
          !InstructionTemplates.OperandTypeDict.TryGetValue("src_type", out var src_type) ||
          !InstructionTemplates.OperandTypeDict.TryGetValue("dest_type", out var dest_type))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }
      // The destination is ActualValues[1] and the source is ActualValues[0]. The argument order
      // is destination first, so the types are passed as dest_type, src_type to match.
      GenerateMC7pToMoveData(instructionCompilerStatementList, ActualValues[1], ActualValues[0], dest_type, src_type, destPointerTypeSafe: false, srcPointerTypeSafe: false);
    }
  }
}
