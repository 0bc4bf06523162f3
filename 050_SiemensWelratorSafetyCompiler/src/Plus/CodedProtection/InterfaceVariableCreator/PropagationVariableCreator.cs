namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Safety.Flx.Compiler.Plus;
  using Siemens.Welrator.Safety.Interface.CompileInterface;
  using Siemens.Welrator.Safety.Interface.FOM;

  #region   [ Protection Enabled ]

  internal class PropagationVariableCreator : InterfaceVariableCreatorBase
  {
    protected override void OnCreateInterfaceParameters(IFCodeBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession)
    {
      // The Bool propagation variable is added only when the block already has an InOut section;
      // otherwise nothing is created here.
      if (codeBlock.CompileInterface.HasSection(Section.InOut))
      {
        // no creation on ds_static on this position.
        // it will create one on ds_input. to optimize the performance of
        // coded protection this code will move to ds_inout.
        interfaceEditSession.GetOrCreate(
          VariableDefinition.CreateUserHidden(
            CodedProtectionId.PropagationLocalName,
            Lang.Types.DOLExternal.TypeSystem.TypeClass.Bool,
            Section.InOut));
      }
    }
  }

  #endregion
}
