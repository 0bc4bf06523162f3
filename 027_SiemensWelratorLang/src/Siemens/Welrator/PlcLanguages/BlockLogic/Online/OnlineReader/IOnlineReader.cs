namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader
{
    /// <summary>
    /// A reader of the blocks of an online target or memory card, as OnlineReaderFactory hands it out: the classic and the plus readers extend it with their own reads.
    /// </summary>
    internal interface IOnlineReader
    {
    }
}
