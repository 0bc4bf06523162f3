namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform
{
    /// <summary>
    /// Attribute ids of a block's AS object the upload reads: its load memory size (2454, as the stop download reads a
    /// data block's).
    /// </summary>
    public enum SPLAttributes : uint
    {
        A_LoadMemorySize = 2454u,
    }
}
