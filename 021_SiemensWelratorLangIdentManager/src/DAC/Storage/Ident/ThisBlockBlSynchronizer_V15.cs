/*
 * Keeps a this-block ident linked to its block during storage synchronization. Closure handling
 * refreshes the ident's external link id from the link collection under the UserObjects relation
 * before base handling runs. An external link change updates the linked block and the stored
 * index, each only where it differs. Change detection adds a block-changed flag when the block in
 * the ident data differs.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class ThisBlockBlSynchronizer_V15 : OperandBlSynchronizer_V15
{
    public static readonly ThisBlockBlSynchronizer_V15 Instance = new();

    protected ThisBlockBlSynchronizer_V15()
    {
    }

    public override TRefClosureResolution HandleTRefClosure(IIdent ident, IFixedIndexLinkCollectionService linkHandler)
    {
        // The cast throws if the ident is not a DOL.IdentBl.Ident.
        var blIdent = (DOL.IdentBl.Ident)ident;

        // The index is keyed by the ident's RefId under UserObjects, the same key the this-block
        // reader uses when loading.
        var newIndex = linkHandler.GetIndexForIdent(ident.RefId, RelationIdentifier.UserObjects);
        blIdent.StorageIdentifier.ExternalLinkId = newIndex;

        // The link id is updated before delegating, so the base handling sees the refreshed index.
        return base.HandleTRefClosure(ident, linkHandler);
    }

    public override void UpdateExternalLinkInIdent(IIdent ident, ICoreObject newLinkedObject, FixedIndex newIndex)
    {
        // Any ident that is not a ThisBlock makes this cast throw.
        var thisBlockIdent = (ThisBlock)ident;

        // The block is relinked only when the new object differs from the current one.
        if (thisBlockIdent.BlockObject != newLinkedObject)
        {
            thisBlockIdent.SetLinkedBlock(newLinkedObject, true);
        }

        // Only the Index parts are compared; when they match, the stored FixedIndex is kept.
        if (thisBlockIdent.StorageIdentifier.ExternalLinkId.Index != newIndex.Index)
        {
            thisBlockIdent.StorageIdentifier.ExternalLinkId = newIndex;
        }
    }

    public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
    {
        var identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

        // The casts require TempThisBlockData on both idents.
        var oldData = (TempThisBlockData)((IIdentPrivate)oldIdent).IdentData;
        var newData = (TempThisBlockData)((IIdentPrivate)newIdent).IdentData;
        if (oldData.Block != newData.Block)
        {
            identAttributes.SetDirty(GeneralIdentAttributes.BlockChanged);
        }

        return identAttributes;
    }
}
