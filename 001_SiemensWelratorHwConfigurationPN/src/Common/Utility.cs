namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
    using Siemens.Welrator.HwConfiguration.IntItf;
    using Siemens.Welrator.HwConfiguration.IO;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Utility Class
    /// </summary>
    public static partial class Utility
    {
        private const string Xdd = "Xdd:";
        private const string Enumerated = "/Enumerated";
        private const int s_DefaultPnMaxDeviceInputDataLength = 1440;
        private const int s_DefaultPnMaxDeviceOutputDataLength = 1440;
        private const int m_MaxAllowedWatchdogTime = 1920;
        private const int m_MasterStartupTimeNone = 0;
        private const int m_MasterStartupTimeRedundant = 60;
        private const int m_SyncId = 0;
        private const int m_SyncPropertiesRoleSlave = 1;
        private const int m_SyncPropertiesRoleMaster = 2;
        private const int m_MasterPriorityNone = 0;
        private const int m_MasterPriorityPrimary = 1;
        private const int m_MasterPrioritySecondary = 2;
        private const int m_MasterPriority2 = 255;

        /// <summary>One million.</summary>
        internal const int OneMio = 1000000;

        internal static string AttributeSetICoreAttributes
        {
            get { return typeof(ICoreAttributes).FullName; }
        }

        /// <summary>
        /// Gets the IDeviceItemData Attribute Set
        /// </summary>
        internal static string AttributeSetIDeviceItemData
        {
            get { return typeof(IDeviceItemData).FullName; }
        }

        /// <summary>
        /// Gets the IBrowsingAttributes Attribute Set
        /// </summary>
        internal static string AttributeSetIBrowsingAttributes
        {
            get { return typeof(IBrowsingAttributes).FullName; }
        }

        /// <summary>
        /// Gets the IPersistentExpandoData Attribute Set
        /// </summary>
        internal static string AttributeSetIPersistentExpandoData
        {
            get { return typeof(IPersistentExpandoData).FullName; }
        }

        /// <summary>
        /// Gets the ITransientExpandoData Attribute Set
        /// </summary>
        internal static string AttributeSetITransientExpandoData
        {
            get { return typeof(ITransientExpandoData).FullName; }
        }

        /// <summary>
        /// Checks whether the given HWObject is PROFINET controller interface submodule
        /// </summary>
        /// <param name="cfgBase">Config object to be checked</param>
        /// <returns>TRUE if it's a PROFINET controller interface submodule, otherwise FALSE</returns>
        internal static bool IsProfinetControllerInterfaceSubmodule(IConfigBase cfgBase)
        {
            if (cfgBase == null)
            {
                return false;
            }

            // Inactive interface submodules are never classified, even when an IO controller link
            // exists.
            if (!cfgBase.IsActiveProfinetInterfaceSubmodule())
            {
                return false;
            }

            if (cfgBase.GetIOController() == null)
            {
                return false;
            }

            return true;
        }

        internal static bool IsProfinetControllerInterfaceSubmodule(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return false;
            }

            // Unlike the IConfigBase overload, this overload does not require an active PROFINET
            // interface submodule. An IO controller link alone is enough.
            if (coreObject.GetIOController() == null)
            {
                return false;
            }

            return true;
        }

        internal static bool IsProfinetDeviceInterfaceSubmodule(this IConfigBase cfgBase)
        {
            if (cfgBase == null)
            {
                return false;
            }

            if (!cfgBase.IsActiveProfinetInterfaceSubmodule())
            {
                return false;
            }

            // The null argument is passed through to GetIODevice as it stands.
            if (cfgBase.GetIODevice(null) == null)
            {
                return false;
            }

            return true;
        }

        internal static bool IsProfinetDeviceInterfaceSubmodule(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return false;
            }

            // Unlike the IConfigBase overload, an IO device link alone is enough here. The
            // interface does not have to be active.
            if (coreObject.GetIODevice(null) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks whether the given IConfigObject is a IO system
        /// </summary>
        /// <param name="cfgObject">Config object to be checked</param>
        /// <returns>True if it's a IO system, otherwise False</returns>
        internal static bool IsProfinetIOSystem(IConfigBase cfgObject)
        {
            Subtype subType = Subtype.Get(cfgObject);
            // Both the bus-system flag and the IO-system flag must be set. An object without a
            // subtype is never an IO system.
            return subType != null && subType.BusSystem && subType.IOSystem;
        }

        /// <summary>
        /// Checks whether the given IConfigObject is an IO-Controller
        /// </summary>
        /// <param name="cfgObject">Config object to be checked</param>
        /// <returns>True if it's an IO-Controller, otherwise False</returns>
        internal static bool IsIOController(IConfigBase cfgObject)
        {
            // Classification relies entirely on the "IsMasterType" check of ControlCheckTemplate.
            return ControlCheckTemplate(cfgObject, "IsMasterType");
        }

        /// <summary>
        /// Checks whether the given IConfigObject is an IO-Device
        /// </summary>
        /// <param name="cfgObject">Config object to be checked</param>
        /// <returns>True if it's an IO-Device, otherwise False</returns>
        internal static bool IsIODevice(IConfigBase cfgObject)
        {
            // Classification relies entirely on the "IsSlaveType" check of ControlCheckTemplate.
            return ControlCheckTemplate(cfgObject, "IsSlaveType");
        }

        /// <summary>
        /// Checks whether the device interface submodule has device modules/submodules with APIs which are not 0 plus head modules
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">Device interface submodule</param>
        /// <returns>True if there are more APIs than '0', otherwise False</returns>
        internal static bool HasDeviceModuleOrSubmoduleWithMoreAPIs(this IConfigObject deviceInterfaceSubmodule)
        {
            if (deviceInterfaceSubmodule == null)
            {
                return false;
            }

            foreach (IConfigBase module in PnNavigationUtility.GetModulesSorted(deviceInterfaceSubmodule, null))
            {
                // A missing PnAPI reads as 0, so a module without the attribute never counts as
                // using another API.
                if (module.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnAPI", new AttributeAccessCode(), 0u) > 0u)
                {
                    return true;
                }

                // A submodule is inspected only when the module has exactly one. With zero or
                // several submodules, only the module's own PnAPI counts.
                IList<IConfigBase> submodules = module.GetSubmodulesSorted();
                if (submodules.Count == 1 && submodules[0].ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnAPI", new AttributeAccessCode(), 0u) > 0u)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether the given IConfigBase is an active interface submodule for Central or MultiOffice communication
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">IConfigBase to be checked</param>
        /// <returns>True if it's an active interface submodule, False otherwise</returns>
        internal static bool HasCentralInterfaceIoCommunication(IConfigBase controllerInterfaceSubmodule)
        {
            AttributeAccessCode aac = new AttributeAccessCode();
            // Each read gets a fresh access code from GetNew, so an earlier read cannot affect a
            // later one. The checks short-circuit, so the cheaper link checks run before the
            // attribute reads. The argument must not be null.
            return controllerInterfaceSubmodule.CoreObject.GetIODevice() != null
                || controllerInterfaceSubmodule.CoreObject.GetDevicesOfController().Count > 0
                || controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute("IsSender", aac.GetNew(), false)
                || controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute("IsReceiver", aac.GetNew(), false);
        }

        /// <summary>
        /// Checks whether the given module carries the station proxy addresses
        /// </summary>
        /// <param name="module">IConfigObject to be checked</param>
        /// <returns>True if it's a non head module without own interface or a cpu,
        /// If true, this module (if it's a cpu or headmodule) or the module owning the and-module (interfacemodule/communicationmodule etc) will get the station proxy address in the station configuration, station form
        /// otherwise false
        /// </returns>
        internal static bool IsStationProxyAddressCarrier(IConfigObject module)
        {
            bool retValue = false;

            // The checks run in this order, so a CPU or virtual device counts as a carrier even if
            // it owns interfaces. A head module counts only when it owns none.
            if (VirtualObjectsUtility.IsVirtualDevice(module) || DeviceItemType.IsCpu(module))
            {
                retValue = true;
            }
            else if (DeviceItemType.IsHeadmodule(module) && !HeadModuleWithOwendInterface(module))
            {
                retValue = true;
            }
            else if (InterfaceModuleOwnedByHeadmodule(module))
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Checks whether the given module is a headmodule and has an owned interface module
        /// </summary>
        /// <param name="module">IConfigObject to be checked</param>
        /// <returns>True it it's such a module, otherwise false</returns>
        internal static bool HeadModuleWithOwendInterface(IConfigObject module)
        {
            // TryGetLinkedObjects may return null, which is treated the same as an empty
            // collection.
            ICoreObjectCollection ownedInterfaceModules = module.ConfigObject.CoreObject.TryGetLinkedObjects(DeviceItemBaseData.OwnedInterfaces, default(GetLinkedObjectsFlags));

            return ownedInterfaceModules != null && ownedInterfaceModules.Count > 0;
        }

        /// <summary>
        /// Checks whether the given interface module is owned by a headmodule
        /// </summary>
        /// <param name="module">interfacemodule</param>
        /// <returns>true if and only if the headmodule owns the interfacemodule</returns>
        internal static bool InterfaceModuleOwnedByHeadmodule(IConfigObject module)
        {
            //Special situation
            bool retValue = false;
            IConfigObject parentObject = module;
            IConfigObjectCollection ownedInterfaceModules = module.LinkAccess.GetObjects("LinkNavigator", "GetInterfacesLocalExt");
            if (ownedInterfaceModules.Count > 0)
            {
                foreach (IConfigObject ifModule in ownedInterfaceModules)
                {
                    // Only the first owned interface whose parent is the module itself is used. If
                    // none matches, the owner link is checked on the module itself.
                    if (ifModule.LinkAccess.ParentObject.Equals(module))
                    {
                        parentObject = ifModule;
                        break;
                    }
                }
            }

            if (parentObject.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.InterfaceOwner) != null)
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Gets the name of the container with the interface submodule
        /// </summary>
        /// <param name="interfaceSubmodule">IConfigBase</param>
        /// <returns>Container and interface submodule name concatened with '\'</returns>
        internal static string GetNameWithContainer(this IConfigBase interfaceSubmodule)
        {
            IConfigBase modObj = interfaceSubmodule;
            // This walks up the Container links until it reaches a module, so a module must exist
            // somewhere above the submodule. A module passed in directly is paired with its own
            // name, as in "Module\Module".
            while (!DeviceItemType.IsModule(modObj))
            {
                modObj = modObj.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            }

            // The result is the module name, a backslash, and then the submodule name, for example
            // "ModuleName\InterfaceName".
            return new StringBuilder(AttributeUtilities.GetName(modObj) + "\\" + AttributeUtilities.GetName(interfaceSubmodule)).ToString();
        }

        /// <summary>
        /// Gets the name of the container with the interface submodule
        /// </summary>
        /// <param name="interfaceSubmodule">ICoreObject</param>
        /// <returns>Container and interface submodule name concatened with '\'</returns>
        internal static string GetNameWithContainer(ICoreObject interfaceSubmodule)
        {
            ICoreObject modObj = interfaceSubmodule;
            // This follows the same rule as the IConfigBase overload: the container chain must
            // reach a module.
            while (!DeviceItemType.IsModule(modObj))
            {
                modObj = modObj.GetLinkedObject(DeviceItemData.Container);
            }

            return new StringBuilder(AttributeUtilities.GetName(modObj) + "\\" + AttributeUtilities.GetName(interfaceSubmodule)).ToString();
        }

        /// <summary>
        /// Get Resource string
        /// </summary>
        /// <param name="id">string id</param>
        /// <returns>string value</returns>
        internal static string GetResourceString(string id)
        {
            // The text is looked up through the PNFunctions resource type, so the id must exist in
            // that type's resources.
            return new MultiLanguageString(id, typeof(PNFunctions)).ToString();
        }

        /// <summary>
        /// Get the composite value
        /// </summary>
        /// <typeparam name="internalType">the type of the collection to be created</typeparam>
        /// <param name="attributeCarrier">Attribute carrier</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns>List with value which the type of the list is 'internalType'</returns>
        internal static List<internalType> GetCompositeValue<internalType>(this IConfigBase attributeCarrier, string attributeName)
        {
            List<internalType> retList = new List<internalType>();
            // Only enum types are supported. For any other type argument the result is always an
            // empty list and the attribute is never read.
            if (!typeof(internalType).IsEnum)
            {
                return retList;
            }

            AttributeAccessCode aac = new AttributeAccessCode();
            // The attribute path is "Xdd:" + name + "/Enumerated", so
            // "PnIrtSupportedSyncProtocols" is read from
            // "Xdd:PnIrtSupportedSyncProtocols/Enumerated". A missing or unreadable attribute
            // yields an empty list, not null.
            ICompositeAttribute compoattr = attributeCarrier.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(Xdd + attributeName + Enumerated, aac, null);
            if (!aac.IsOkay)
            {
                return retList;
            }

            foreach (ICompositeAttribute subAttribute in compoattr.Children)
            {
                // Each child value must name a member of internalType; case is ignored, but any
                // other text makes Enum.Parse throw, and that is not caught here.
                internalType value = (internalType)Enum.Parse(typeof(internalType), subAttribute.Value, true);
                retList.Add(value);
            }

            return retList;
        }

        /// <summary>
        /// Gets all the common sync protocols supported by the controller and device interface
        /// For a controller, returns a list of all the sync protocols
        /// </summary>
        /// <param name="interfaceSubmodule">interfaceSubmodule</param>
        /// <returns>List contains the sync protocols</returns>
        internal static List<PnIrtSupportedSyncProtocols> GetCommonSyncProtocols(IConfigBase interfaceSubmodule)
        {
            List<PnIrtSupportedSyncProtocols> result = new List<PnIrtSupportedSyncProtocols>();
            // Only a device interface that has a controller gets a non-empty result. Anything
            // else, including a controller interface, returns the empty list created above.
            if (IsProfinetDeviceInterfaceSubmodule(interfaceSubmodule))
            {
                IConfigBase controllerInterfaceSubmodule = interfaceSubmodule.GetControllerOfDevice();
                if (controllerInterfaceSubmodule != null)
                {
                    List<PnIrtSupportedSyncProtocols> deviceSubmod = GetCompositeValue<PnIrtSupportedSyncProtocols>(interfaceSubmodule, "PnIrtSupportedSyncProtocols");
                    result = GetCompositeValue<PnIrtSupportedSyncProtocols>(controllerInterfaceSubmodule, "PnIrtSupportedSyncProtocols");
                    // The loop runs backwards so that RemoveAt does not shift the next unvisited
                    // element. The result keeps the controller's order. Controller [A, B, C] and
                    // device [C, A] give [A, C].
                    for (int i = result.Count - 1; i >= 0; i--)
                    {
                        if (!deviceSubmod.Contains(result[i]))
                        {
                            result.RemoveAt(i);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Check whether the given interface submodule supported RT sync
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule</param>
        /// <returns>true if the supported protocol list contains 'PnIrtSupportedSyncProtocols.syncMaster' otherwise false</returns>
        internal static bool InterfaceSupportsRTSync(IConfigObject interfaceSubmodule)
        {
            return GetCompositeValue<PnIrtSupportedSyncProtocols>(interfaceSubmodule, "PnIrtSupportedSyncProtocols").Contains(PnIrtSupportedSyncProtocols.syncMaster);
        }

        /// <summary>
        /// Gets the stored data of an function call using the default value of the given type
        /// </summary>
        /// <typeparam name="resultType">result type of this function</typeparam>
        /// <param name="data">method data</param>
        /// <param name="parameterName">parameter name</param>
        /// <returns>the value of resultType type</returns>
        internal static resultType GetParameter<resultType>(IMethodData data, string parameterName)
        {
            return GetParameter(data, parameterName, default(resultType));
        }

        /// <summary>
        /// Gets the stored parameter of an function call
        /// </summary>
        /// <typeparam name="resultType">result type of this function</typeparam>
        /// <param name="data">method data</param>
        /// <param name="parameterName">parameter name</param>
        /// <param name="defaultValue">default value</param>
        /// <returns>parameter specified in arguments of method data</returns>
        internal static resultType GetParameter<resultType>(IMethodData data, string parameterName, resultType defaultValue)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // An empty parameter name is rejected with the same exception as a null one.
            if (String.IsNullOrEmpty(parameterName))
            {
                throw new ArgumentNullException("parameterName");
            }

            // A missing or null argument gives defaultValue. Otherwise the stored object is cast
            // directly, so a boxed value of another type throws InvalidCastException instead of
            // being converted.
            var argValue = data.Arguments[parameterName];
            if (argValue == null)
            {
                return defaultValue;
            }
            return (resultType)argValue;
        }

        /// <summary>
        /// Inform the device items the IO system had been changed to the existent subnet
        /// </summary>
        /// <param name="interfaceSubmodule">the controller</param>
        /// <param name="mastersystem">the subnet</param>
        /// <param name="state">the given state</param>
        /// <param name="callerRole">master or slave</param>
        /// <param name="connector">the given connector</param>
        internal static void InformDeviceItemsMastersystemChanged(IConfigBase interfaceSubmodule, IConfigBase mastersystem, MastersystemConnectionChanged.States state, MastersystemConnectionChanged.Roles callerRole, IConfigBase connector)
        {
            // With a null interface submodule no method is called at all.
            if (interfaceSubmodule != null)
            {
                IMethodData mdata = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
                mdata.Name = "MastersystemConnectionChanged";

                if (mastersystem != null)
                {
                    mdata.Arguments.Add("State", state);
                    mdata.Arguments.Add("CallerRole", callerRole);
                    mdata.Arguments["Mastersystem"] = mastersystem;
                }
                else
                {
                    // Without a mastersystem the call is always reported as Deleted, whatever
                    // state was passed in, and no CallerRole or Mastersystem argument is sent.
                    mdata.Arguments.Add("State", MastersystemConnectionChanged.States.Deleted);
                }

                if (connector != null)
                {
                    mdata.Arguments["Connector"] = connector;
                }

                RedundancyLevel redundency = RedundancyLevelHelper.GetRedundancyLevel(interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade);
                // Only the creation of a link on a system with some redundancy level is logged.
                // Other states and non-redundant systems are not logged.
                if (redundency != RedundancyLevel.None && state == MastersystemConnectionChanged.States.Created)
                {
                    string deviceItemType = null;
                    string deviceItemName = null;
                    string subnetName = null;
                    string controllerName = null;
                    string properties = null;
                    // This block dereferences connector, so a Created state on a redundant system
                    // needs a non-null connector.
                    IoSystemLinkEventSource.Log.GetDeviceLoggingData(connector.ConfigObject.CoreObject, interfaceSubmodule.CoreObject, out deviceItemType, out deviceItemName, out subnetName, out controllerName, out properties);
                    IoSystemLinkEventSource.Log.LogSystemRedundantConfiguration(redundency.ToString(), deviceItemType, deviceItemName, subnetName, controllerName, properties);
                }

                // The flag is added only when registration can be skipped. Otherwise the argument
                // is absent and the receiver's default applies.
                if (CanSlaveRegistrationBeSkipped(redundency, interfaceSubmodule.CoreObject))
                {
                    mdata.Arguments.Add("RegisterSlaveIsRequired", false);
                }

                interfaceSubmodule.ConfigObject.BaseActions.CallMethod(mdata);
            }
        }

        /// <summary>
        /// Inform domain that controller operating mode has been changed
        /// </summary>
        /// <param name="domain">the domain to be informed</param>
        /// <param name="controllerInterfaceSubmodule">the controller interface which is used to change the mode</param>
        internal static void InformDomainControllerOperatingModeChanged(IConfigBase domain, IConfigBase controllerInterfaceSubmodule)
        {
            // If either argument is null, the domain is not informed.
            if (domain != null && controllerInterfaceSubmodule != null)
            {
                IMethodData mdata = domain.HwcnBasicsFacade.CreateMethodData();
                mdata.Name = "InterfacePnIoOperatingModeChanged";
                mdata.Arguments["InterfaceSubModule"] = controllerInterfaceSubmodule;
                domain.ConfigObject.BaseActions.CallMethod(mdata);
            }
        }

        /// <summary>
        /// Update master node
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule</param>
        internal static void UpdateMasterNode(IConfigBase interfaceSubmodule)
        {
            IHwcnBasicsFacade facade = interfaceSubmodule.ConfigObject.HwcnBasicsFacade;
            IConfigBase pnNode = PnNavigationUtility.GetPNNode(interfaceSubmodule);
            // An interface without a PN node is skipped silently, and no update is sent.
            if (pnNode != null)
            {
                IMethodData mdata = facade.CreateMethodData();
                mdata.Name = "UpdateMaster";
                pnNode.BaseActions.CallMethod(mdata);
            }
        }

        /// <summary>
        /// Update head module node
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule</param>
        /// <param name="action">action type</param>
        internal static void UpdateHeadModuleNode(IConfigBase interfaceSubmodule, NodeUpdateSlave.ActionType action)
        {
            IHwcnBasicsFacade facade = interfaceSubmodule.ConfigObject.HwcnBasicsFacade;
            IConfigBase pnNode = PnNavigationUtility.GetPNNode(interfaceSubmodule);
            // An interface without a PN node is skipped silently, so the action is not delivered
            // anywhere.
            if (pnNode != null)
            {
                IMethodData mdata = facade.CreateMethodData();
                mdata.Name = "UpdateSlave";
                mdata.Arguments["Action"] = action;
                pnNode.BaseActions.CallMethod(mdata);
            }
        }

        /// <summary>
        /// Connect controller to existing subnet
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">controller interface submodule</param>
        /// <param name="deviceInterfaceSubmodule">device interface submodule</param>
        internal static void ConnectControllerToExistingSubnet(IConfigBase controllerInterfaceSubmodule, IConfigBase deviceInterfaceSubmodule)
        {
            bool isRedundantSystem = RedundancyLevelHelper.GetRedundancyLevel(deviceInterfaceSubmodule.CoreObject, deviceInterfaceSubmodule.HwcnBasicsFacade) == RedundancyLevel.ES;
            bool isIoHost = (deviceInterfaceSubmodule.GetOperatingMode() == PnIoOperatingMode.pnDeviceProxy) && (deviceInterfaceSubmodule.GetDevicesOfController().Count > 0);
            bool isSharedDevice = IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(deviceInterfaceSubmodule.CoreObject);

            // Only ES redundancy, an IO host (device proxy mode with its own devices) or an
            // integrated shareable device leads to a connection. For any other device this method
            // does nothing.
            if (isRedundantSystem || isIoHost || isSharedDevice)
            {
                IConfigBase node = controllerInterfaceSubmodule.GetNode(NavigationUtilities.TraverseUplevel.NONE);
                if (node == null)
                {
                    return;
                }

                // A controller node that is already on a subnet is left as it is. This method
                // never moves a node from one subnet to another.
                if (node.GetSubnet() != null)
                {
                    return;
                }

                // The device's node is assumed to exist. Only its subnet is checked for null.
                IConfigBase otherSubnet = deviceInterfaceSubmodule.GetNode(NavigationUtilities.TraverseUplevel.NONE).GetSubnet();
                if (otherSubnet == null)
                {
                    return;
                }

                IHwcnBasicsFacade facade = controllerInterfaceSubmodule.ConfigObject.HwcnBasicsFacade;
                if (facade == null)
                {
                    return;
                }

                IMethodData mdata = facade.CreateMethodData();
                mdata.Name = "ConnectToSubnet";
                mdata.Arguments["Source"] = otherSubnet;
                // The connection is made without checks and without switching the node type. The
                // call therefore either accepts the existing node as it is or fails in the callee.
                mdata.Arguments["Check"] = false;
                mdata.Arguments["AllowNodeTypeSwitch"] = false;
                node.ConfigObject.BaseActions.CallMethod(mdata);
            }
        }
    }
}
