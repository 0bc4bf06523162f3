/*
 * Rebuilds a simple-access ident from XML. The loaders run in a fixed order: ident, operand,
 * storage, then the layer that LoadTempWelratorStorageData handles, and finally the "SAD" element.
 * Each loader wraps the data returned by the one before it, and the reader is consumed forward in
 * that same order. The tag link is then resolved through the fixed-index link service, using the
 * ident's RefId in the Tags relation.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;

using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Types.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class SimpleAccessXmlStorageReader_V14 : WelratorStorageXmlStorageReader_V14
    {
        

        public static readonly SimpleAccessXmlStorageReader_V14 Instance
            = new SimpleAccessXmlStorageReader_V14();

        protected SimpleAccessXmlStorageReader_V14()
        {
        }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // The order must match the order of the stored elements, because each loader reads
            // from the reader's current position.
            var tempKeyIdentData = LoadTempIdentData(requirements.XmlReader);
            var tempOperandData = LoadTempOperandData(requirements.XmlReader, tempKeyIdentData);
            var tempStorageData = LoadTempStorageData(requirements.XmlReader, tempOperandData);
            var tempSimaticStorageData = LoadTempWelratorStorageData(requirements.XmlReader, tempStorageData);
            var tempSimpleAccessData = LoadTempSimpleAccessData(requirements.XmlReader, tempSimaticStorageData, requirements.FixedIndexLinkCollectionService);

            return new SimpleAccess(tempSimpleAccessData);
        }
        
        protected TempSimpleAccessData LoadTempSimpleAccessData(XmlReader reader, TempSimaticStorageData tempSimaticStorageData, IFixedIndexLinkCollectionService fixedIndexLinkCollectionService)
        {
            // Precondition: the reader must be positioned on "SAD"; otherwise an
            // IdentStorageManagerException is thrown.
            if (reader.Name != "SAD")
            {
                throw new IdentStorageManagerException("SimpleAccessData: reader not on SimpleAccessData element");
            }

            // default(OperandRange) is passed as the fallback for the "R" attribute.
            var range = reader.ParseEnum("R", default(OperandRange));
            var modificationTime = ParseAttribute_DateTime(reader, "MT");
            var simAccModifierStr = reader.GetStringAttribute("SAM");
            // A missing or unrecognized "SAM" attribute gives None.
            var simAccModifier = SimpleAccessModifierXmlValueConvert.FromXmlValue(simAccModifierStr);

            // All attributes are read before this call, because Read moves the reader off the
            // "SAD" element.
            reader.Read();

            // The index is looked up even when no tag object resolves. In that case externalObject
            // is null, the tag passed on is null, and ExternalLinkId still holds the index.
            FixedIndex fixedIndex = fixedIndexLinkCollectionService.GetIndexForIdent(tempSimaticStorageData.RefId, RelationIdentifier.Tags);
            IExternalObject externalObject = fixedIndexLinkCollectionService.GetExternalDependencyForIndex(fixedIndex);

            // The nested initializer sets ExternalLinkId on the StorageId object that the
            // constructor created; it does not replace StorageId.
            return new TempSimpleAccessData(range, modificationTime, simAccModifier, externalObject?.Get(), tempSimaticStorageData)
            {
                StorageId = { ExternalLinkId = fixedIndex },
            };
        }
        
    }
}
