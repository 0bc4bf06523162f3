namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The code block data bag of the PLC languages (implemented or extended by CodeBlockDataBagBusinessLogic, CodeBlockDataBagContainer, IECPLCodeBlockDataBagManager).
    /// </summary>
    public interface ICodeBlockDataBag : Siemens.Welrator.PlcLanguages.DataModelExtension.IExtensionDataBag
    {
    }
}
