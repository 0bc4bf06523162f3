/*
 * Reads the CBOD element that follows the already loaded type operand data and packs its four
 * attributes, together with that data, into a TempCodeBlockOperandData.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class CodeBlockOperandXmlStorageReader_V15 : TypeOperandXmlStorageReader_V15
  {
    protected CodeBlockOperandXmlStorageReader_V15()
    {
    }

    protected TempCodeBlockOperandData LoadCodeBlockOperandData(XmlReader reader, TempTypeOperandData tod)
    {
      // The caller must leave the reader on CBOD; any other element raises
      // IdentStorageManagerException before an attribute is read.
      if (reader.Name != "CBOD")
        throw new IdentStorageManagerException("reader not on CBOD element");

      DateTime pm = ParseAttribute_DateTime(reader, "PM");
      bool implicitRP = reader.ParseBoolAttribute("IRP", false, false);
      // The writer leaves SIR and SIPR out when they are 0, so 0 is passed here. The ushort cast
      // keeps only the low 16 bits, so a stored 70000 becomes 4464.
      ushort symbolInformationRequested = (ushort)reader.ParseUIntAttribute("SIR", 0);
      uint symbolInformationPathRequested = (uint)reader.ParseUIntAttribute("SIPR", 0);

      var cod = new TempCodeBlockOperandData(pm, implicitRP, symbolInformationRequested, symbolInformationPathRequested, tod);

      // Steps past CBOD so that the next loader starts on the following element.
      ReadToNextElement(reader);

      return cod;
    }
  }
}
