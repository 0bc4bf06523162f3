namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection
{
    /// <summary>
    /// The partner seen at an online port: its port, and its device when that was found online
    /// too (else only the device's name and addresses).
    /// </summary>
    public interface IOnlineRemotePartnerData
    {
        IOnlinePortData Parent { get; }

        IOnlineDeviceData Device { get; }

        string DeviceName { get; }

        string DeviceIPAddress { get; }

        string MacAddress { get; }

        string PortName { get; }

        int ModuleNumber { get; }

        int PortNumberInModule { get; }

        /// <summary>Signal delay time measured on the cable to the partner.</summary>
        int CableLength { get; }
    }
}
