/*
 * Contracts for SwitchedS1 redundancy. The consistency role gives the supported configurations and
 * a redundancy level. The extended role adds the consistency-check method data and the decentral
 * and central interface submodules. The CPU exchange service uses a role's before and after
 * support flags to decide whether the SwitchedS1 feature is lost.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SwitchedS1
{
    internal interface ISwitchedS1ConsistencyRole
    {
        int SupportedConfigs { get; }

        RedundancyLevel RedundancyLevel { get; }
    }

    internal interface ISwitchedS1ConsistencyRoleExtended : ISwitchedS1ConsistencyRole
    {
        ICheckConsistencyMethodData MethodData { get;}

        IConfigBase DecentralInterfaceSubmodule { get; }

        IConfigObject CentralInterfaceSubmodule { get; }
    }

    internal interface ISwitchedS1CpuExchangeRole
    {
        bool WasSwitchedS1Supported { get; }

        bool WillSwitchedS1BeSupported { get; }
    }

    internal interface ISwitchedS1CpuExchangeService
    {
        bool SwitchedS1FeatureLost(ISwitchedS1CpuExchangeRole role);
    }
}
