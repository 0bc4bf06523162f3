/*
 * Rebuilds a data type block ident by loading ident, operand and type operand data in turn, each
 * loader taking the previous result and the shared XmlReader. It then reads the DTB element, whose
 * IFM attribute holds the interface-modified time, and wraps the result in a DataTypeBlock. The
 * operand loader gets the ImTypeStringSerializer and the type operand loader gets the
 * FixedIndexLinkCollectionService from requirements.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class DataTypeBlockXmlStorageReader_V15 : TypeOperandXmlStorageReader_V15
  {
    public static readonly DataTypeBlockXmlStorageReader_V15 Instance = new DataTypeBlockXmlStorageReader_V15();

    private DataTypeBlockXmlStorageReader_V15()
    {
    }

    public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
    {
      TempIdentData identData = LoadTempIdentData(requirements.XmlReader);
      TempOperandData operandData = LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
      TempTypeOperandData typeOperandData = LoadTypeOperandData(requirements.XmlReader, operandData, requirements.FixedIndexLinkCollectionService);
      TempDataTypeBlockData dataTypeOperandData = LoadTempDataTypeOperantData(requirements.XmlReader, typeOperandData);

      return new DataTypeBlock(dataTypeOperandData);
    }

    private TempDataTypeBlockData LoadTempDataTypeOperantData(XmlReader reader, TempTypeOperandData tempTypeOperandData)
    {
      // Throws IdentStorageManagerException when the reader is not on DTB, before IFM is read.
      if (reader.Name != "DTB")
        throw new IdentStorageManagerException("DataTypeBlock: reader not on DataTypeBlock element");

      var deData = new TempDataTypeBlockData(ParseAttribute_DateTime(reader, "IFM"), tempTypeOperandData);

      // Advances past DTB so the reader is left after the data type block's data.
      this.ReadToNextElement(reader);

      return deData;
    }
  }
}
