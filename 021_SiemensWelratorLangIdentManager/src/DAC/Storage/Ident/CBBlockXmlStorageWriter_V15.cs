/*
 * Stores a CBBlock ident: the base writer chain writes the inherited data first, then an empty
 * CBBD element carries only the IM timestamp in UTC form.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class CBBlockXmlStorageWriter_V15 : CodeBlockOperandXmlStorageWriter_V15
  {
    public static readonly CBBlockXmlStorageWriter_V15 Instance = new CBBlockXmlStorageWriter_V15();

    private CBBlockXmlStorageWriter_V15()
    {
    }

    public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
    {
      // Must run first so that CBBD follows the inherited elements, which is the order
      // CBBlockXmlStorageReader_V15 reads them in.
      base.StoreIdentData(requirements);
      // Throws InvalidCastException unless the ident data is a TempCBBlockData.
      TempCBBlockData identData = (TempCBBlockData) requirements.IdentData;
      requirements.XmlWriter.WriteStartElement("CBBD");
      requirements.XmlWriter.WriteAttributeString("IM", System.Xml.XmlConvert.ToString(identData.InterfaceModified, System.Xml.XmlDateTimeSerializationMode.Utc));
      requirements.XmlWriter.WriteEndElement();
    }
  }
}
