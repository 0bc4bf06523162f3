/*
 * Writes the type operand data of an ident as a TOD element after the data written by the base
 * operand writer, and stores its external link under the UserObjects relation. This version writes
 * no HNS attribute, so data read back from it relies on the reader's false default for that flag.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using TempTypeOperandData = Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempTypeOperandData;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class TypeOperandXmlStorageWriter_V14 : OperandXmlStorageWriter_V14
    {
        protected TypeOperandXmlStorageWriter_V14()
        {
        }

        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            base.StoreIdentData(requirements);

            // The cast assumes the ident data belongs to a type operand; any other data type
            // throws InvalidCastException.
            TempTypeOperandData identData = (TempTypeOperandData)requirements.IdentData;
            requirements.XmlWriter.WriteStartElement("TOD");
            requirements.XmlWriter.WriteAttributeString("N", identData.Number.ToString());
            // Utc mode converts a local StructureModified to UTC before it is written in XML date
            // format.
            requirements.XmlWriter.WriteAttributeString("SM", XmlConvert.ToString(identData.StructureModified, XmlDateTimeSerializationMode.Utc));
            requirements.XmlWriter.WriteAttributeString("BT", EnumConverter.ToString(identData.BlockType));
            requirements.XmlWriter.WriteAttributeString("CID", identData.CreationId.ToString());
            // Empty GUIDs are left out, so the reader sees no TG, VG or TRKG attribute for them.
            if (identData.TypeGuid != Guid.Empty)
            {
                requirements.XmlWriter.WriteAttributeString("TG", identData.TypeGuid.ToString());
            }

            if (identData.VersionGuid != Guid.Empty)
            {
                requirements.XmlWriter.WriteAttributeString("VG", identData.VersionGuid.ToString());
            }

            if (identData.TrackingGuid != Guid.Empty)
            {
                requirements.XmlWriter.WriteAttributeString("TRKG", identData.TrackingGuid.ToString());
            }

            requirements.XmlWriter.WriteEndElement();
        }

        public override FixedIndex StoreExternalLink(IIdent ident, IFixedIndexLinkCollectionService linkCollectionService)
        {
            return StoreExternalLinkInternal(ident, linkCollectionService, RelationIdentifier.UserObjects);
        }
    }
}
