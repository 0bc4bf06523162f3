/*
 * Adds a hidden Bool in/out variable named CodedProtectionId.CallCheckVariableName to the
 * interface of each block whose IsFob is false; blocks with IsFob true get nothing.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
  using System.Diagnostics;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Safety.Flx.Compiler.Plus;
  using Siemens.Welrator.Safety.Interface.CompileInterface;
  using Siemens.Welrator.Safety.Interface.FOM;

  #region   [ Protection Enabled ]

  internal class CallCheckVariableCreator : InterfaceVariableCreatorBase
  {
    protected override void OnCreateInterfaceParameters(IFCodeBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession)
    {
      // The assertion runs only in debug builds; release builds do not check the cast.
      Debug.Assert((codeBlock as IFBlock)!=null, "Pre-condition is IFBlock");

      if (!codeBlock.IsFob)
      {
        // The section is always InOut, without checking whether the block's interface has an InOut
        // section.
        interfaceEditSession.GetOrCreate(
          VariableDefinition.CreateUserHidden(
            CodedProtectionId.CallCheckVariableName,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Bool,
            Section.InOut));
      }
    }
  }

  #endregion
}
