namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The code block data bag of the PLC languages (implemented by CodeBlockDataBagBusinessLogic, CodeBlockDataBagContainer, IECPLCodeBlockDataBagManager).
    /// </summary>
    public interface ICodeBlockDataBag
    {

    }
}
