namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Shared device virtual slave that also reports its direct data exchange role.
    /// </summary>
    internal interface ICCDXVirtualSlaveSID : IVirtualSlaveSID
    {
        /// <summary>
        /// Gets a value indicating whether at least one subordinated transferarea is a sender.
        /// </summary>
        bool IsSender { get; }

        /// <summary>
        /// Gets a value indicating whether at least one subordinated transferarea is a receiver.
        /// </summary>
        bool IsReceiver { get; }
    }
}
