/*
 * Writes a global constant's external link by passing the user-constants relation to the inherited
 * StoreExternalLinkInternal and returning the index it produces. This is the same relation that
 * the global-constant reader and synchronizer use when they look the link up again.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.XmlHelper;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

    internal class GlobalConstantXmlStorageWriter_V14 : ConstantXmlStorageWriter_V14
    {
        public static readonly GlobalConstantXmlStorageWriter_V14 Instance = new GlobalConstantXmlStorageWriter_V14();

        protected GlobalConstantXmlStorageWriter_V14()
        {
        }

        public override FixedIndex StoreExternalLink(IIdent ident, IFixedIndexLinkCollectionService linkCollectionService)
        {
            // Uses the same relation as the load and closure lookups, so stored and loaded links
            // refer to one relation.
            return this.StoreExternalLinkInternal(ident, linkCollectionService, RelationIdentifier.UserConstants);
        }
    }
}
