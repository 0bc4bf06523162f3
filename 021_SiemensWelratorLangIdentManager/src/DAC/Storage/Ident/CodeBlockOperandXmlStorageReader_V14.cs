/*
 * Reads a CBOD element into TempCodeBlockOperandData that wraps the type-operand data, as a step
 * for subclasses to call in their load chain.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class CodeBlockOperandXmlStorageReader_V14 : TypeOperandXmlStorageReader_V14
  {
    /// <summary>
    /// No Instance field is declared, so objects exist only through subclasses.
    /// </summary>
    protected CodeBlockOperandXmlStorageReader_V14()
    {
    }

    protected TempCodeBlockOperandData LoadCodeBlockOperandData(
      XmlReader reader,
      TempTypeOperandData tod)
    {
      if (reader.Name != "CBOD")
        throw new IdentStorageManagerException("reader not on CBOD element");
      DateTime parameterModified = this.ParseAttribute_DateTime(reader, "PM");
      bool implicitRegisterPassing = reader.ParseBoolAttribute("IRP", false, false);
      // The uint is cut to 16 bits, which in an unchecked context turns 70000 into 4464.
      ushort symbolInformationRequested = (ushort) (int) reader.ParseUIntAttribute("SIR", 0U);
      uint symbolInformationPathRequested = reader.ParseUIntAttribute("SIPR", 0U);
      TempCodeBlockOperandData blockOperandData = new TempCodeBlockOperandData(parameterModified, implicitRegisterPassing, symbolInformationRequested, symbolInformationPathRequested, tod);
      // Called only after every attribute value has been taken, so moving the reader on does not
      // lose any of them.
      this.ReadToNextElement(reader);
      return blockOperandData;
    }
  }
}
