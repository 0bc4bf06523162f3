namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform
{
    /// <summary>
    /// Attribute ids of a block's AS object the upload reads: its load memory size (2454, as the stop download reads a
    /// data block's) and its block number (2521, as the download's number check reads it).
    /// </summary>
    public enum SPLAttributes : uint
    {
        A_LoadMemorySize = 2454u,
        A_LogBlockNumber = 2521u,
    }
}
