/*
 * Writes a BlockInterfaceInfo ident in the BIID, BPIL and BPI layout that
 * BlockInterfaceInfoXmlStorageReader_V15 reads, after the base class has written the common ident
 * data. StoreIdentData writes the block-level attributes and hands each parameter to
 * WriteBlockParameterInfo. That method writes the parameter's scalar attributes and then passes
 * the type to WriteTypeData. Types are stored as a TD child holding the ImTypeStringSerializer's
 * format and value strings, never as an OST attribute.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class BlockInterfaceInfoXmlStorageWriter_V15 : IdentXmlStorageWriter_V15
  {
    public static readonly BlockInterfaceInfoXmlStorageWriter_V15 Instance = new BlockInterfaceInfoXmlStorageWriter_V15();

    protected BlockInterfaceInfoXmlStorageWriter_V15()
    {
    }

    public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
    {
      base.StoreIdentData(requirements);
      TempBlockInterfaceInfoData identData = (TempBlockInterfaceInfoData) requirements.IdentData;
      System.Xml.XmlWriter xmlWriter = requirements.XmlWriter;
      xmlWriter.WriteStartElement("BIID");
      xmlWriter.WriteAttributeString("PM", System.Xml.XmlConvert.ToString(identData.ParameterModified, System.Xml.XmlDateTimeSerializationMode.Utc));
      xmlWriter.WriteAttributeString("SM", System.Xml.XmlConvert.ToString(identData.StructureModified, System.Xml.XmlDateTimeSerializationMode.Utc));
      xmlWriter.WriteAttributeString("IM", System.Xml.XmlConvert.ToString(identData.InterfaceModified, System.Xml.XmlDateTimeSerializationMode.Utc));
      xmlWriter.WriteAttributeString("TORID", identData.TypeOperandRefId.ToString());
      xmlWriter.WriteAttributeString("BT", EnumConverter.ToString<BlockClass>(identData.BlockType));
      xmlWriter.WriteAttributeString("CID", identData.CreationId.ToString());
      // One serializer from requirements is passed down, and WriteTypeData calls it once per
      // parameter.
      IImTypeStringSerializer serializer = requirements.ImTypeStringSerializer;
      xmlWriter.WriteStartElement("BPIL");
      if (identData.BlockParameterInfoList != null)
      {
        // The foreach casts each entry to IBlockParameterInfoPrivate, so every list entry must
        // implement it. That interface supplies the ImType written for the parameter.
        foreach (IBlockParameterInfoPrivate targetBlockParameterInfo in identData.BlockParameterInfoList)
          this.WriteBlockParameterInfo(xmlWriter, targetBlockParameterInfo, serializer);
      }
      // Closes BPIL and then BIID. An empty BPIL is still written when the list is null.
      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndElement();
    }

    private void WriteBlockParameterInfo(System.Xml.XmlWriter writer, IBlockParameterInfoPrivate blockParameterInfo, IImTypeStringSerializer serializer)
    {
      writer.WriteStartElement("BPI");
      writer.WriteAttributeString("N", blockParameterInfo.Name);
      writer.WriteAttributeString("GN", blockParameterInfo.GenericName);
      writer.WriteAttributeString("S", blockParameterInfo.Section.ToString());
      writer.WriteAttributeString("A", blockParameterInfo.Area.ToString());
      writer.WriteAttributeString("R", blockParameterInfo.IsRequired.ToString());
      writer.WriteAttributeString("F", blockParameterInfo.InterfaceFlags.ToString());
      // A null IdPath omits MID. An empty array writes an empty MID, which the reader turns into
      // null.
      if (blockParameterInfo.IdPath != null)
        writer.WriteAttributeString("MID", string.Join<uint>(",", (System.Collections.Generic.IEnumerable<uint>) blockParameterInfo.IdPath));
      // TD is written last because XmlWriter cannot add attributes to BPI once a child element has
      // started.
      this.WriteTypeData(writer, blockParameterInfo.ImType, serializer);
      writer.WriteEndElement();
    }

    private void WriteTypeData(System.Xml.XmlWriter writer, IImType imType, IImTypeStringSerializer serializer)
    {
      // TD holds only attributes, so it is written as an empty element, and the reader steps onto
      // it and past it with two Read calls.
      writer.WriteStartElement("TD");
      ImTypeSerializerData imTypeSerializerData = serializer.Serialize(imType);
      writer.WriteAttributeString("TDF", imTypeSerializerData.DataTypeFormat);
      writer.WriteAttributeString("T", imTypeSerializerData.DataTypeValue);
      writer.WriteEndElement();
    }
  }
}
