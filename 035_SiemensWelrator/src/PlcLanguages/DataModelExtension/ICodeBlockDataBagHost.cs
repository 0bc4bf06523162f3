namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// The code block data bag host of the PLC languages (implemented by CodeBlockDataBagContainer, IECPLCodeBlockDataBagManager, IECPLCodeBlockFingerPrintNonRelevantDataManager).
    /// </summary>
    public interface ICodeBlockDataBagHost
    {

    }
}
