/*
 * Finds which code-block-operand attributes differ between a new and an old ident and adds them to
 * the set the base synchronizer already found. Both idents must carry TempCodeBlockOperandData,
 * otherwise the casts throw InvalidCastException.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class CodeBlockOperandBlSynchronizer_V14 : TypeOperandBlSynchronizer_V14
  {
    public static readonly CodeBlockOperandBlSynchronizer_V14 Instance = new CodeBlockOperandBlSynchronizer_V14();

    protected CodeBlockOperandBlSynchronizer_V14()
    {
    }

    public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
    {
      // The base result is extended rather than replaced, so the type-operand changes found there
      // are kept.
      IdentAttributes identChanges = base.DetermineIdentChanges(newIdent, oldIdent);
      TempCodeBlockOperandData newIdentData = (TempCodeBlockOperandData) ((IIdentPrivate) newIdent).IdentData;
      TempCodeBlockOperandData oldIdentData = (TempCodeBlockOperandData) ((IIdentPrivate) oldIdent).IdentData;
      // DateTime != compares ticks and ignores Kind. Each of the four checks sets one flag, so if
      // only SymbolInformationRequested went from 0 to 2, the result gains just that flag.
      if (oldIdentData.ParameterModified != newIdentData.ParameterModified)
        identChanges.SetDirty(CodeBlockOperandAttributes.ParameterModified);
      if (oldIdentData.ImplicitRegisterPassing != newIdentData.ImplicitRegisterPassing)
        identChanges.SetDirty(CodeBlockOperandAttributes.ImplictRegisterPassing);
      if (oldIdentData.SymbolInformationRequested != newIdentData.SymbolInformationRequested)
        identChanges.SetDirty(CodeBlockOperandAttributes.SymbolInformationRequested);
      if (oldIdentData.SymbolInformationPathRequested != newIdentData.SymbolInformationPathRequested)
        identChanges.SetDirty(CodeBlockOperandAttributes.SymbolInformationPathRequested);
      return identChanges;
    }
  }
}
