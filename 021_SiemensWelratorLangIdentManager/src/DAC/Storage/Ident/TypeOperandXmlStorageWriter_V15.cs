/*
 * Writes the type operand data of an ident as a TOD element after the base operand writer's data,
 * like the V14 writer, and also records whether the ident has a namespace. Its external link is
 * stored under the UserObjects relation, the same relation the V15 reader uses to look the link up
 * again.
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
    internal class TypeOperandXmlStorageWriter_V15 : OperandXmlStorageWriter_V15
    {
        protected TypeOperandXmlStorageWriter_V15()
        {
        }

        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            base.StoreIdentData(requirements);

            TempTypeOperandData identData = (TempTypeOperandData)requirements.IdentData;
            requirements.XmlWriter.WriteStartElement("TOD");
            requirements.XmlWriter.WriteAttributeString("N", identData.Number.ToString());
            // Utc mode converts a local StructureModified to UTC before it is written in XML date
            // format.
            requirements.XmlWriter.WriteAttributeString("SM", XmlConvert.ToString(identData.StructureModified, XmlDateTimeSerializationMode.Utc));
            requirements.XmlWriter.WriteAttributeString("BT", EnumConverter.ToString(identData.BlockType));
            requirements.XmlWriter.WriteAttributeString("CID", identData.CreationId.ToString());
            // GUIDs equal to Guid.Empty are left out, so TG, VG and TRKG are optional in stored
            // data.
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

            // HNS is written only when true, as "1". An absent attribute means false when the data
            // is read back.
            if (identData.HasNamespace)
            {
                requirements.XmlWriter.WriteAttributeString("HNS", "1");
            }

            requirements.XmlWriter.WriteEndElement();
        }

        public override FixedIndex StoreExternalLink(IIdent ident, IFixedIndexLinkCollectionService linkCollectionService)
        {
            return StoreExternalLinkInternal(ident, linkCollectionService, RelationIdentifier.UserObjects);
        }
    }
}
