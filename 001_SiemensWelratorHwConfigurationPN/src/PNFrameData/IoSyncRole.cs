namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The sync role a frame's IO controller has (the frame's IoSyncRole byte): none, or the sync master.</summary>
    internal enum IoSyncRole : byte
    {
        None = (byte)BusinessLogic.Constants.AttributeValues.PnIrtSyncRole.NotSynchronized,
        Controller = (byte)BusinessLogic.Constants.AttributeValues.PnIrtSyncRole.SyncMaster
    }
}
