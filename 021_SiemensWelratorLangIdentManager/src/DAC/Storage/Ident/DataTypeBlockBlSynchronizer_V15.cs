/*
 * Detects changes to data type blocks. It extends the base type operand synchronizer's result by
 * marking InterfaceModified dirty when the new and old TempDataTypeBlockData differ in that time.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class DataTypeBlockBlSynchronizer_V15 : TypeOperandBlSynchronizer_V15
  {
    public static readonly DataTypeBlockBlSynchronizer_V15 Instance = new DataTypeBlockBlSynchronizer_V15();

    private DataTypeBlockBlSynchronizer_V15()
    {
    }

    public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
    {
      IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

      // Both idents must implement IIdentPrivate with a TempDataTypeBlockData as IdentData;
      // otherwise the cast throws InvalidCastException.
      TempDataTypeBlockData newDtData = (TempDataTypeBlockData)((IIdentPrivate)newIdent).IdentData;
      TempDataTypeBlockData oldDtData = (TempDataTypeBlockData)((IIdentPrivate)oldIdent).IdentData;

      if (oldDtData.InterfaceModified != newDtData.InterfaceModified)
        identAttributes.SetDirty(DataTypeBlockAttributes.InterfaceModified);

      return identAttributes;
    }
  }
}
