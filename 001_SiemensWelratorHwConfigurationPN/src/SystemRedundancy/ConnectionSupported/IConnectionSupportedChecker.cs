namespace Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy.ConnectionSupported
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Tells whether an IO device interface may be connected to a controller interface as far as system redundancy goes.</summary>
    public interface IConnectionSupportedChecker
    {
        bool IsConnectionSupported(ICoreObject controllerInterface, ICoreObject ioDeviceInterface);
    }
}
