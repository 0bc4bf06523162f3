/*
 * Stores a this-block ident's external link through the shared base helper under the UserObjects
 * relation. The matching reader and synchronizer use the same relation to look the index up again.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class ThisBlockXmlStorageWriter_V15 : OperandXmlStorageWriter_V15
{
    public static readonly ThisBlockXmlStorageWriter_V15 Instance = new();

    protected ThisBlockXmlStorageWriter_V15()
    {
    }

    public override FixedIndex StoreExternalLink(IIdent ident, IFixedIndexLinkCollectionService linkCollectionService)
    {
        return StoreExternalLinkInternal(ident, linkCollectionService, RelationIdentifier.UserObjects);
    }
}
