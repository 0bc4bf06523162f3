/*
 * Writes a data block in two parts. The base writer first writes the type operand XML, and a DBBD
 * element follows. DBBD holds InterfaceModified as UTC text and the ReadOnly, Unlinked and
 * NonRetain flags, under the attribute names the DBBD reader parses.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class DBBlockXmlStorageWriter_V15 : TypeOperandXmlStorageWriter_V15
  {
    public static readonly DBBlockXmlStorageWriter_V15 Instance = new DBBlockXmlStorageWriter_V15();

    protected DBBlockXmlStorageWriter_V15()
    {
    }

    public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
    {
      // store the base class first
      base.StoreIdentData(requirements);
      // Throws InvalidCastException unless IdentData is a TempDBBlockData.
      TempDBBlockData dbData = (TempDBBlockData)requirements.IdentData;

      requirements.XmlWriter.WriteStartElement("DBBD");
      // Utc mode converts the time to UTC before writing, so the text does not depend on the local
      // zone.
      requirements.XmlWriter.WriteAttributeString("IM", XmlConvert.ToString(dbData.InterfaceModified, XmlDateTimeSerializationMode.Utc));
      requirements.XmlWriter.WriteAttribute("RO", dbData.ReadOnly, false);
      requirements.XmlWriter.WriteAttribute("UL", dbData.Unlinked, false);
      requirements.XmlWriter.WriteAttribute("NR", dbData.NonRetain, false);
      requirements.XmlWriter.WriteEndElement();
    }
  }
}
