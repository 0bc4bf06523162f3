/*
 * Rebuilds a data type access ident by chaining the inherited loaders for ident, operand, storage,
 * LoadTempWelratorStorageData and block access data. Each loader takes the previous result and
 * reads on from the shared XmlReader, so the order must not change. The result is wrapped in a
 * DataTypeAccess.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class DataTypeAccessXmlStorageReader_V15 : BlockAccessXmlStorageReader_V15
  {
    public static readonly DataTypeAccessXmlStorageReader_V15 Instance = new DataTypeAccessXmlStorageReader_V15();

    private DataTypeAccessXmlStorageReader_V15()
    {
    }

    public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
    {
      TempIdentData identData = LoadTempIdentData(requirements.XmlReader);
      // The operand loader and the LoadTempWelratorStorageData loader also receive
      // requirements.ImTypeStringSerializer.
      TempOperandData operandData = LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
      TempStorageData storageData = LoadTempStorageData(requirements.XmlReader, operandData);
      TempSimaticStorageData welratorStorageData = LoadTempWelratorStorageData(requirements.XmlReader, storageData, requirements.ImTypeStringSerializer);

      TempBlockAccessData blockAccessData = LoadBlockAccessData(requirements.XmlReader, welratorStorageData);

      DataTypeAccess dtAccess = new DataTypeAccess(blockAccessData);

      return dtAccess;
    }
  }
}
