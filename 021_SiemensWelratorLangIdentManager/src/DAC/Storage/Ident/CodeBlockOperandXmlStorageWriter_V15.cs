/*
 * Writes a code block operand in two parts. The base writer first writes the type operand XML, and
 * a CBOD element follows. CBOD carries PM as UTC text, the IRP flag, and the SIR and SIPR
 * counters. These are the attributes that LoadCodeBlockOperandData reads back. The shared Instance
 * is the only way in, since the constructor is protected.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class CodeBlockOperandXmlStorageWriter_V15 : TypeOperandXmlStorageWriter_V15
  {
    public static readonly CodeBlockOperandXmlStorageWriter_V15 Instance = new CodeBlockOperandXmlStorageWriter_V15();

    protected CodeBlockOperandXmlStorageWriter_V15()
    {
    }

    public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
    {
      // store the base class first
      base.StoreIdentData(requirements);
      // Throws InvalidCastException when IdentData is not a TempCodeBlockOperandData.
      TempCodeBlockOperandData codData = (TempCodeBlockOperandData) requirements.IdentData;

      requirements.XmlWriter.WriteStartElement("CBOD");
      // Utc mode converts ParameterModified to UTC before it becomes text, so loading on a machine
      // in another zone gives the same instant.
      requirements.XmlWriter.WriteAttributeString("PM", XmlConvert.ToString(codData.ParameterModified, XmlDateTimeSerializationMode.Utc));
      requirements.XmlWriter.WriteAttribute("IRP", codData.ImplicitRegisterPassing, false);
      // Zero values are not written at all; the reader passes 0 for a missing SIR or SIPR, so the
      // round trip keeps them.
      if (codData.SymbolInformationRequested > 0)
        requirements.XmlWriter.WriteAttributeString("SIR", codData.SymbolInformationRequested.ToString());
      if (codData.SymbolInformationPathRequested > 0)
        requirements.XmlWriter.WriteAttributeString("SIPR", codData.SymbolInformationPathRequested.ToString());

      // end of element
      requirements.XmlWriter.WriteEndElement();
    }
  }
}
