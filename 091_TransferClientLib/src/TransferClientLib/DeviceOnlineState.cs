namespace TransferClientLib
{
    /// <summary>
    /// The online state of the device
    /// </summary>
    public enum DeviceOnlineState
    {
        /// <summary>
        /// unable to open communication port
        /// </summary>
        PortNotOpen = -2,
        /// <summary>
        /// no device active on the bus /interface
        /// </summary>
        Offline = -1,
        /// <summary>
        /// device status not determined
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// device active on the bus/interface
        /// </summary>
        Online = 1
    }
}
