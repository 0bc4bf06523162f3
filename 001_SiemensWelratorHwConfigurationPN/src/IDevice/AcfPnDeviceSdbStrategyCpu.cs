/*
 * Supplies the CPU-side answers an SDB generation strategy needs when the I-device interface
 * submodule sits on a CPU: the device instance, the ident number, the module list, the submodule
 * list, the PD sync parameter record and the device address mode. Every override starts from the
 * inherited interfaceSubmodule. The single module is that submodule's container. The submodules
 * come from the virtual I-device and from the interface's PDEV submodules. Both submodule sources
 * are filtered against the inherited CompileTarget, so a shared I-device only yields what belongs
 * to the PLC being compiled.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy;

using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice{
/// <summary>
/// Strategy implementation class for Ident0 which is a CPU
/// </summary>
[Acf(TypeRequired = "AcfPnDeviceSdbStrategyCpu", Version = 0x0A05, CompatibilityVersion = 0)]
internal class AcfPnDeviceSdbStrategyCpu : AcfPnDeviceSdbStrategy
{
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="acfInfo"></param>
    public AcfPnDeviceSdbStrategyCpu(IAcfInfo acfInfo)
        :
        base(acfInfo)
    {

    }

    #region Overrides

    public override UInt16 GetDeviceInstance()
    {
        // The instance is derived from the interface submodule by the integrated-I-device rule,
        // not read from an attribute here.
        return PnInstanceIdUtilities.GetInstanceIdForIntegratedIDevice(interfaceSubmodule);
    }

    /// <summary>
    /// Ident0 is CPU. Return Module Ident number
    /// </summary>
    /// <returns></returns>
    public override UInt32 GetIdentNumber(object module)
    {
        AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
        int m_IdentNumber = 0;

        // The cast throws InvalidCastException for any argument that is not an IConfigBase.
        IConfigBase cfgBase = (IConfigBase)module;
        // Anything that is not a module returns 0.
        if (DeviceItemType.IsModule(cfgBase))
        {
            attributeAccessCode.Reset();
            m_IdentNumber = cfgBase.AttributeAccess.GetAnyAttribute<int>("PnModuleIdentNumber", attributeAccessCode, 0);

            // A failed read and an explicit 0 both fall back; e.g. a module without
            // PnModuleIdentNumber returns the interface submodule's S7TypeCode instead.
            if (!attributeAccessCode.IsOkay || m_IdentNumber == 0)
            {
                attributeAccessCode.Reset();
                m_IdentNumber = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("S7TypeCode", attributeAccessCode, 0);
            }
        }

        // The int is reinterpreted as unsigned without a range check.
        return (UInt32)m_IdentNumber;
    }

    /// <summary>
    /// Ident0 is a CIM Module
    /// </summary>
    /// <returns></returns>
    protected override IList<IConfigBase> GetModulesInternal()
    {
        IList<IConfigBase> modules = new List<IConfigBase>();

        // The list holds zero or one entry: the container of the interface submodule, or nothing
        // when it has none.
        IConfigBase parent = NavigationUtilities.GetContainer(interfaceSubmodule);
        if (parent != null)
        {
            modules.Add(parent);
        }

        return modules;
    }

    protected override IList<ICoreObject> GetModulesInternalCore()
    {
        IList<ICoreObject> modules = new List<ICoreObject>();

        // Mirrors GetModulesInternal but returns the underlying core object of the same container.
        IConfigBase parent = NavigationUtilities.GetContainer(interfaceSubmodule);
        if (parent != null)
        {
            modules.Add(parent.CoreObject);
        }

        return modules;
    }

    /// <summary>
    /// CPU has the virtual I device as submodule
    /// </summary>
    /// <param name="module"></param>
    /// <returns></returns>
    protected override IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
    {
        List<IConfigBase> submodules = new List<IConfigBase>();

        // The virtual submodules come first, ordered by PositionNumber.
        IConfigBase virtualIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, false);
        if (virtualIDevice != null)
        {
            IList<IConfigBase> virtualChildren = VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualIDevice, "PositionNumber");
            foreach (IConfigBase virtualChild in virtualChildren)
            {
                // Only submodules of a shared I-device assigned to the PLC being compiled are
                // kept.
                if (true == SharedIDeviceService.IsAssignedToPlc(virtualChild.CoreObject, CompileTarget))
                {
                    submodules.Add(virtualChild);
                }
            }
        }

        // add PDev Submodules of PortInterfaceSubmodule
        bool paramDecentral = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0) > 0;
        // A failed attribute read yields the default 0, which counts as central parametrization
        // and adds no PDEV submodules.
        if (paramDecentral && SharedIDeviceService.IsPDevAssignedToPlc(interfaceSubmodule.CoreObject, CompileTarget))
        {
            // PDEV submodules are appended after all virtual submodules, keeping that order in the
            // result.
            submodules.AddRange(IDeviceUtility.GetPnPDEVSubmodulesSortedOfIDeviceModule(interfaceSubmodule));
        }

        return submodules;
    }


    public override bool IsARRecordSupported(out bool active)
    {
        // The base result is kept while active is always forced to false.
        bool retVal = base.IsARRecordSupported(out active);
        active = false; // Cpus with I-Device feature doesn't support the extended GsdmlUploadByCpu-Feature only the PC & HMI Project and HW Download Case should support this.
        return retVal;
    }

    protected override void AddPDSyncData(ref ParameterDataBlockStruct paramDataBlock)
    {
        // PD sync data is produced by a generic method called on the interface submodule, so it
        // depends on that method being registered there.
        IMethodData m_GetPDSyncDataMethodData = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
        m_GetPDSyncDataMethodData.Name = "GetPdSyncDataParametersIDevice";

        // Method Call
        if (interfaceSubmodule.BaseActions.CallMethod(m_GetPDSyncDataMethodData) == false)
        {
            throw new PNFunctionsException("GenericMethod: GetPdSyncDataParametersIDevicefailed.");
        }

        // IF PD-Sync-Data byte Array is NULL than no PDSync-Features are configured.
        byte[] PDSyncDataEntry = m_GetPDSyncDataMethodData.Arguments["PdSyncDataStructEntry"] as byte[];
        // Without sync data no dataset is added, and the block is left unchanged.
        if (PDSyncDataEntry != null)
        {
            ParameterDatasetStruct dataSet = new ParameterDatasetStruct();
            // The returned bytes are wrapped unchanged as the single block of dataset 0x802D.
            dataSet.ParaDSNumber = 0x802D;
            dataSet.AddParaBlock(PDSyncDataEntry);
            paramDataBlock.AddParamDSBlock(dataSet);
        }
    }

    /// <summary>
    /// Starts from the S7 user ID version encoding and adds 0x10 for two startup modes; e.g. with
    /// OverwriteOnly or LegacyMode the result is that encoding + 0x10, and any other mode returns
    /// the encoding alone.
    /// </summary>
    public override UInt32 GetDeviceAddressMode()
    {
        // S7-UserIDVersion
        UInt32 xDeviceAddressEncoding = AttributeValues.PnDeviceAddressEncoding.S7_User_ID_Version;

        // Startup-Mode-Flag 
        PnStartupMode startUpMode = (PnStartupMode)GetStartupMode();
        switch (startUpMode)
        {
            case AttributeValues.PnStartupMode.OverwriteOnly:
            case AttributeValues.PnStartupMode.LegacyMode:
                xDeviceAddressEncoding += 0x10;
                break;
        }

        return xDeviceAddressEncoding;
    }

    #endregion
}
}
