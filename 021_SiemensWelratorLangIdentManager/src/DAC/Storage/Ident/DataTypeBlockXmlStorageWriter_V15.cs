/*
 * Writes a data type block in two parts. The base writer first writes the type operand XML, and an
 * empty DTB element follows. Its IFM attribute holds InterfaceModified as UTC text, which is the
 * element and attribute the DTB reader expects.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using System.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class DataTypeBlockXmlStorageWriter_V15 : TypeOperandXmlStorageWriter_V15
  {
    public static readonly DataTypeBlockXmlStorageWriter_V15 Instance = new DataTypeBlockXmlStorageWriter_V15();

    private DataTypeBlockXmlStorageWriter_V15()
    {
    }

    public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
    {
      // store the base class first
      base.StoreIdentData(requirements);
      // Throws InvalidCastException unless IdentData is a TempDataTypeBlockData.
      TempDataTypeBlockData dtData = (TempDataTypeBlockData)requirements.IdentData;

      requirements.XmlWriter.WriteStartElement("DTB");
      requirements.XmlWriter.WriteAttributeString("IFM", XmlConvert.ToString(dtData.InterfaceModified, XmlDateTimeSerializationMode.Utc));
      requirements.XmlWriter.WriteEndElement();
    }
  }
}
