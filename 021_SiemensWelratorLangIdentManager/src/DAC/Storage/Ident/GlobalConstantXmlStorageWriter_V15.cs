/*
 * Stores a global constant's external link through the inherited StoreExternalLinkInternal, fixed
 * to the user-constants relation, and returns the resulting index. The global-constant reader and
 * synchronizer query that same relation on load.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.XmlHelper;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

    internal class GlobalConstantXmlStorageWriter_V15 : ConstantXmlStorageWriter_V15
    {
        public static readonly GlobalConstantXmlStorageWriter_V15 Instance = new GlobalConstantXmlStorageWriter_V15();

        protected GlobalConstantXmlStorageWriter_V15()
        {
        }

        public override FixedIndex StoreExternalLink(IIdent ident, IFixedIndexLinkCollectionService linkCollectionService)
        {
            // Must stay on RelationIdentifier.UserConstants to agree with the relation used by the
            // global-constant load and closure lookups.
            return this.StoreExternalLinkInternal(ident, linkCollectionService, RelationIdentifier.UserConstants);
        }
    }
}
