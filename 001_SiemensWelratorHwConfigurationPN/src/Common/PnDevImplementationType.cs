namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// Values of an interface's "PnImplementationType" attribute: the kind of PROFINET implementation of the device (a
    /// standard PROFINET IO implementation unless the device names another).
    /// </summary>
    internal enum PnDevImplementationType : uint
    {
        PnIOImplType = 0,
        ERTEC400_PNIO = 1,
        IRTFragmentation = 2
    }
}
