/*
 * Extends the operand-level change check with two checks for storage data. The base comparison
 * fills the attribute set first. Then the ident data of both idents is cast to TempStorageData,
 * and the byte-bool flag and the parent-specific statement are compared. Each mismatch sets its
 * own dirty flag on the set that is returned.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class StorageBlSynchronizer_V15 : OperandBlSynchronizer_V15
{
    protected StorageBlSynchronizer_V15()
    {
    }

    public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
    {
        var identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

        // Both casts throw InvalidCastException unless each ident is an IIdentPrivate whose
        // IdentData is a TempStorageData.
        var newData = (TempStorageData)((IIdentPrivate)newIdent).IdentData;
        var oldData = (TempStorageData)((IIdentPrivate)oldIdent).IdentData;

        if (oldData.IsByteBool != newData.IsByteBool)
        {
            identAttributes.SetDirty(StorageAttributes.IsByteBoolChanged);
        }

        if (oldData.ParentSpecificStatement != newData.ParentSpecificStatement)
        {
            identAttributes.SetDirty(StorageAttributes.ParentSpecificStatementChanged);
        }

        return identAttributes;
    }
}
