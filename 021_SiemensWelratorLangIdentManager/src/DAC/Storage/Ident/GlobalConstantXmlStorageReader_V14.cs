/*
 * Builds a global constant from XML by chaining the inherited stages: shared ident attributes,
 * operand data, constant data, then a global-constant stage that resolves the external link. The
 * last stage reads no XML. It asks the link service for the user-constants index of the constant's
 * reference id, fetches the cached external dependency for that index, and records the index in
 * the storage id. It then wraps the linked object, or null, together with the constant data.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using Siemens.Automation.DomainServices.Interfaces;
    using System.Xml;
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    internal class GlobalConstantXmlStorageReader_V14 : ConstantXmlStorageReader_V14
    {
        public static readonly GlobalConstantXmlStorageReader_V14 Instance = new GlobalConstantXmlStorageReader_V14();

        protected GlobalConstantXmlStorageReader_V14()
        {
        }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // Each stage reads from the same reader and takes the previous stage's result, so the
            // order of the calls is fixed.
            TempIdentData tempIdentData = this.LoadTempIdentData(requirements.XmlReader);
            TempOperandData tempOperandData = this.LoadTempOperandData(requirements.XmlReader, tempIdentData);
            TempConstantData tempConstantData = this.LoadTempConstantData(requirements.XmlReader, tempOperandData, requirements.ParseConstants);
            var tempGlobalConstantData = this.LoadTempGlobalConstantData(tempConstantData, requirements.FixedIndexLinkCollectionService);
            return new GlobalConstant(tempGlobalConstantData);
        }

        protected TempGlobalConstantData LoadTempGlobalConstantData(
            TempConstantData tempConstData, IFixedIndexLinkCollectionService fixedIndexLinkCollectionService)
        {
            var externalId = fixedIndexLinkCollectionService.GetIndexForIdent(
                (RefId)tempConstData.RefId, RelationIdentifier.UserConstants);
            // If nothing is cached for the index, cacheObject is null and the constant is built
            // with a null linked object.
            var cacheObject = fixedIndexLinkCollectionService.GetExternalDependencyForIndex(externalId);
            // The index is recorded even when no dependency was found for it.
            tempConstData.StorageId.ExternalLinkId = externalId;
            return new TempGlobalConstantData(cacheObject == null ? null : cacheObject.Get(), tempConstData);
        }
    }
}
