/*
 * Pairs a configured partner port with the partner seen online and carries the result of comparing
 * them: overall device and port matches, a per-property breakdown, and whether the pairing was
 * made automatically.
 */
namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection
{
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>How a configured partner port compares with the partner found online.</summary>
    public interface IRemotePartnerMatchInfo
    {
        ILeanConfigObject OfflinePartnerPort { get; }

        IOnlineRemotePartnerData OnlineRemotePartnerData { get; }

        bool IsAutoAssigned { get; }

        bool AreDevicesMatching { get; }

        bool ArePortsMatching { get; }

        IEnumerable<IPropertyMatchInfo> PropertyMatchInfo { get; }
    }
}
