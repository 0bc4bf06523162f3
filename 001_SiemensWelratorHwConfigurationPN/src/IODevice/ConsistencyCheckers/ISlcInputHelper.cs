/*
 * Supplies the pieces for a ParamObjectRefreshSlcInput: IOCS and IOPS lengths per module, the IOxS
 * and netto-length flags, shared-device support, the local and remote virtual devices, and the
 * modules of the interface submodule. It also offers a mapping from a device item to an AR object
 * and an iDevice flag.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.ConsistencyCheckers
{
    internal interface ISlcInputHelper
    {
        bool IsIdevice { get; }
        int GetIocsLengthOfModule(ICoreObject module);
        int GetIopsLengthOfModule(ICoreObject module);
        bool GetIOXSRequired();
        bool GetPnIoNettoDataLengthIncludesIOxS();

        bool SharedDeviceSupported();
        ParamObjectRefreshSlcInput CreateParamObjectRefreshSlcInput();
        IConfigBase GetRemotevirtualPnDevice();
        IConfigBase GetLocalVirtualPnDevice();
        IList<ICoreObject> GetModulesOfInterfaceSubmodule();

        ICoreObject DeviceItemToAssignedAr(ICoreObject coreObject);
    }
}
