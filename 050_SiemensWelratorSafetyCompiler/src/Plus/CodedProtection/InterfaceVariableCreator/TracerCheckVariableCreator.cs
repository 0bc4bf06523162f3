/*
 * Adds a hidden Bool variable named CodedProtectionId.TrCheckName to the Static section of each
 * block whose IsFob is false; blocks with IsFob true get nothing.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
  using System.Diagnostics;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Safety.Flx.Compiler.Plus;
  using Siemens.Welrator.Safety.Interface.CompileInterface;
  using Siemens.Welrator.Safety.Interface.FOM;

  #region   [ Protection Enabled ]

  internal class TracerCheckVariableCreator : InterfaceVariableCreatorBase
  {
    protected override void OnCreateInterfaceParameters(IFCodeBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession)
    {
      // The assertion runs only in debug builds, so release builds do not check the cast.
      Debug.Assert((codeBlock as IFBlock) != null, "Pre-condition is IFBlock");

      if (!codeBlock.IsFob)
      {
        // Unlike the tracer start variable, this one goes to Static, so no InOut section is
        // needed.
        interfaceEditSession.GetOrCreate(
          VariableDefinition.CreateUserHidden(
            CodedProtectionId.TrCheckName,
            Lang.Types.DOLExternal.TypeSystem.TypeClass.Bool,
            Section.Static));
      }
    }
  }

  #endregion
}
