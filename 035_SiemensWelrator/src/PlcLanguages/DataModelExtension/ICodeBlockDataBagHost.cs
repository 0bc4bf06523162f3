namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// The code block data bag host of the PLC languages (implemented or extended by CodeBlockDataBagContainer, IECPLCodeBlockDataBagManager, IECPLCodeBlockFingerPrintNonRelevantDataManager).
    /// </summary>
    public interface ICodeBlockDataBagHost : IDataBags<Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlockDataBag>
    {
    }
}
