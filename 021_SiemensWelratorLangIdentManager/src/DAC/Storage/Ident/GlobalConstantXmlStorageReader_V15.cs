/*
 * Builds a global constant from XML through the inherited stage chain: ident attributes, operand
 * data (here with the type string serializer from the requirements), constant data, and finally
 * external-link resolution. The final stage uses the link service, not the reader. It gets the
 * user-constants index for the reference id, looks up the cached external dependency, and stores
 * the index in the storage id. It then pairs the dependency's object, or null, with the constant
 * data.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using Siemens.Automation.DomainServices.Interfaces;
    using System.Xml;
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    internal class GlobalConstantXmlStorageReader_V15 : ConstantXmlStorageReader_V15
    {
        public static readonly GlobalConstantXmlStorageReader_V15 Instance = new GlobalConstantXmlStorageReader_V15();

        protected GlobalConstantXmlStorageReader_V15()
        {
        }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            TempIdentData tempIdentData = this.LoadTempIdentData(requirements.XmlReader);
            // Unlike the shared ident stage, the operand stage here also takes
            // ImTypeStringSerializer from the requirements.
            TempOperandData tempOperandData = this.LoadTempOperandData(requirements.XmlReader, tempIdentData, requirements.ImTypeStringSerializer);
            // Every stage advances the shared reader and builds on the prior result, so the calls
            // must stay in this order.
            TempConstantData tempConstantData = this.LoadTempConstantData(requirements.XmlReader, tempOperandData, requirements.ParseConstants);
            var tempGlobalConstantData = this.LoadTempGlobalConstantData(tempConstantData, requirements.FixedIndexLinkCollectionService);
            return new GlobalConstant(tempGlobalConstantData);
        }

        protected TempGlobalConstantData LoadTempGlobalConstantData(
            TempConstantData tempConstData, IFixedIndexLinkCollectionService fixedIndexLinkCollectionService)
        {
            var externalId = fixedIndexLinkCollectionService.GetIndexForIdent(
                (RefId)tempConstData.RefId, RelationIdentifier.UserConstants);
            // A null cacheObject, meaning no dependency for the index, yields a global constant
            // with a null linked object.
            var cacheObject = fixedIndexLinkCollectionService.GetExternalDependencyForIndex(externalId);
            // The index goes into the storage id whether or not a dependency exists for it.
            tempConstData.StorageId.ExternalLinkId = externalId;
            return new TempGlobalConstantData(cacheObject == null ? null : cacheObject.Get(), tempConstData);
        }
    }
}
