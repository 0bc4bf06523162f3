/*
 * Adds D signature variables to a block interface. The mapped D signature variable is added for
 * every block, and the D correction variable only for blocks whose IsFob is false. Both
 * definitions come from FailsafeDSignatureAccess, which builds them from the block's FCpu.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Safety.Flx.Compiler.Plus;
  using Siemens.Welrator.Safety.Interface.CompileInterface;
  using Siemens.Welrator.Safety.Interface.FOM;

  #region   [ Protection Disabled ]

  internal class DVariableCreator : InterfaceVariableCreatorBase
  {
    protected override void OnCreateInterfaceParameters(IFCodeBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession)
    {
      // The mapped variable is requested before the correction variable, so it is added first when
      // both are new.
      CreateDParameters(codeBlock, interfaceEditSession);
      CreateDCorrParameter(codeBlock, interfaceEditSession);
    }

    private static void CreateDCorrParameter(IFBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession)
    {
      if (!codeBlock.IsFob)
      {
        // The definition depends only on the block's FCpu.
        var constVariableDefinition = FailsafeDSignatureAccess.CreateDCorrVariable(codeBlock.FCpu);
        interfaceEditSession.GetOrCreate(constVariableDefinition);
      }
    }

    private void CreateDParameters(IFBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession)
    {
      var constVariableDefinition = FailsafeDSignatureAccess.CreateMappedDSignatureVariable(codeBlock.FCpu);

      // An InOut definition is moved to Static when the block's interface has no InOut section; a
      // definition in any other section is kept as it is.
      if (constVariableDefinition.Section == Section.InOut &&
          !codeBlock.CompileInterface.HasSection(Section.InOut))
      {
        constVariableDefinition.ChangeSection(Section.Static);
      }
      interfaceEditSession.GetOrCreate(constVariableDefinition);
    }
  }

  #endregion
}
