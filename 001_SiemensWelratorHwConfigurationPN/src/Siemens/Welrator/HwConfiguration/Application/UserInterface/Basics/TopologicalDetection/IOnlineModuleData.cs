namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection
{
    using System.Collections.Generic;

    /// <summary>A module of an online device and its ports.</summary>
    public interface IOnlineModuleData
    {
        IOnlineDeviceData Parent { get; }

        int ModuleNumber { get; }

        IEnumerable<IOnlinePortData> Ports { get; }
    }
}
