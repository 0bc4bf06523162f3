/*
 * Synchronizes type-operand idents with storage in three ways. It relinks blocks when external
 * links change, and it refreshes the external link id during closure handling. It also compares
 * old and new TempTypeOperandData field by field after the base operand comparison. Each differing
 * field sets its own flag from the type operand, general or library attribute groups, and all
 * flags collect in the one returned set.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class TypeOperandBlSynchronizer_V14 : OperandBlSynchronizer_V14
{
    protected TypeOperandBlSynchronizer_V14()
    {
    }

    public override void UpdateExternalLinkInIdent(IIdent ident, ICoreObject newLinkedObject, FixedIndex newIndex)
    {
        // Only CodeBlockOperand idents are relinked here; every other ident type is passed to the
        // base implementation.
        if (ident is CodeBlockOperand cboIdent)
        {
            // The block is relinked only when the linked object actually differs.
            if (cboIdent.BlockObject != newLinkedObject)
            {
                cboIdent.SetLinkedBlock(newLinkedObject, true);
            }
            // Comparing only Index avoids reassigning a link with the same index.
            if (cboIdent.StorageIdentifier.ExternalLinkId.Index != newIndex.Index)
            {
                cboIdent.StorageIdentifier.ExternalLinkId = newIndex;
            }

        }
        else
        {
            base.UpdateExternalLinkInIdent(ident, newLinkedObject, newIndex);
        }
    }

    public override TRefClosureResolution HandleTRefClosure(IIdent ident, IFixedIndexLinkCollectionService linkHandler)
    {
        // Unlike UpdateExternalLinkInIdent, this cast requires a TypeOperand and throws for any
        // other ident.
        var ito = (TypeOperand)ident;

        // The lookup key is the RefId under UserObjects, matching how the type operand reader
        // obtains the link index.
        var newIndex = linkHandler.GetIndexForIdent(ident.RefId, RelationIdentifier.UserObjects);
        ito.StorageIdentifier.ExternalLinkId = newIndex;

        return base.HandleTRefClosure(ident, linkHandler);
    }

    public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
    {
        var identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

        // Both idents must carry TempTypeOperandData, or these casts throw.
        var newData = (TempTypeOperandData)((Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces.IIdentPrivate)newIdent).IdentData;
        var oldData = (TempTypeOperandData)((Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces.IIdentPrivate)oldIdent).IdentData;

        // Each check below is independent. For example, a changed Number together with a changed
        // TypeGuid sets both TypeIndexReferenceChanged and TypeGuidChanged.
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

        // This uses a general flag, the same BlockChanged flag that ThisBlockBlSynchronizer_V15
        // sets.
        if (oldData.Block != newData.Block)
        {
            identAttributes.SetDirty(GeneralIdentAttributes.BlockChanged);
        }

        if (oldData.CreationId != newData.CreationId)
        {
            identAttributes.SetDirty(TypeOperandAttributes.TypeCreationIdChanged);
        }

        // The two library guids map to LibraryObjectAttributes, while the tracking guid uses a
        // type operand flag.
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

        return identAttributes;
    }
}
