namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform
{
    /// <summary>
    /// Attribute ids of a block's AS object the upload reads: its load memory size (2454, as the stop download reads a
    /// data block's), its block number (2521, as the download's number check reads it) and its last modified time stamp
    /// (2453, the load-relevant time stamp the download writes and its diff rule reads), and its compressed identity
    /// bytes (2449, the attribute the upload's OMS facade reads a block's identity from; the download compresses them).
    /// An event's task group and an IPO event's number of executions are the stand-in controller's values (no file gives
    /// the device's): ids no other attribute or object of the stand-in and the loader holds.
    /// </summary>
    public enum SPLAttributes : uint
    {
        A_IdentESCompressed = 2449u,
        A_Modified = 2453u,
        A_LoadMemorySize = 2454u,
        A_LogBlockNumber = 2521u,
        A_TaskGroup = 9115u,
        A_NExecutions = 9116u,
    }
}
