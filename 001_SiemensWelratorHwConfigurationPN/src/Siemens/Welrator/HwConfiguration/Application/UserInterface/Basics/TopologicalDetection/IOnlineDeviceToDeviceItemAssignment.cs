namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection
{
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>An online device assigned to a configured device item, with the online connections to take over.</summary>
    public interface IOnlineDeviceToDeviceItemAssignment
    {
        ILeanConfigObject OfflineDeviceItem { get; }

        IOnlineDeviceData OnlineDeviceData { get; }

        IEnumerable<IOnlineRemotePartnerData> TakeOverConnections { get; }
    }
}
