/*
 * Loads a ThisBlock ident from XML. Identity and operand data come from the reader. The linked
 * block is not read from XML; it is resolved through the link collection, using the index
 * registered for the operand's RefId under UserObjects.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using XmlExtensions = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.XmlExtensions;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class ThisBlockXmlStorageReader_V15 : OperandXmlStorageReader_V15
{
    public static readonly ThisBlockXmlStorageReader_V15 Instance = new();

    protected ThisBlockXmlStorageReader_V15()
    {
    }

    public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
    {
        var tidd = LoadTempIdentData(requirements.XmlReader);
        var tod = LoadTempOperandData(requirements.XmlReader, tidd, requirements.ImTypeStringSerializer);
        // This stage reads no XML and does not move the reader.
        var ttbd = LoadTempThisBlockData(tod, requirements.FixedIndexLinkCollectionService);

        return new ThisBlock(ttbd);
    }

    protected TempThisBlockData LoadTempThisBlockData(TempOperandData tempOperandData, IFixedIndexLinkCollectionService fixedIndexLinkCollectionService)
    {
        var linkId = fixedIndexLinkCollectionService.GetIndexForIdent(tempOperandData.RefId, RelationIdentifier.UserObjects);
        // When no dependency is returned for the index, the block object is null, and the link id
        // is still recorded.
        var blockObject = fixedIndexLinkCollectionService.GetExternalDependencyForIndex(linkId)?.Get();
        // The nested initializer sets ExternalLinkId on the existing StorageId object instead of
        // assigning a new one.
        var result = new TempThisBlockData(blockObject, tempOperandData)
        {
            StorageId =
            {
                ExternalLinkId = linkId
            }
        };
        return result;
    }
}
