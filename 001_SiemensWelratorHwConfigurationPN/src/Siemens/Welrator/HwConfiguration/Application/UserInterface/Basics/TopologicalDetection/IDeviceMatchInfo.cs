namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection
{
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>How a configured device compares with a device found online: the device, its properties and its ports.</summary>
    public interface IDeviceMatchInfo
    {
        ILeanConfigObject OfflineDeviceItem { get; }

        IOnlineDeviceData OnlineDeviceData { get; }

        bool IsAutoAssigned { get; }

        bool AreDevicesMatching { get; }

        bool AreDevicePropertiesMatching { get; }

        bool ArePortsMatching { get; }

        IEnumerable<IPropertyMatchInfo> PropertyMatchInfo { get; }

        IEnumerable<IPortMatchInfo> PortMatchInfo { get; }
    }
}
