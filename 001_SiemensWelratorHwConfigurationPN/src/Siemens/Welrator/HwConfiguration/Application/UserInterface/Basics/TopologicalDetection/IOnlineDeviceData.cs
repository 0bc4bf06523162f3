namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection
{
    using System.Collections.Generic;

    /// <summary>A device found online by the topology detection: its identity, addresses and modules.</summary>
    public interface IOnlineDeviceData
    {
        string Name { get; }

        string TypeName { get; }

        /// <summary>The device type id as text.</summary>
        string Type { get; }

        /// <summary>The order number.</summary>
        string Mlfb { get; }

        string IPAddress { get; }

        string MacAddress { get; }

        IEnumerable<IOnlineModuleData> Modules { get; }
    }
}
