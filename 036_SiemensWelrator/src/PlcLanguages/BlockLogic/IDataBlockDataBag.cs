namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The data block data bag of the PLC languages (implemented or extended by DataBlockDataBagBusinessLogic, DataBlockDataBagHost, IECPLDataBlockDataBagManager).
    /// </summary>
    public interface IDataBlockDataBag : Siemens.Welrator.PlcLanguages.DataModelExtension.IExtensionDataBag
    {
    }
}
