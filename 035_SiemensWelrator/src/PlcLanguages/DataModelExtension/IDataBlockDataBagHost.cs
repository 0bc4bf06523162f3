namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// The data block data bag host of the PLC languages (implemented or extended by DataBlockDataBagHost, IECPLDataBlockDataBagManager).
    /// </summary>
    public interface IDataBlockDataBagHost : IDataBags<Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlockDataBag>
    {
    }
}
