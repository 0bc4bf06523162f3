/*
 * Loads a CBBlock ident by running the inherited loaders in a fixed order: ident, operand, type
 * operand, code block operand, and finally this class's CBBD element. Each loader reads its own
 * part of the XML and wraps the temporary data returned by the step before it. The CBBD step
 * checks the current element name, so the earlier loaders must have consumed exactly their own
 * parts.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class CBBlockXmlStorageReader_V15 : CodeBlockOperandXmlStorageReader_V15
  {
    public static readonly CBBlockXmlStorageReader_V15 Instance = new CBBlockXmlStorageReader_V15();

    /// <summary>
    /// Private constructor, so Instance is the only way for outside code to get a reader.
    /// </summary>
    private CBBlockXmlStorageReader_V15()
    {
    }

    public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
    {
      TempIdentData tempIdentData = this.LoadTempIdentData(requirements.XmlReader);
      TempOperandData tempOperandData = this.LoadTempOperandData(requirements.XmlReader, tempIdentData, requirements.ImTypeStringSerializer);
      TempTypeOperandData tempTypeOperandData = this.LoadTypeOperandData(requirements.XmlReader, tempOperandData, requirements.FixedIndexLinkCollectionService);
      TempCodeBlockOperandData tempCodeBlockOperandData = this.LoadCodeBlockOperandData(requirements.XmlReader, tempTypeOperandData);
      TempCBBlockData cbBlockData = this.LoadCbBlockData(requirements.XmlReader, tempCodeBlockOperandData);
      return (IIdent) new CBBlock(cbBlockData);
    }

    private TempCBBlockData LoadCbBlockData(XmlReader reader, TempCodeBlockOperandData tod)
    {
      // Throws if the preceding loaders did not leave the reader on CBBD.
      if (reader.Name != "CBBD")
        throw new IdentStorageManagerException("reader not on CBBD element");
      return new TempCBBlockData(this.ParseAttribute_DateTime(reader, "IM"), tod);
    }
  }
}
