/*
 * Reads the type-operand section of a persisted ident from a TOD element. Its attributes are
 * combined with the block resolved through the link collection into a TempTypeOperandData. The XML
 * supplies the number, structure modification time, block class, creation id and three guids. The
 * block and its link index come from the UserObjects relation, keyed by the operand's RefId, and
 * the namespace flag is always passed as false.
 */
using System;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Persistence;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using XmlExtensions = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.XmlExtensions;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class TypeOperandXmlStorageReader_V14 : OperandXmlStorageReader_V14
{
    protected TypeOperandXmlStorageReader_V14()
    {
    }

    protected TempTypeOperandData LoadTypeOperandData(XmlReader reader, TempOperandData tod, IFixedIndexLinkCollectionService fixedIndexLinkCollectionService)
    {
        // The reader must already be on TOD, or IdentStorageManagerException is thrown.
        if (reader.Name != "TOD")
            throw new IdentStorageManagerException("TypeOperand: reader not on TOD element");

        // A missing N defaults to 0.
        var number = XmlExtensions.ParseIntAttribute(reader, "N", 0);
        var structureModified = ParseAttribute_DateTime(reader, "SM");
        // The TryParse result is ignored, so a missing or unknown BT leaves bt at
        // default(BlockClass).
        System.Enum.TryParse(reader["BT"], out BlockClass bt);
        // Int64.Parse throws when CID is missing, not numeric or outside the long range, so CID is
        // effectively required.
        var typeCreationId = Int64.Parse(reader["CID"]);
        var typeLibraryGuid = XmlExtensions.ParseGuidAttribute(reader, "TG");
        var versionLibraryGuid = XmlExtensions.ParseGuidAttribute(reader, "VG");
        var typeTrackingGuid = XmlExtensions.ParseGuidAttribute(reader, "TRKG");

        // The block is resolved through the link collection rather than from XML, using the
        // operand's RefId under UserObjects.
        var linkId = fixedIndexLinkCollectionService.GetIndexForIdent(tod.RefId, RelationIdentifier.UserObjects);
        var tempTypeOperandData =
            new TempTypeOperandData(fixedIndexLinkCollectionService.GetExternalDependencyForIndex(linkId)?.Get(), number, structureModified, bt, typeCreationId,
                typeLibraryGuid, versionLibraryGuid, typeTrackingGuid, false, tod);
        // The looked-up index is kept on the storage id, where the type operand synchronizers
        // later compare and replace it.
        tempTypeOperandData.StorageId.ExternalLinkId = linkId;

        // Called after all attributes are read, so the next loader does not start on TOD.
        ReadToNextElement(reader);

        return tempTypeOperandData;
    }
}
