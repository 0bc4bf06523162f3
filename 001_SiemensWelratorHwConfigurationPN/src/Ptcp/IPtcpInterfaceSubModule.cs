namespace Siemens.Welrator.HwConfiguration.PNFunctions.Ptcp
{
    /// <summary>An interface in PTCP time synchronization: its role, whether it is controller or device, and its controller.</summary>
    public interface IPtcpInterfaceSubModule
    {
        PtcpRole Role { get; }

        /// <summary>The controller interface; a controller interface is its own controller.</summary>
        IPtcpInterfaceSubModule Controller { get; }

        IoRole IoRole { get; }
    }
}
