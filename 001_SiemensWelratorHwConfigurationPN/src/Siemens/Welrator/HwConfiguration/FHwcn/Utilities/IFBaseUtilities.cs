using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities
{
    /// <summary>What a device item is (CPU, module, head module ...) and what it can, for the failsafe parts.</summary>
    public interface IFBaseUtilities
    {
        /// <summary>Whether the property (e.g. DeviceItemType.IsCpu) holds for the device item.</summary>
        bool VerifyProperty<T>(Func<T, bool> property, T deviceItem);

        bool IsCpu(IConfigBase deviceItem);

        bool IsModule(ICoreObject deviceItem);

        /// <summary>Whether the module stands at the parking place (is plugged nowhere).</summary>
        bool IsAtParkingPlace(ICoreObject deviceItem);

        /// <summary>Whether the CPU is one of the plus (OMS) devices.</summary>
        bool IsPlusDevice(IConfigBase cpu);

        bool IsIdbCapable(IConfigBase deviceItem);

        bool IsFailsafeCapable(IConfigBase deviceItem, bool checkSubModules);

        bool ModuleCanBeUsedViaProfibus(IConfigBase module);

        IConfigObject ToConfigBase(ICoreObject coreObject);

        bool IsRedundandHeadmodule(ICoreObject headModule);

        bool IsConntectedToNetworkEnvironmentType(IConfigBase deviceItem, NetworkEnvironment networkEnvironment);

        /// <summary>The module's innermost (leaf) module, the one that holds the failsafe attributes.</summary>
        IConfigObject GetLeafModule(IConfigBase module);

        /// <summary>Whether the module is a shared device not assigned to a controller.</summary>
        bool IsNotAssignedSharedDevice(IConfigBase module);

        bool IsCpuInSafetyMode(IConfigObject cpu);

        /// <summary>Whether the head module is part of a project-integrated shared device configuration.</summary>
        bool IsPisdConfiguration(ICoreObject headModule);

        /// <summary>Whether the module is plugged centrally (beside the CPU).</summary>
        bool IsCentral(IConfigObject module);
    }
}
