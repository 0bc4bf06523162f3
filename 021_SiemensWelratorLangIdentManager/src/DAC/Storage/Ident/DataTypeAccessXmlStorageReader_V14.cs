/*
 * Rebuilds a data type access ident from storage by running the inherited loaders for ident,
 * operand, storage, LoadTempWelratorStorageData and block access data in turn. Each loader gets
 * the previous result and the same XmlReader, so the calls must keep this order. The final block
 * access data is wrapped in a DataTypeAccess.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class DataTypeAccessXmlStorageReader_V14 : BlockAccessXmlStorageReader_V14
  {
    public static readonly DataTypeAccessXmlStorageReader_V14 Instance = new DataTypeAccessXmlStorageReader_V14();

    private DataTypeAccessXmlStorageReader_V14()
    {
    }

    public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
    {
      // Every loader reads from the shared requirements.XmlReader and continues where the previous
      // one stopped.
      TempIdentData identData = LoadTempIdentData(requirements.XmlReader);
      TempOperandData operandData = LoadTempOperandData(requirements.XmlReader, identData);
      TempStorageData storageData = LoadTempStorageData(requirements.XmlReader, operandData);
      TempSimaticStorageData welratorStorageData = LoadTempWelratorStorageData(requirements.XmlReader, storageData);

      TempBlockAccessData blockAccessData = LoadBlockAccessData(requirements.XmlReader, welratorStorageData);

      DataTypeAccess dtAccess = new DataTypeAccess(blockAccessData);

      return dtAccess;
    }
  }
}
