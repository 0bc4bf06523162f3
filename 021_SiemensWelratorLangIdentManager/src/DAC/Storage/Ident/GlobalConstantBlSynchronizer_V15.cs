/*
 * Keeps a loaded global constant in step with its external link, as a singleton subclass of the
 * constant synchronizer. When the type-reference closure is handled, it resolves the link index
 * for the ident's reference id under the user-constants relation, writes it into the storage
 * identifier, and then defers to the base. It can also push a new linked object and index into an
 * existing ident. In change detection it marks UsedValue dirty, on top of the base flags, when old
 * and new tag references differ.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Automation.ObjectFrame;

    internal class GlobalConstantBlSynchronizer_V15 : ConstantBlSynchronizer_V15
    {
        /// <summary>
        /// Shared singleton; the protected constructor limits creation to this class and its
        /// subclasses.
        /// </summary>
        public static readonly GlobalConstantBlSynchronizer_V15 Instance = new GlobalConstantBlSynchronizer_V15();

        protected GlobalConstantBlSynchronizer_V15()
        {
        }

        public override TRefClosureResolution HandleTRefClosure(IIdent ident, IFixedIndexLinkCollectionService linkHandler)
        {
            // Throws InvalidCastException if the ident is not a GlobalConstant; callers must pass
            // only global constants.
            GlobalConstant globalConstant = (GlobalConstant)ident;

            // resolve external link here
            FixedIndex externalLinkIndex = linkHandler.GetIndexForIdent((RefId)ident.RefId, RelationIdentifier.UserConstants);
            // Assigned before the base call, so the resolved link is present regardless of the
            // base's result.
            globalConstant.StorageIdentifier.ExternalLinkId = externalLinkIndex;

            return base.HandleTRefClosure(ident, linkHandler);
        }

        public override void UpdateExternalLinkInIdent(
            IIdent ident, ICoreObject newLinkedObject, FixedIndex newIndex)
        {
            GlobalConstant globalConstant = (GlobalConstant)ident;

            // Skips SetTagRef when the ident already points at the same linked object.
            if (globalConstant.TagRef != newLinkedObject)
            {
                globalConstant.SetTagRef(newLinkedObject, true);
            }

            // Compares only Index, so an equal Index leaves the existing FixedIndex in place even
            // if other fields differ.
            if (globalConstant.StorageIdentifier.ExternalLinkId.Index != newIndex.Index)
            {
                globalConstant.StorageIdentifier.ExternalLinkId = newIndex;
            }
        }

        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            // The base result is extended, never replaced, so all base attribute flags survive.
            IdentAttributes identDirty = base.DetermineIdentChanges(newIdent, oldIdent);
            IGlobalConstant newGlobalConstBl = (IGlobalConstant)newIdent;

            // compare these
            if (((IGlobalConstant)oldIdent).TagRef != newGlobalConstBl.TagRef)
            {
                // A tag reference change is recorded as UsedValue; there is no separate tag flag.
                identDirty.SetDirty(GeneralIdentAttributes.UsedValue);
            }

            return identDirty;
        }
    }
}
