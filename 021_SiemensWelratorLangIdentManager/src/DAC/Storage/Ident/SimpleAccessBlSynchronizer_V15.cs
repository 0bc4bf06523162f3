/*
 * Synchronizes a simple-access ident with its linked tag. It updates the tag reference and the
 * stored link index when they change, and it fetches the Tags-relation index before handing off to
 * the base reference closure. It extends the base change detection with range, modification time,
 * modifier and tag link. Only the shared Instance is used.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class SimpleAccessBlSynchronizer_V15 : WelratorStorageBlSynchronizer_V15
    {
        public static readonly SimpleAccessBlSynchronizer_V15 Instance 
            = new SimpleAccessBlSynchronizer_V15();

        protected SimpleAccessBlSynchronizer_V15()
        {
            // this is singelton
        }

        /// <summary>
        /// Assignments happen only on a difference. The tag check uses reference identity, and the
        /// index check compares only the Index numbers, so an index with an equal number is not
        /// replaced.
        /// </summary>
        public override void UpdateExternalLinkInIdent(IIdent ident, ICoreObject newLinkedObject, FixedIndex newIndex)
        {
            var simpleAccess = (SimpleAccess)ident;

            if (!ReferenceEquals(simpleAccess.TagRef, newLinkedObject))
            {
                simpleAccess.TagRef = newLinkedObject;
            }

            if (simpleAccess.StorageIdentifier.ExternalLinkId.Index != newIndex.Index)
            {
                simpleAccess.StorageIdentifier.ExternalLinkId = newIndex;
            }
        }

        public override TRefClosureResolution HandleTRefClosure(IIdent ident, IFixedIndexLinkCollectionService linkHandler)
        {
            var simAccessIdent = ((SimpleAccess)ident);

            // The stored link index is replaced every time, so the base closure logic sees the
            // index that was just looked up.
            FixedIndex index = linkHandler.GetIndexForIdent(ident.RefId, RelationIdentifier.Tags);
            simAccessIdent.StorageIdentifier.ExternalLinkId = index;

            return base.HandleTRefClosure(ident, linkHandler);
        }

        /// <summary>
        /// The casts require TempSimpleAccessData on both idents. Every attribute that differs sets
        /// its own flag on the base result; for example, when only the range changed, only
        /// OperandRange is marked. A different tag instance counts as a link change even if the
        /// content is equal.
        /// </summary>
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            var result = base.DetermineIdentChanges(newIdent, oldIdent);

            var newSimpleAccessData = (TempSimpleAccessData)((IIdentPrivate)newIdent).IdentData;
            var oldSimpleAccessData = (TempSimpleAccessData)((IIdentPrivate)oldIdent).IdentData;

            if (oldSimpleAccessData.Range != newSimpleAccessData.Range)
            {
                result.SetDirty(SimpleAttributes.OperandRange);
            }

            if (oldSimpleAccessData.ModificationTime != newSimpleAccessData.ModificationTime)
            {
                result.SetDirty(SimpleAttributes.ModificationTime);
            }

            if (oldSimpleAccessData.SimAccModifier != newSimpleAccessData.SimAccModifier)
            {
                result.SetDirty(SimpleAttributes.SimpleAccessModifier);
            }

            if (!ReferenceEquals(oldSimpleAccessData.TagRef, newSimpleAccessData.TagRef))
            {
                result.SetDirty(GeneralIdentAttributes.ExternalLink);
            }

            return result;
        }

        
    }
}
