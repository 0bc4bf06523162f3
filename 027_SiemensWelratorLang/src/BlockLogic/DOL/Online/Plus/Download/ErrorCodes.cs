namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Complete codes of the download's own requests that the strategies tell apart: a commit whose requests were
    /// cut off gives -114 (the code the pending request sequence and transaction give, and the other strategies'
    /// commits leave unshown).
    /// </summary>
    internal enum ErrorCodes : long
    {
        AbortedByUser = -114L,
    }
}
