/*
 * Detects changes to data blocks. It starts from the base type operand synchronizer's result and
 * compares the TempDBBlockData of both idents. It marks InterfaceModified, ReadOnly, Unlinked and
 * NonRetain dirty where they differ.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class DBBlockBlSynchronizer_V15 : TypeOperandBlSynchronizer_V15
  {
    public static readonly DBBlockBlSynchronizer_V15 Instance = new DBBlockBlSynchronizer_V15();

    protected DBBlockBlSynchronizer_V15()
    {
    }

    public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
    {
      IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

      // Both idents must implement IIdentPrivate and carry TempDBBlockData as IdentData; otherwise
      // these casts throw InvalidCastException.
      TempDBBlockData newDBData = (TempDBBlockData)((IIdentPrivate)newIdent).IdentData;
      TempDBBlockData oldDBData = (TempDBBlockData)((IIdentPrivate)oldIdent).IdentData;

      // DateTime inequality compares Ticks and ignores Kind, so a time with the same ticks but
      // another Kind is not marked dirty.
      if (oldDBData.InterfaceModified != newDBData.InterfaceModified)
        identAttributes.SetDirty(DbBlockAttributes.InterfaceModified);

      if (oldDBData.ReadOnly != newDBData.ReadOnly)
        identAttributes.SetDirty(DbBlockAttributes.ReadOnly);

      if (oldDBData.Unlinked != newDBData.Unlinked)
        identAttributes.SetDirty(DbBlockAttributes.Unlinked);

      if (oldDBData.NonRetain != newDBData.NonRetain)
        identAttributes.SetDirty(DbBlockAttributes.NonRetain);

      return identAttributes;
    }
  }
}
