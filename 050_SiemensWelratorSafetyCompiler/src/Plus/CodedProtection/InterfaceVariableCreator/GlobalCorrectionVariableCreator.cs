/*
 * Adds four variables to every block: a global context DB number variable and a DInt offset
 * variable, placed in Static when IsFob is true and in InOut otherwise, plus a DB number temp
 * variable and a base bit offset temp variable, whose factory calls take no section.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Safety.Interface.CompileInterface;
  using Siemens.Welrator.Safety.Interface.FOM;

  #region   [ Protection Enabled ]

  internal class GlobalCorrectionVariableCreator : InterfaceVariableCreatorBase
  {
    protected override void OnCreateInterfaceParameters(IFCodeBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession)
    {
      // The section is computed once and shared by the first two definitions, so both always land
      // in the same section.
      var section = GetSection(codeBlock);

      interfaceEditSession.GetOrCreate(
        CodedProtectionIdAccess.CreateGlobalContextDbNumberVariable(section));
      interfaceEditSession.GetOrCreate(
        CodedProtectionIdAccess.CreateGlobalContextDIntOffsetInDbVariable(section));
      interfaceEditSession.GetOrCreate(
        CodedProtectionIdAccess.CreateDbNumberTempVariable());
      interfaceEditSession.GetOrCreate(
        CodedProtectionIdAccess.CreateBaseBitOffsetTempVariable());
    }

    private Section GetSection(IFCodeBlock codeBlock)
    {
      return codeBlock.IsFob 
               ? Section.Static 
               : Section.InOut;
    }
  }

  #endregion
}
