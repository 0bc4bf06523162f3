/*
 * Reads the TOD element of a type operand back into a TempTypeOperandData, matching the element
 * the V14 and V15 writers produce. The reader must already be positioned on the TOD element. Its
 * attributes are parsed, and the external dependency linked under the UserObjects relation is
 * looked up for the operand's RefId. The reader is then moved on before the result is returned.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.Common.Attributes;
using Siemens.Welrator.Lang.Common.ThreadSafeInformation;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Adapter;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentBl;
using Siemens.Welrator.Lang.Model.Adapter;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.NamedValueTypes.NamingStrategy;
using Siemens.Welrator.Lang.SwTarget.DataAbstraction;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.SymbolProvider.Interfaces;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.Lang.Symbols.Internal.Adapter;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.SymbolProvider.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.Specific;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.Workflow.Access;
using Siemens.Welrator.Lang.Types.Macheroption.Interfaces;
using Siemens.Welrator.Lang.Types.Macheroption.PublicApi;
using Siemens.Welrator.Lang.Types.Macheroption.PublicApi.DataTemplate;
using Siemens.Welrator.Lang.Types.TypeSystemCore.Interfaces;
using Siemens.Welrator.Lang.Types.TypeSystemCore.Interfaces.CGIntegration.Internal.Interfaces.Workflow.Package;
using Siemens.Welrator.PlcLanguages.DS.LightObjectFrame.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using TempTypeOperandData = Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempTypeOperandData;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class TypeOperandXmlStorageReader_V15 : OperandXmlStorageReader_V15
    {
        protected TypeOperandXmlStorageReader_V15()
        {
        }

        protected TempTypeOperandData LoadTypeOperandData(XmlReader reader, TempOperandData tod, IFixedIndexLinkCollectionService fixedIndexLinkCollectionService)
        {
            // Any other current element throws, so callers must position the reader on TOD first.
            if (reader.Name != "TOD")
            {
                throw new IdentStorageManagerException("TypeOperand: reader not on TOD element");
            }

            int number = reader.ParseIntAttribute("N", 0);
            DateTime structureModified = ParseAttribute_DateTime(reader, "SM");
            // The result of TryParse is ignored. An unknown or missing BT value leaves blockClass
            // at the default value of BlockClass, with no error.
            Enum.TryParse(reader["BT"], out BlockClass blockClass);
            // CID has no default. XmlReader's indexer gives null for a missing attribute, so
            // long.Parse throws in that case, and it throws FormatException for non-numeric text.
            long creationId = long.Parse(reader["CID"]);
            // The writers omit TG, VG and TRKG when the GUID is Guid.Empty, so these attributes
            // may be absent.
            Guid typeGuid = reader.ParseGuidAttribute("TG");
            Guid versionGuid = reader.ParseGuidAttribute("VG");
            Guid trackingGuid = reader.ParseGuidAttribute("TRKG");
            // The V15 writer writes HNS only as "1" when a namespace exists, and the V14 writer
            // never writes it, so false is the default here.
            bool hasNamespace = reader.ParseBoolAttribute("HNS", false);

            FixedIndex linkedIndexKey = fixedIndexLinkCollectionService.GetIndexForIdent((RefId)tod.RefId, RelationIdentifier.UserObjects);
            // When no external dependency exists for the index, the null-conditional call passes
            // null as the first argument.
            TempTypeOperandData returnValue = new(fixedIndexLinkCollectionService.GetExternalDependencyForIndex(linkedIndexKey)?.Get(), number, structureModified,
                blockClass, creationId, typeGuid, versionGuid, trackingGuid, hasNamespace, tod);
            returnValue.StorageId.ExternalLinkId = linkedIndexKey;
            ReadToNextElement(reader);
            return returnValue;
        }
    }
}
