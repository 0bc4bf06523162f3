namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.ConsistencyCheck
{
    /// <summary>
    /// The IoType of a transfer area as the process image check reads it: inputs and outputs as in
    /// TransferAreaIoType, and the areas of a balance group or of isochronous mode, which belong to no regular
    /// process image partition.
    /// </summary>
    internal enum AreaOriginType
    {
        Input = 1,
        Output = 2,
        BalanceGroupOrIsochrone = 3
    }
}
