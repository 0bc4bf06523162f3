using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    /// <summary>
    /// The IO device's side of the strategy: the interface submodule it belongs to, the controller and IO device
    /// of the AR, the cached modules, submodules and APIs, and the device's identity (station, IO system, ids,
    /// address mode, name, tool changer) as the SDB generator asks for them.
    /// </summary>
    internal partial class AcfPnDeviceSdbStrategy
    {
        private List<ConsistencyTableBlockStruct> m_ConsistencyRecords = new List<ConsistencyTableBlockStruct>();

        /// <summary>The interface submodule of the IO device the strategy belongs to.</summary>
        protected IConfigObject interfaceSubmodule => ConfigObject;

        /// <summary>The interface submodule of the AR's IO controller (set by <see cref="InitializeArData"/>).</summary>
        protected IConfigObject controllerInterfaceSubmodule
        {
            get { return m_itfController?.ConfigObject; }
            set { m_itfController = value; }
        }

        /// <summary>
        /// The IO device (connector) of the AR: the one of the connection scope while a scope is open, else the one
        /// connected to the controller, else the interface's first.
        /// </summary>
        protected IConfigObject IODevice
        {
            get
            {
                if (m_IODevice == null)
                {
                    ICoreObject ioDevice = m_IoDeviceConnectionScope;
                    if (ioDevice == null)
                    {
                        IList<ICoreObject> ioDevices = NavigationUtilities.GetIODevices(interfaceSubmodule.CoreObject);
                        ICoreObject controller = controllerInterfaceSubmodule?.CoreObject;
                        ioDevice = (controller != null && ioDevices.Count > 1
                            ? ioDevices.FirstOrDefault(d => IntegratedSharedIAndIoDeviceService.IsConnectedTo(d, controller))
                            : null) ?? ioDevices.FirstOrDefault();
                    }
                    m_IODevice = ioDevice != null ? interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(ioDevice) : null;
                }
                return m_IODevice;
            }
        }

        /// <summary>The modules of the device, sorted; found once and kept until <see cref="ReleaseCaches"/>.</summary>
        protected IList<ICoreObject> Modules
        {
            get { return m_Modules ?? (m_Modules = GetModulesInternalCore()); }
            set { m_Modules = value; }
        }

        /// <summary>The APIs of the device's submodules, as <see cref="GetAPIs"/> found them last.</summary>
        protected ISet<uint> APIs
        {
            get { return m_APIs ?? (m_APIs = new HashSet<uint>(GetAPIs())); }
            set { m_APIs = value; }
        }

        /// <summary>The modules as configuration objects of the facade.</summary>
        protected List<IConfigBase> ModulesAsConfigObject(IHwcnBasicsFacade facade)
        {
            return Modules.Select(module => (IConfigBase)facade.GetConfigObject(module)).ToList();
        }

        /// <summary>The submodules of the module, found once per module and kept until <see cref="ReleaseCaches"/>.</summary>
        protected IList<IConfigBase> GetSubmodulesInternalFromCache(IConfigBase module)
        {
            if (m_Submodules == null)
            {
                m_Submodules = new Dictionary<int, IList<IConfigBase>>();
            }
            int key = module.CoreObject.GetHashCode();
            IList<IConfigBase> submodules;
            if (!m_Submodules.TryGetValue(key, out submodules))
            {
                submodules = GetSubmodulesInternal(module) ?? new List<IConfigBase>();
                m_Submodules[key] = submodules;
            }
            return submodules;
        }

        /// <summary>The PROFINET subslot number of the submodule, read once per submodule and kept until <see cref="ReleaseCaches"/>.</summary>
        public int GetSubmodulesPnSubslotNumberFromCache(IConfigBase submodule)
        {
            if (m_PnSubslotNumberSubmodules == null)
            {
                m_PnSubslotNumberSubmodules = new Dictionary<int, int>();
            }
            int key = submodule.CoreObject.GetHashCode();
            int subslotNumber;
            if (!m_PnSubslotNumberSubmodules.TryGetValue(key, out subslotNumber))
            {
                subslotNumber = submodule.GetPnSubslotNumber();
                m_PnSubslotNumberSubmodules[key] = subslotNumber;
            }
            return subslotNumber;
        }

        /// <summary>
        /// The submodules of the module for the IOCRs of the submodules' own assignment: those assigned where the
        /// device assigns any, else all; <paramref name="skipModule"/> where the module has submodules but none is
        /// assigned, so the module is not entered itself either.
        /// </summary>
        protected IList<IConfigBase> GetSubmodulesInternalFromCacheNIOCR(IConfigBase module, IList<ICoreObject> assignedSubModules, out bool skipModule)
        {
            IList<IConfigBase> submodules = GetSubmodulesInternalFromCache(module);
            IList<IConfigBase> assigned = assignedSubModules == null || assignedSubModules.Count == 0
                ? submodules
                : submodules.Where(s => assignedSubModules.Contains(s.CoreObject)).ToList();
            skipModule = submodules.Count > 0 && assigned.Count == 0;
            return assigned;
        }

        /// <summary>The device's own interface submodule carries no IO data of an IOCR unless the device has port diagnostics (PDEV).</summary>
        protected bool InterfaceSubmoduleShouldBeSkipped(IConfigBase submodule)
        {
            return submodule.CoreObject.Equals(interfaceSubmodule.CoreObject) && !interfaceSubmodule.IsPDEVDevice();
        }

        /// <summary>A transfer area (virtual submodule) of the module that is not assigned to the compiled controller has no entry.</summary>
        protected bool TransferAreaShouldBeSkipped(IConfigBase module, IConfigBase containerMember)
        {
            return containerMember.IsVirtual() && CompileTarget != null && !IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(containerMember.CoreObject, CompileTarget);
        }

        /// <summary>
        /// The related IO entry of a submodule in an IOCR of its own (one frame, one direction): input frames take the
        /// data of input submodules and the status of output ones, output frames the other way round; each entry
        /// reserves <paramref name="length"/> bytes of the frame.
        /// </summary>
        protected void CreateRelatedIOEntryForNIOCR(int slotNumber, int subslotNumber, int length, IOCRRelatedSubblockStruct api, IoType ioType, IPnFrameData pnFrameData)
        {
            var relatedIo = new RelatedIOBlockStruct();
            relatedIo.SetSlotNumber(slotNumber);
            relatedIo.SetSubslotNumber(subslotNumber);
            bool outputSubmodule = ioType == IoType.Output;
            if (pnFrameData.FrameDirection == (int)PnSlcFrameDirection.IoFrameData_FrameToController || pnFrameData.FrameDirection == (int)PnSlcFrameDirection.PnInput)
            {
                relatedIo.SetFrameOffset(m_OffsetnIOData);
                m_OffsetnIOData += length;
                if (outputSubmodule)
                    api.SetRelatedIOCS(relatedIo);
                else
                    api.SetRelatedIOData(relatedIo);
            }
            else
            {
                relatedIo.SetFrameOffset(m_OffsetnIOCR);
                m_OffsetnIOCR += length;
                if (outputSubmodule)
                    api.SetRelatedIOData(relatedIo);
                else
                    api.SetRelatedIOCS(relatedIo);
            }
        }

        #region Identity of the device

        /// <summary>The station number of the IO device of the AR.</summary>
        public UInt16 GetStationNr()
        {
            return (UInt16)(m_IoDeviceConnectionScope == null
                ? GetSingleStationNumber(interfaceSubmodule)
                : AttributeUtilities.GetFirstPnStationNumber(IODevice));
        }

        /// <summary>A real device is no proxy: its proxy station number is its own.</summary>
        public int GetProxyStationNumber()
        {
            return GetStationNr();
        }

        /// <summary>The number of the IO system the device is assigned to; 0 without one.</summary>
        public UInt16 GetIOSystemNr()
        {
            IConfigObject ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(interfaceSubmodule);
            int position = ioSystem != null ? ioSystem.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0) : 0;
            return (UInt16)position;
        }

        /// <summary>A device of this strategy is a real device (type 0).</summary>
        public UInt16 GetDeviceType()
        {
            return 0;
        }

        /// <summary>The instance id of a remote IO device.</summary>
        public virtual ushort GetDeviceInstance()
        {
            return PnInstanceIdUtilities.GetInstanceIdForRemoteIoDevice(interfaceSubmodule);
        }

        /// <summary>The device id: the customized one where customization is on, else "PnDeviceId" (0x301 without it).</summary>
        public ushort GetDeviceId()
        {
            if (AttributeUtilities.GetPnCustomizeAttributeFromIF(interfaceSubmodule, "PnCustomizationEnabled", "CKPnCustEnab", false))
            {
                return (ushort)AttributeUtilities.GetPnCustomizeAttributeFromIF(interfaceSubmodule, "PnDeviceIdCustomized", "CKPnDevIdCust", 0);
            }
            return (ushort)interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnDeviceId", new AttributeAccessCode(), 0x301);
        }

        public ushort GetVendorId()
        {
            return new SdbStrategyHelper().GetVendorId(interfaceSubmodule);
        }

        /// <summary>Whether the controller checks the device id at startup: where the device allows it.</summary>
        public bool GetCheckDeviceId()
        {
            return interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoCheckDeviceIDAllowed", new AttributeAccessCode(), false);
        }

        /// <summary>
        /// The address mode: 5 where the IP suite comes by another path, plus 16 for prioritized startup.
        /// </summary>
        public virtual uint GetDeviceAddressMode()
        {
            bool ipSuiteViaOtherPath = PnNavigationUtility.GetPNNode(interfaceSubmodule).AttributeAccess.GetAnyAttribute<bool>("PnIoIpSuiteViaOtherPath", new AttributeAccessCode(), false);
            bool prioritizedStartup = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", new AttributeAccessCode(), false);
            return (ipSuiteViaOtherPath ? 5u : 0u) + (prioritizedStartup ? 16u : 0u);
        }

        /// <summary>The largest record the device takes (0: parameters are not segmented).</summary>
        public virtual ushort GetMaxRecordSupported()
        {
            return (ushort)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoMaxRecordSupported", new AttributeAccessCode(), 0u);
        }

        /// <summary>The IP address of the device's node, in network byte order.</summary>
        public uint GetIPAdress()
        {
            IConfigBase pnNode = PnNavigationUtility.GetPNNode(interfaceSubmodule);
            return (uint)pnNode.AttributeAccess.GetAnyAttribute<long>("NodeIPAddress", new AttributeAccessCode(), 0L);
        }

        public string GetNameOfStation()
        {
            string nameOfStation;
            PnNameOfStationUtilities.GenerateEncodedPnNameOfStation(interfaceSubmodule, out nameOfStation);
            return nameOfStation;
        }

        /// <summary>Whether the device may overwrite its name of station, and whether the user turned it on.</summary>
        public virtual bool IsAllowNameOfStationOverwriteSupported(out bool isAllowNameOfStationActive)
        {
            isAllowNameOfStationActive = false;
            bool supported = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnAllowOverwriteNoISupported", new AttributeAccessCode(), false);
            if (supported)
            {
                isAllowNameOfStationActive = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnAllowOverwriteNoIActive", new AttributeAccessCode(), false);
            }
            return supported;
        }

        /// <summary>Whether parameters are written in one multiple write: where both the device and the controller support it.</summary>
        public bool IsMultipleWriteSupported()
        {
            if (!interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoMultipleWriteSupported", new AttributeAccessCode(), false))
            {
                return false;
            }
            return controllerInterfaceSubmodule != null
                && controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoMultipleWriteSupported", new AttributeAccessCode(), false);
        }

        /// <summary>The pull module alarm handling of a DP slave; not used for a PROFINET device.</summary>
        public bool IsPullModuleAlarmAllowed()
        {
            return false;
        }

        /// <summary>Companion ARs exist for a shared device's other controllers only; an IO device's AR has none.</summary>
        public int CompanionAR()
        {
            return 0;
        }

        public int AcknowledgeCompanionAR()
        {
            return 0;
        }

        /// <summary>The AR is an IO AR, no device access AR.</summary>
        public int DeviceAccess()
        {
            return 0;
        }

        /// <summary>The IO controller that sets the AR up parameterizes the device itself.</summary>
        public int ParameterizationServer()
        {
            return 1;
        }

        public bool SupervisorTakeoverAllowed()
        {
            return false;
        }

        /// <summary>The AR starts in its initial state.</summary>
        public int InitState()
        {
            return 1;
        }

        /// <summary>
        /// Whether the device uses a default router of its own (only with an object-model based controller that
        /// supports it, where the node's default router is used and not synchronized with the controller's).
        /// </summary>
        public bool IsDeviceDefaultRouterIndividual()
        {
            if (controllerInterfaceSubmodule == null || !IsControllerAsomBased)
            {
                return false;
            }
            AttributeAccessCode accessCode = new AttributeAccessCode();
            if (!controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoIODDefaultRouterSupported", accessCode, false) || !accessCode.IsOkay)
            {
                return false;
            }
            IConfigBase pnNode = PnNavigationUtility.GetPNNode(interfaceSubmodule);
            if (!pnNode.AttributeAccess.GetAnyAttribute<bool>("NodeIPDefaultRouterAddressUsed", new AttributeAccessCode(), false))
            {
                return false;
            }
            accessCode = new AttributeAccessCode();
            bool individual = !pnNode.AttributeAccess.GetAnyAttribute<bool>("NodeIPDefaultRouterIODSync", accessCode, true);
            return individual && accessCode.IsOkay;
        }

        #endregion

        #region Tool changer

        /// <summary>1 for a docking station or a device without tool changer port, else 0.</summary>
        public uint GetDeviceFunctionStatus()
        {
            if (ToolChangerUtility.IsDockingStationCore(interfaceSubmodule.CoreObject))
            {
                return 1;
            }
            return (uint)(ToolChanger.ToolChangerPort == null ? 1 : 0);
        }

        public UInt16 GetToolChangerStationNumber()
        {
            if (ToolChangerUtility.IsDockingStationCore(interfaceSubmodule.CoreObject))
            {
                return 0;
            }
            return ToolChanger.GetToolChangerStationNumber(interfaceSubmodule.HwcnBasicsFacade);
        }

        public UInt16 GetToolChangerPortSlotNumber()
        {
            return ToolChanger.GetToolChangerPortSlotNumber(interfaceSubmodule.HwcnBasicsFacade);
        }

        public UInt16 GetToolChangerPortSubSlotNumber()
        {
            return ToolChanger.GetToolChangerPortSubSlotNumber(interfaceSubmodule.HwcnBasicsFacade);
        }

        public UInt16 GetToolId()
        {
            if (ToolChangerUtility.IsDockingStationCore(interfaceSubmodule.CoreObject))
            {
                return 0;
            }
            return ToolChanger.GetToolId(interfaceSubmodule.HwcnBasicsFacade);
        }

        /// <summary>The tool changer connection of the device, searched once and kept until <see cref="ReleaseCaches"/>.</summary>
        private ToolChangerConnection ToolChanger
        {
            get { return m_tcc ?? (m_tcc = new SearchToolChanger().Search(interfaceSubmodule.CoreObject)); }
        }

        #endregion
    }
}
