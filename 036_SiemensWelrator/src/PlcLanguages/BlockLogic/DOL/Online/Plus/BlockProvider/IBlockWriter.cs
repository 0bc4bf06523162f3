namespace Siemens.Welrator.PlcLanguages.BlockLogic.DOL.Online.Plus.BlockProvider
{
    /// <summary>
    /// The block writer of the PLC languages (named by Block).
    /// </summary>
    public interface IBlockWriter
    {
    }
}
