namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection
{
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>How a configured port compares with the port found online, and its partners.</summary>
    public interface IPortMatchInfo
    {
        ILeanConfigObject OfflinePort { get; }

        IOnlinePortData OnlinePortData { get; }

        bool IsAutoAssigned { get; }

        IEnumerable<IPropertyMatchInfo> PropertyMatchInfo { get; }

        IEnumerable<IRemotePartnerMatchInfo> RemotePartnerMatchInfo { get; }
    }
}
