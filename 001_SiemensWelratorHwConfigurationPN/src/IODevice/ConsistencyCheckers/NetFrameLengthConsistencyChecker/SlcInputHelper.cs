/*
 * Wraps one device interface submodule and gives SlcInputProvider the model lookups it needs to
 * fill a ParamObjectRefreshSlcInput. It creates the parameter object, reads flags from the
 * submodule's attributes, lists its modules, reads per-module type attributes and finds the
 * virtual IDevice on either side. It holds no state besides the submodule, so every call queries
 * the model again.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.ConsistencyCheckers.NetFrameLengthConsistencyChecker
{
    internal class SlcInputHelper : ISlcInputHelper
    {
        /// <summary>
        /// The single submodule behind every lookup; the constructor rejects null, so members never
        /// need to check it.
        /// </summary>
        private readonly IConfigBase m_DeviceInterfaceSubmodule;

        public SlcInputHelper(IConfigBase deviceInterfaceSubmodule)
        {
            m_DeviceInterfaceSubmodule = deviceInterfaceSubmodule ?? throw new ArgumentNullException("deviceInterfaceSubmodule");
        }

        /// <summary>
        /// Not cached: each read asks AttributeUtilities about the submodule again.
        /// </summary>
        public bool IsIdevice
        {
            get { return AttributeUtilities.IsIDevice(m_DeviceInterfaceSubmodule); }
        }
        

        public ParamObjectRefreshSlcInput CreateParamObjectRefreshSlcInput()
        {
            // Each call goes through the static factory with this submodule's facade, so callers
            // get their own object to fill.
            return ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(true, m_DeviceInterfaceSubmodule.HwcnBasicsFacade);
        }
        

        public ICoreObject DeviceItemToAssignedAr(ICoreObject subModule)
        {
            // A null item or a head device item gets null back instead of following the
            // DeviceItemToAssignedArTwo link; any other item returns the first object linked that
            // way.
            if (subModule == null || subModule.IsTypeOf(typeof(HeadDeviceItemData)))
            {
                return null;
            }
            return NavigationUtilities.GetFirstLinkedObject(subModule, DeviceItemBaseData.DeviceItemToAssignedArTwo);
        }

        public int GetIocsLengthOfModule(ICoreObject module)
        {
            // Null modules throw here, which is why the provider skips null entries before
            // calling.
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            return AttributeUtilities.GetTypeAttribute<int>(m_DeviceInterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService, module, HwcnBasicsAttributeNames.PnIOPSLength, 0);
        }

        public int GetIopsLengthOfModule(ICoreObject module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            return AttributeUtilities.GetTypeAttribute<int>(m_DeviceInterfaceSubmodule.HwcnBasicsFacade.HwcnMetaService, module, HwcnBasicsAttributeNames.PnIOCSLength, 0);
        }

        public bool GetIOXSRequired()
        {
            // Returns the negation of Common.Utility.GetIOXSRequired; SlcInputProvider stores it
            // directly as DiscardIOXS, so true means IOxS are left out.
            return !Common.Utility.GetIOXSRequired(m_DeviceInterfaceSubmodule);
        }

        public IConfigBase GetLocalVirtualPnDevice()
        {
            // Passing true selects the local virtual IDevice; GetRemotevirtualPnDevice passes
            // false for the remote one.
            return NavigationUtilities.GetVirtualIDevice(m_DeviceInterfaceSubmodule, true);
        }

        public IList<ICoreObject> GetModulesOfInterfaceSubmodule()
        {
            return PnNavigationUtility.GetModulesFromInterfaceSubmodule(m_DeviceInterfaceSubmodule.CoreObject, null);
        }

        public bool GetPnIoNettoDataLengthIncludesIOxS()
        {
            // Read from the interface submodule's own attributes, unlike the module lengths, which
            // come from a module's type attributes.
            return m_DeviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(HwcnBasicsAttributeNames.PnIoNettoDataLengthIncludesIOxS,
                            new AttributeAccessCode(),
                            false);
        }


        public IConfigBase GetRemotevirtualPnDevice()
        {
            return NavigationUtilities.GetVirtualIDevice(m_DeviceInterfaceSubmodule, false);
        }

        public bool SharedDeviceSupported()
        {
            return m_DeviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(HwcnBasicsAttributeNames.IsSharedDeviceCapable,
                new AttributeAccessCode(),
                false);
        }
    }
}
