/*
 * Synchronizes type-operand idents with storage. When external links change it relinks the block
 * and stores the new index, and during closure handling it refreshes the link id under
 * UserObjects. Change detection compares the operand fields one by one after the base comparison,
 * each difference adding its own flag. The namespace flag is among the fields compared.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class TypeOperandBlSynchronizer_V15 : OperandBlSynchronizer_V15
{
    protected TypeOperandBlSynchronizer_V15()
    {
    }

    public override void UpdateExternalLinkInIdent(IIdent ident, ICoreObject newLinkedObject, FixedIndex newIndex)
    {
        // Every ident is treated as a TypeOperand, so any other type throws here.
        // TypeOperandBlSynchronizer_V14 instead passes non-CodeBlockOperand idents to its base.
        var tyOpdIdent = (TypeOperand)ident;

        if (tyOpdIdent.BlockObject != newLinkedObject)
        {
            tyOpdIdent.SetLinkedBlock(newLinkedObject, true);
        }

        // Only the Index parts are compared, so an equal index is not written again.
        if (tyOpdIdent.StorageIdentifier.ExternalLinkId.Index != newIndex.Index)
        {
            tyOpdIdent.StorageIdentifier.ExternalLinkId = newIndex;
        }
    }

    public override TRefClosureResolution HandleTRefClosure(IIdent ident, IFixedIndexLinkCollectionService linkHandler)
    {
        var ito = (TypeOperand)ident;

        // The index is looked up by RefId under UserObjects before base handling runs, so the base
        // sees the updated link id.
        var newIndex = linkHandler.GetIndexForIdent(ident.RefId, RelationIdentifier.UserObjects);
        ito.StorageIdentifier.ExternalLinkId = newIndex;

        return base.HandleTRefClosure(ident, linkHandler);
    }

    public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
    {
        var identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

        // Both idents must hold TempTypeOperandData for these casts to succeed.
        var newData = (TempTypeOperandData)((Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces.IIdentPrivate)newIdent).IdentData;
        var oldData = (TempTypeOperandData)((Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces.IIdentPrivate)oldIdent).IdentData;

        // These checks do not depend on each other; several differing fields each add their own
        // flag to the same set.
        if (oldData.Number != newData.Number)
        {
            identAttributes.SetDirty(TypeOperandAttributes.TypeIndexReferenceChanged);
        }

        if (oldData.StructureModified != newData.StructureModified)
        {
            identAttributes.SetDirty(TypeOperandAttributes.StructureModifiedRefChanged);
        }

        if (oldData.BlockType != newData.BlockType)
        {
            identAttributes.SetDirty(TypeOperandAttributes.BlockTypeChanged);
        }

        if (oldData.Block != newData.Block)
        {
            identAttributes.SetDirty(GeneralIdentAttributes.BlockChanged);
        }

        if (oldData.CreationId != newData.CreationId)
        {
            identAttributes.SetDirty(TypeOperandAttributes.TypeCreationIdChanged);
        }

        if (oldData.TypeGuid != newData.TypeGuid)
        {
            identAttributes.SetDirty(LibraryObjectAttributes.TypeGuidChanged);
        }

        if (oldData.VersionGuid != newData.VersionGuid)
        {
            identAttributes.SetDirty(LibraryObjectAttributes.VersionGuidChanged);
        }

        if (oldData.TrackingGuid != newData.TrackingGuid)
        {
            identAttributes.SetDirty(TypeOperandAttributes.TrackingGuidChanged);
        }

        // TypeOperandBlSynchronizer_V14 has no counterpart to this namespace comparison.
        if (oldData.HasNamespace != newData.HasNamespace)
        {
            identAttributes.SetDirty(BaseIdentAttributes.NamespaceChanged);
        }

        return identAttributes;
    }
}
