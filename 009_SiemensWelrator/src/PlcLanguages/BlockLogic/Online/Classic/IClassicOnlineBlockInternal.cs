namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic
{
    /// <summary>
    /// The classic online block internal of the PLC languages (named by OnlineClassicCodeBlock, OnlineClassicDataBlock).
    /// </summary>
    public interface IClassicOnlineBlockInternal
    {
    }
}
