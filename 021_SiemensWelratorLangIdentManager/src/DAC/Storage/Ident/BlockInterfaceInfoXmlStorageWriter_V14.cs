/*
 * Writes a BlockInterfaceInfo ident to XML after the base class has written the common ident data.
 * A BIID element carries the timestamps, type reference id, block class and creation id, and a
 * BPIL element inside it holds one BPI element per block parameter. Each parameter type is stored
 * as text in an OST attribute. The element and attribute names match what
 * BlockInterfaceInfoXmlStorageReader_V14 reads back.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class BlockInterfaceInfoXmlStorageWriter_V14 : IdentXmlStorageWriter_V14
  {
    public static readonly BlockInterfaceInfoXmlStorageWriter_V14 Instance = new BlockInterfaceInfoXmlStorageWriter_V14();

    protected BlockInterfaceInfoXmlStorageWriter_V14()
    {
    }

    public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
    {
      base.StoreIdentData(requirements);
      // The cast throws InvalidCastException unless the ident data is a
      // TempBlockInterfaceInfoData.
      TempBlockInterfaceInfoData identData = (TempBlockInterfaceInfoData) requirements.IdentData;
      System.Xml.XmlWriter xmlWriter = requirements.XmlWriter;
      xmlWriter.WriteStartElement("BIID");
      // Utc mode converts local DateTime values to UTC before formatting, so the stored text does
      // not depend on the machine's time zone.
      xmlWriter.WriteAttributeString("PM", System.Xml.XmlConvert.ToString(identData.ParameterModified, System.Xml.XmlDateTimeSerializationMode.Utc));
      xmlWriter.WriteAttributeString("SM", System.Xml.XmlConvert.ToString(identData.StructureModified, System.Xml.XmlDateTimeSerializationMode.Utc));
      xmlWriter.WriteAttributeString("IM", System.Xml.XmlConvert.ToString(identData.InterfaceModified, System.Xml.XmlDateTimeSerializationMode.Utc));
      xmlWriter.WriteAttributeString("TORID", identData.TypeOperandRefId.ToString());
      xmlWriter.WriteAttributeString("BT", EnumConverter.ToString<BlockClass>(identData.BlockType));
      xmlWriter.WriteAttributeString("CID", identData.CreationId.ToString());
      // BPIL is written even when the list is null, leaving an empty element.
      xmlWriter.WriteStartElement("BPIL");
      if (identData.BlockParameterInfoList != null)
      {
        foreach (IBlockParameterInfo blockParameterInfo in identData.BlockParameterInfoList)
        {
          xmlWriter.WriteStartElement("BPI");
          xmlWriter.WriteAttributeString("N", blockParameterInfo.Name);
          xmlWriter.WriteAttributeString("GN", blockParameterInfo.GenericName);
          xmlWriter.WriteAttributeString("S", blockParameterInfo.Section.ToString());
          xmlWriter.WriteAttributeString("A", blockParameterInfo.Area.ToString());
          // bool.ToString gives True or False, which bool.TryParse accepts on the reading side.
          xmlWriter.WriteAttributeString("R", blockParameterInfo.IsRequired.ToString());
          xmlWriter.WriteAttributeString("F", blockParameterInfo.InterfaceFlags.ToString());
          // MID is left out when IdPath is null. An IdPath of {3, 1, 4} is written as 3,1,4.
          if (blockParameterInfo.IdPath != null)
            xmlWriter.WriteAttributeString("MID", string.Join<uint>(",", (System.Collections.Generic.IEnumerable<uint>) blockParameterInfo.IdPath));
          xmlWriter.WriteAttributeString("OST", OperandSoftwareTypeUtilities.Serialize(blockParameterInfo.Type));
          xmlWriter.WriteEndElement();
        }
      }
      // Closes BPIL, and the next call closes BIID, pairing each WriteStartElement above with one
      // end.
      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndElement();
    }
  }
}
