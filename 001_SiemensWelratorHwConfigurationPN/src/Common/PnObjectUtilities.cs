using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem;
using PnIoOperatingMode = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIoOperatingMode;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Creates and removes PROFINET configuration objects (IO-systems, IO-controllers, IO-devices,
    /// MRP instances) through the create and delete action managers of the basics facade.
    /// </summary>
    internal static class PnObjectUtilities
    {
        private const string s_CotIOSystem = "IOSystem_PROFINET";
        private const string s_CotIOController = "IOController_PROFINET";
        private const string s_SubtypeIOController = "Internal.IOController";
        private const string s_CotIODevice = "IODevice_PROFINET";
        private const string s_CotIODevicePISD = "IODevice_PROFINET_ModuleData";
        private const string s_SubtypeIODevice = "Internal.IODevice";
        private const string s_CotDomainInstance = "MrpDomainInstance";
        private const string s_AdditionalInfos = "AdditionalInfos";

        /// <summary>
        /// Type name of the virtual IO-system object looked up below the IO-controller; the
        /// backslash is escaped in the literal.
        /// </summary>
        private static string s_CotvIOSystem    = "Virtual\\MDD_Virtual_IoSystem_1.0";
        private static string s_SubtypeIOSystem = "BusSystem.IOSystem";

        /// <summary>
        /// Creates an IO-System from the given IO-Controller.
        /// </summary>
        /// <param name="ioController">IO-Controller for which an IO-System will be created</param>
        /// <returns>The new created IOSystem</returns>
        internal static IConfigBase CreateIOSystem(IConfigBase ioController)
        {
            if (ioController == null)
            {
                throw new ArgumentNullException("ioController");
            }
            DlcVersion dlcVersion = new DlcVersion(11, 0, 0, 0);
            var facade = ioController.ConfigObject.HwcnBasicsFacade;
            IActionManager manager = facade.CreateCreateActionManager();
            var cotInfo = facade.HwcnMetaService.GetConfigObjectTypeInfo(s_CotIOSystem, dlcVersion);
            
            var data = facade.CreateCreateActionData();
            data.Init(facade.FeedbackService.DefaultContext);
            var action1 = data.AddItem(cotInfo, ioController);
            action1.SetInitialData(typeof(ICoreAttributes).FullName, "Subtype", s_SubtypeIOSystem);
            action1.SetInitialData(typeof(IBrowsingAttributes).FullName, "BrowsingParameters", 17L);

            // to determine and pass a PositionNumber, the related hardware item (ascociated via an attribute Links/Resources) can be specified as further Custom parameter 
            // but just in case the PN interfaces gets displayed before any further hardware exists there's no guarantee to succeed, and therefore omitting it at all is a valid mitigation 

            DlcVersion dlcVersionForIOController = new DlcVersion();
            var cotInfo_IOC = facade.HwcnMetaService.GetConfigObjectTypeInfo(s_CotvIOSystem, dlcVersionForIOController);
            IConfigObjectCollection Connect_To_Interface_Submodule = ioController.LinkAccess.GetLinkedObjects((int)ConfigDeviceItemData.DeviceItems, cotInfo_IOC);

            // Only the last linked interface submodule found is kept; with none linked, no
            // PositionNumber is passed and the virtual IO-system management call below is skipped.
            IConfigBase interfaceSubmodule = null;
            foreach (Object linked in Connect_To_Interface_Submodule)
            {
                interfaceSubmodule = (IConfigBase)linked;
            }
            if (interfaceSubmodule != null)
            {
                int positionNumber = AttributeUtilities.GetPositionNumber(interfaceSubmodule);
            
                action1.CustomArguments.Add("PositionNumber", positionNumber);
            }

            // The display name is passed as a custom argument of the create action, not as initial
            // attribute data.
            action1.CustomArguments.Add("Name", "PROFINET IO-System");
            manager.Execute(data);

            // Any return code other than Ok, including Canceled, is turned into an exception, so
            // callers never receive a null IO-system from a failed action.
            if (data.ReturnCode != ActionReturnCode.Ok)
            {
                throw new PNFunctionsException("CreateIOSystem():  IOSystem could not be created.");
            }

            //determine master node
            IConfigBase node = ioController.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);
            UpdateMasterNode(node);

            // ManageVirtualIoSystem is called on the parent node only when a virtual IO-system
            // submodule was found earlier; the same null check guards both uses.
            if (interfaceSubmodule != null)
            {
                IMethodData connectToInterfaceSubModuleData = node.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                connectToInterfaceSubModuleData.Name = "ManageVirtualIoSystem";
                node.BaseActions.CallMethod(connectToInterfaceSubModuleData);
            }

            // Null-conditional access keeps the logging from throwing when the action produced no
            // target or the interface has no head device; the ids are then logged as null.
            string projId = IoSystemLinkEventSource.Log.GetProjectId(action1.Target?.CoreObject);
            IoSystemLinkEventSource.Log.CreateIoSystemWithIoControllerLink(action1.Target?.CoreObject?.Id.ToString(), PnNavigationUtility.GetHeadDeviceOfInterface(node)?.CoreObject?.Id.ToString(), projId);

            return action1.Target;
        }

        /// <summary>
        /// Update master node for IOSystem edges.
        /// </summary>
        /// <param name="interfaceSubmodule">one edge of the IOSystem topology</param>
        internal static void UpdateMasterNode(IConfigBase interfaceSubmodule)
        {
            var facade = interfaceSubmodule.ConfigObject.HwcnBasicsFacade;
            IConfigBase node = PnNavigationUtility.GetPNNode(interfaceSubmodule);
            if (node != null)
            {
                var md = facade.CreateMethodData();
                md.Name = "UpdateMaster";
                node.BaseActions.CallMethod(md);
            }
        }
        
        /// <summary>
        /// Gets the ConfigObject type of the IOController.
        /// </summary>
        /// <param name="interfaceSubmodule"></param>
        /// <returns></returns>
        static string GetIOControllerConfigObjectType(IConfigBase interfaceSubmodule)
        {
            IMethodData ioControllerTypeData = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            ioControllerTypeData.Name = "GetIOControllerConfigObjectType";
            
            // Falls back to the plain PROFINET IO-controller type when the submodule does not
            // handle the method; if it does handle it but returns a non-string, the result is
            // null.
            if (interfaceSubmodule.BaseActions.CallMethod(ioControllerTypeData))
            {
                return ioControllerTypeData.ReturnValue as string;
            }
            return s_CotIOController;

        }


        /// <summary>
        /// Create an IOController for the given Interface- or Port-Subslot.
        /// </summary>
        /// <param name="interfaceSubmodule">Target InterfaceSubmodule or PortSubmodule</param>
        /// <param name="actionMode"></param>
        /// <returns>The new created IOController</returns>
        internal static IConfigBase CreateIOController(IConfigBase interfaceSubmodule, ActionModes actionMode)
        {
            DlcVersion dlcVersion = new DlcVersion(11, 0, 0, 0);
            var facade = interfaceSubmodule.ConfigObject.HwcnBasicsFacade;
            IActionManager manager = facade.CreateCreateActionManager();
            // The config object type is asked from the submodule, so a submodule can supply its
            // own controller type instead of the default.
            var cotInfo = facade.HwcnMetaService.GetConfigObjectTypeInfo(GetIOControllerConfigObjectType(interfaceSubmodule), dlcVersion);

            var data = facade.CreateCreateActionData();
            data.Init(facade.FeedbackService.DefaultContext);
            // The caller's action mode is applied before the item is added, so the whole create
            // action runs in that mode.
            data.ActionMode = actionMode;
            var action1 = data.AddItem(cotInfo, interfaceSubmodule);
            action1.SetInitialData(typeof(ICoreAttributes).FullName, "Name", s_CotIOController);
            action1.SetInitialData(typeof(IDeviceItemData).FullName, "DeviceItemType", 1114112L);
            action1.SetInitialData(typeof(ICoreAttributes).FullName, "Subtype", s_SubtypeIOController);
            // A position number of -1 is passed for both controllers and devices created here.
            action1.SetInitialData(typeof(IDeviceItemData).FullName, "PositionNumber", -1);
            action1.SetInitialData(typeof(IDeviceItemData).FullName, "UICapabilities", 0L);
            action1.SetInitialData(typeof(IBrowsingAttributes).FullName, "BrowsingParameters", 1L);

            manager.Execute(data);

            if (data.ReturnCode != ActionReturnCode.Ok)
            {
                throw new PNFunctionsException("CreateIOController():  IOController could not be created.");
            }

            return action1.Target;
        }

        /// <summary>
        /// Create an IODevive for the given Interface- or Port-Subslot.
        /// </summary>
        /// <param name="interfaceSubmodule">Target InterfaceSubmodule or PortSubmodule</param>
        /// <param name="typeInfoIODevice">meta-configuration of the IODevice</param>
        /// <param name="createAsLink"></param>
        /// <returns>The new created IODevice</returns>
        internal static IConfigBase CreateIODevice(IConfigBase interfaceSubmodule, IConfigObjectTypeInfo typeInfoIODevice, bool createAsLink)
        {
            // A null type info or the plain PROFINET device type is replaced by the type chosen
            // for the interface, so a shared-device-capable interface gets the module-data device
            // type instead.
            if (typeInfoIODevice == null || typeInfoIODevice.Name == s_CotIODevice)
            {
                typeInfoIODevice = CreateTypeInfo(interfaceSubmodule);
            }

            // The count is read before the new device is created, so with 2 existing devices the
            // new one is named IODevice_PROFINET_2; the first one keeps the bare name. Names can
            // repeat after a deletion, because only the count is used.
            int ioDeviceCount = NavigationUtilities.GetIODevices(interfaceSubmodule.CoreObject).Count;
            var facade = interfaceSubmodule.ConfigObject.HwcnBasicsFacade;
            IActionManager manager = facade.CreateCreateActionManager();
            var data = facade.CreateCreateActionData();
            data.Init(facade.FeedbackService.DefaultContext);
            var action1 = data.AddItem(typeInfoIODevice, interfaceSubmodule);
            if (ioDeviceCount > 0)
            {
                action1.SetInitialData(typeof(ICoreAttributes).FullName, "Name", s_CotIODevice + "_" + ioDeviceCount);
                // DeviceItemFeatures is set only for the second and later devices; the first
                // device keeps the type's default.
                action1.SetInitialData(typeof(IDeviceItemData).FullName, "DeviceItemFeatures", 65536L);
            }
            else
            {
                action1.SetInitialData(typeof(ICoreAttributes).FullName, "Name", s_CotIODevice);
            }

            action1.SetInitialData(typeof(ICoreAttributes).FullName, "Subtype", s_SubtypeIODevice);
            action1.SetInitialData(typeof(IDeviceItemData).FullName, "DeviceItemType", 65536L);
            action1.SetInitialData(typeof(IDeviceItemData).FullName, "PositionNumber", -1);
            action1.SetInitialData(typeof(IDeviceItemData).FullName, "UICapabilities", 0L);
            // createAsLink selects the browsing parameters 2097153 instead of 1; the same two
            // values are used by the core-object path below.
            if (createAsLink)
            {
                action1.SetInitialData(typeof(IBrowsingAttributes).FullName, "BrowsingParameters", 2097153L);
            }
            else
            {
                action1.SetInitialData(typeof(IBrowsingAttributes).FullName, "BrowsingParameters", 1L);
            }

            var attrAcess = new AttributeAccessCode();
            // Station number and update time mode are copied from the upload helper attributes
            // only when they exist on the submodule; the access code is reset in between, so a
            // failed first read does not block the second.
            var pnstationNumber = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute("PnStationNumberForIDeviceUpload", attrAcess, -1);
            if (attrAcess.IsOkay)
            {
                action1.SetInitialData(typeof(IPersistentExpandoData).FullName, "PnStationNumber", pnstationNumber);
            }
            attrAcess.Reset();
            var updateTimeMode = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeModeForIDeviceUpload", attrAcess, 0);
            if (attrAcess.IsOkay)
            {
                action1.SetInitialData(typeof(IPersistentExpandoData).FullName, "PnUpdateTimeMode", updateTimeMode);
            }


            // LAddressCapabilities is preset to 1 only for the module-data device type on a
            // shared-device-capable interface.
            if (typeInfoIODevice.Name == s_CotIODevicePISD && DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule.ConfigObject).IsSharedIDeviceCapable)
            {
                //should have brought latest data to IODevice Attribute LAddressCapabilities with min LAddr =1;
                action1.SetInitialData(typeof(IPersistentExpandoData).FullName, "LAddressCapabilities", 1ul);
            }

            manager.Execute(data);
            if (data.ReturnCode != ActionReturnCode.Ok)
            {
                // The message names CreateIOController although the failing step creates an
                // IODevice.
                throw new PNFunctionsException("CreateIOController():  IODevice could not be created.");
            }

            // The not-assigned link is created only when the action produced a target; the target
            // is returned even when it is null.
            if (action1.Target != null)
            {
                //update the interface where the IODevice is connected/linked to
                Utility.CreateNotAssignedLink(action1.Target);
            }

            return action1.Target;
        }


        /// <summary>
        /// Create an IODevive for the given Interface- or Port-Subslot.
        /// </summary>
        /// <param name="interfaceSubmodule">Target InterfaceSubmodule or PortSubmodule</param>
        /// <param name="deviceConfigObjectType">The config object type name to specify which Device Type Object should be created.</param>
        /// <param name="createAsLink"></param>
        /// <returns>The new created IODevice</returns>
        internal static IConfigBase CreateIODevice(IConfigBase interfaceSubmodule, bool createAsLink, string deviceConfigObjectType = null)
        {
            IConfigObjectTypeInfo typeInfoIODevice = null;
            // Only a type other than the plain PROFINET device type is used as given; null or the
            // plain type goes through the interface-based type choice.
            if (deviceConfigObjectType != null && deviceConfigObjectType != s_CotIODevice)
            {
                typeInfoIODevice = CreateTypeInfo(interfaceSubmodule, deviceConfigObjectType);
            }
            else
            {
                typeInfoIODevice = CreateTypeInfo(interfaceSubmodule);
            }

            return CreateIODevice(interfaceSubmodule, typeInfoIODevice, createAsLink);
        }

        private static IConfigObjectTypeInfo CreateTypeInfo(IConfigBase interfaceSubmodule, string deviceConfigObjectType = null)
        {
            // An explicit type wins; otherwise the type is chosen from the interface's
            // shared-device capability.
            string typeOfIODevice = deviceConfigObjectType??DetermineTypeOFIODevice(interfaceSubmodule);

            return interfaceSubmodule.ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(typeOfIODevice, new DlcVersion());
        }

        private static string DetermineTypeOFIODevice(IConfigBase interfaceSubmodule)
        {
            if (IntegratedSharedIAndIoDeviceService.IsIntegratedSharedDeviceCapable(interfaceSubmodule.ConfigObject.CoreObject))
            {
                return s_CotIODevicePISD; //for i-device PN should be default 
            }
            return s_CotIODevice;
        }

        /// <summary>
        /// Creates a new IODevice instance and returns a core object of the IODevice
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="map">Map of configobject attributes used to create the attributecontainer</param>
        /// <param name="deviceConfigObjectType"></param>
        /// <param name="createAsLink">True if the created IO Device should be a link</param>
        /// <param name="facade">HW Basics facade</param>
        /// <returns>The created core object</returns>
        internal static ICoreObject CreateIoDevice(ICoreObject parent, ICompositeAttributeMap map, IHwcnBasicsFacade facade, string deviceConfigObjectType = null, bool createAsLink = false)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (map == null)
            {
                throw new ArgumentNullException("map");
            }

            if (facade == null)
            {
                throw new ArgumentNullException("facade");
            }

            string cotVersion = null;
            string cotFullTypeName = null;
            if (!IntegratedSharedIAndIoDeviceService.IsIntegratedSharedDeviceCapable(parent))
            {
                cotVersion = "11.0.0.0";
                cotFullTypeName = "Siemens.Welrator.HwConfiguration.Model.DeviceItemData";
            }
            else
            {
                cotVersion = "14.0.0.0";
                cotFullTypeName = "Siemens.Welrator.HwConfiguration.IODeviceModule.Model.IODeviceModuleData";
                if (deviceConfigObjectType == null || deviceConfigObjectType.Equals(s_CotIODevice))
                {
                    deviceConfigObjectType =
                        s_CotIODevicePISD;//for i-device PN should be default
                }
            }

            CreateParams createParams = new CreateParams();
            // The initializer is built before the instance is created, so the name count counts
            // only the devices that already exist; for non-capable parents a null type falls back
            // to the plain PROFINET device type.
            createParams.Initializer = GetCreateParamsInitializer(parent, cotVersion, map, deviceConfigObjectType??s_CotIODevice  , createAsLink);
            // A non-transient instance is requested so the device is stored with the project.
            createParams.Transient = false;
            return CreateInstanceOfType(cotFullTypeName, parent, createParams, facade);
        }

        /// <summary>
        /// Gets a dictionary for the parent object with the following entries: 
        /// - CoreAttributeData: To set name and subtype
        /// - ConfigBaseData:    The type information with the map of configobject attributes
        /// - DeviceItemData:    To set the IO device required attributes (e.g. device item type = IO device)
        /// - Browsing attributes: To set browsing parameters/flags
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="cotVersion"></param>
        /// <param name="map"></param>
        /// <param name="deviceConfigObjectType"></param>
        /// <param name="createAsLink"></param>
        /// <returns>Returns the dictionary with initializer</returns>
        private static IDictionary<string, IDictionary<string, object>> GetCreateParamsInitializer(ICoreObject parent, string cotVersion, ICompositeAttributeMap map, string deviceConfigObjectType, bool createAsLink)
        {
            // The initializer is keyed by attribute set (the full name of its attribute interface),
            // with one nested name-to-value dictionary per set.
            var initializer = new Dictionary<string, IDictionary<string, object>>();
            initializer.Add(typeof(ICoreAttributes).FullName, ToAttributeValues(GetCoreAttributeDataInitializer(parent)));
            initializer.Add(typeof(IConfigBaseData).FullName, ToAttributeValues(GetConfigBaseDataInitializer(cotVersion, map, deviceConfigObjectType)));
            initializer.Add(typeof(IDeviceItemData).FullName, ToAttributeValues(GetDeviceItemDataInitializer()));
            initializer.Add(typeof(IBrowsingAttributes).FullName, ToAttributeValues(GetBrowsingAttributesInitializer(createAsLink)));
            return initializer;
        }

        /// <summary>The attribute values of one attribute set, by attribute name.</summary>
        private static IDictionary<string, object> ToAttributeValues(IDictionary values)
        {
            var result = new Dictionary<string, object>();
            foreach (DictionaryEntry entry in values)
            {
                result[(string)entry.Key] = entry.Value;
            }
            return result;
        }

        /// <summary>
        /// Returns the Core attribute data (name and subtype) initializer
        /// </summary>
        /// <param name="parent">The parent to get the number of existing IO devices</param>
        /// <returns>The core attribute data initializer</returns>
        private static IDictionary GetCoreAttributeDataInitializer(ICoreObject parent)
        {
            int ioDeviceCount = NavigationUtilities.GetIODevices(parent).Count;
            IDictionary dictionary = new HybridDictionary();
            if (ioDeviceCount > 0)
            {
                dictionary.Add("Name", s_CotIODevice + "_" + ioDeviceCount);
            }
            else
            {
                dictionary.Add("Name", s_CotIODevice);
            }

            dictionary.Add("Subtype", s_SubtypeIODevice);
            return dictionary;
        }

        /// <summary>
        /// Gets the configbase data (including the o.g. additionalinfos) initializer
        /// </summary>
        /// <param name="cotVersion">The version to use for creating the IO device</param>
        /// <param name="map">The map of configobject attributes to use for the IO device</param>
        /// <param name="deviceConfigObjectType">The COT to use for creating the IO device</param>
        /// <returns>The configbase data (including the o.g. additionalinfos) initializer</returns>
        private static IDictionary GetConfigBaseDataInitializer(string cotVersion, ICompositeAttributeMap map, string deviceConfigObjectType)
        {
            HybridDictionary dictionary = new HybridDictionary();
            dictionary.Add("ConfigObjectTypeName", deviceConfigObjectType);
            dictionary.Add("ConfigObjectTypeVersion", cotVersion);
            // The attribute map is converted to core data and stored under AdditionalInfos of the
            // config base data.
            dictionary.Add(s_AdditionalInfos, map.ToCoreData());
            return dictionary;
        }

        /// <summary>
        /// Returns the device Item specific attribute data initializer containing Device item type,
        /// position number, UI Capabilities, and device item features
        /// </summary>
        /// <returns>The device item specific attribute data initializer</returns>
        private static IDictionary GetDeviceItemDataInitializer()
        {
            HybridDictionary dictionary = new HybridDictionary();
            dictionary.Add("DeviceItemType", 65536L);
            dictionary.Add("PositionNumber", -1);
            dictionary.Add("UICapabilities", 0L);
            // Unlike the action-based creation, DeviceItemFeatures is always set here, also for
            // the first device.
            dictionary.Add("DeviceItemFeatures", 65536L);
            return dictionary;
        }

        /// <summary>
        /// Gets the browsing attributes/flags for the  creation of the IO device
        /// </summary>
        /// <param name="createAsLink">If true then flag AllowLink will be set</param>
        /// <returns>The Browsing attribute initializer</returns>
        private static IDictionary GetBrowsingAttributesInitializer(bool createAsLink)
        {
            HybridDictionary dictionary = new HybridDictionary();
            if (createAsLink)
            {
                dictionary.Add("BrowsingParameters", 2097153L);
            }
            else
            {
                dictionary.Add("BrowsingParameters", 1L);
            }

            return dictionary;
        }

        private static ICoreObject CreateInstanceOfType(string fullTypeName, ICoreObject parent, ICreateParams createParams, IHwcnBasicsFacade facade)
        {
            // Returns null without creating anything when the type name is not known to the
            // parent's meta context.
            IObjectTypeInfo info = parent.Context.Meta.GetObjectType(fullTypeName);
            ICoreObject ioDevice = info != null ? parent.Context.CreateObject(info.Id, parent, createParams) : null;
            if (ioDevice != null)
            {
                //update the interface where the IODevice is connected/linked to.
                Utility.CreateNotAssignedLink(ioDevice, facade);
            }

            return ioDevice;
        }
        
        /// <summary>
        /// Initializes the node (IODeviceProfinet) with default attributes
        /// </summary>
        /// <param name="ioDevice">The node to be initialized</param>
        /// <param name="basicsFacade">Facade</param>
        internal static void InitPersistentAttributes(ICoreObject ioDevice, IHwcnBasicsFacade basicsFacade)
        {
            string attrClass = "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData";

            // Falls back to 2 when the parent type defines no operating mode; any nonzero mode
            // marks the device as a slave type.
            PnIoOperatingMode operatingMode = (PnIoOperatingMode)AttributeUtilities.GetTypeAttribute<uint>(basicsFacade.HwcnMetaService, ioDevice.GetParent(), "PnIoOperatingMode", 2);

            CoreAttributeAccess.AddAttribute<bool>(ioDevice, "IsSlaveType", attrClass, operatingMode != 0, false);
            CoreAttributeAccess.AddAttribute<int>(ioDevice, "PnStationNumber", attrClass, 0, false);
            CoreAttributeAccess.AddAttribute<long>(ioDevice, "PnIoDeviceLocalReductionRatio", attrClass, 1, false);
            CoreAttributeAccess.AddAttribute<byte>(ioDevice, "PnIrtSyncRole", attrClass, (byte)0, false);
            CoreAttributeAccess.AddAttribute<byte>(ioDevice, "PnUpdateTimeMode", attrClass, (byte)0, false);
            CoreAttributeAccess.AddAttribute<long>(ioDevice, "PnIoWatchdogFactor", attrClass, 3, false);
            CoreAttributeAccess.AddAttribute<long>(ioDevice, "PnIoFrameClass", attrClass, 1, false);
            CoreAttributeAccess.AddAttribute<long>(ioDevice, "PnIoUserAdjustedUpdTime", attrClass, 32, false);
            CoreAttributeAccess.AddAttribute<long>(ioDevice, "PnIoSdbUpdateTime", attrClass, 0, false);            
        }

        /// <summary>
        /// Per-device attribute names; PnIrtMrpdRedundancyLevel is listed here but is not added by
        /// InitPersistentAttributes.
        /// </summary>
        internal static IReadOnlyCollection<string> IODeviceSlcAttributes { get; } = new List<string>()
        {
            "PnIoDeviceLocalReductionRatio",
            "PnIoFrameClass",
            "PnIoSdbUpdateTime",
            "PnIoUserAdjustedUpdTime",
            "PnIoWatchdogFactor",
            "PnIrtSyncRole",
            "PnUpdateTimeMode",
            "PnStationNumber",
            "PnIrtMrpdRedundancyLevel"
        }.AsReadOnly();

        /// <summary>
        /// Deletes the given object that normally had been created too
        /// </summary>
        /// <param name="obj">The object to delete!</param>
        /// <returns>False only in the rare case of error - ie. because of perhaps any invalid action.Otherwise is True</returns>
        internal static bool DeleteObject(this IConfigBase obj)
        {
            if (obj == null)
            {
                // A null object counts as a failed deletion, so callers may pass the result of a
                // failed creation.
                return false;//perhaps it is failing because normally this method is triggered by an incorrectly created object 
            }

            IActionData actionData = obj.HwcnBasicsFacade.CreateActionData();
            actionData.Init(obj.HwcnBasicsFacade.FeedbackService.DefaultContext);
            actionData.AddObject(obj.CoreObject);

            obj.HwcnBasicsFacade.CreateDeleteActionManager().Execute(actionData);

            // Only Failed is reported as false; Ok and Canceled both return true.
            return (actionData.ReturnCode != ActionReturnCode.Failed); //..just in case ActionReturnCode.Canceled (which maybe never occures) we are still returning True 
        }

        internal static void PurgeIoConnectorFromConnectorsCollection(this IConfigBase iterfaceDeviceItem, IConfigBase ioConnector)
        {
            DeviceItemType itemType = DeviceItemType.Get(ioConnector);
            // Only connectors whose device item type is IO-controller/device are removed; other
            // items and items without a type are left alone.
            if(itemType == null || !itemType.IOControllerDevice)
            {
                return;
            }

            IMethodData md = iterfaceDeviceItem.HwcnBasicsFacade.CreateMethodData();
            md.Name = "GetConnectors";
            // Removal works on the collection returned by GetConnectors, so it affects the
            // interface only if that collection is live.
            if (iterfaceDeviceItem.BaseActions.CallMethod(md))
            {
                IConfigLinkCollection connectors = (IConfigLinkCollection)md.ReturnValue;

                if (connectors != null && connectors.Count > 0)
                {
                    if (connectors.Contains(ioConnector))
                    {
                        connectors.Remove(ioConnector);
                    }
                }
            }
        }

        /// <summary>
        /// Create an MRP Instance for the given IRT Interface.
        /// </summary>
        /// <param name="parentIf">IRT Interface to which the MRP Instance will be added as a child.</param>
        /// <param name="instanceNumber">Instance Number of the MRP Instance.</param>
        /// <returns>The new created MRP Instance.</returns>
        internal static IConfigBase CreateMRPInstance(IConfigBase parentIf, int instanceNumber)
        {
            if (parentIf == null)
            {
                throw new ArgumentNullException("parentIf");
            }

            DlcVersion dlcVersion = new DlcVersion(14, 0, 0, 0);
            var facade = parentIf.ConfigObject.HwcnBasicsFacade;
            IActionManager manager = facade.CreateCreateActionManager();

            var cotInfo = facade.HwcnMetaService.GetConfigObjectTypeInfo(s_CotDomainInstance, dlcVersion);
            if (cotInfo == null)
            {
                return null;
            }
            var data = facade.CreateCreateActionData();
            data.Init(facade.FeedbackService.DefaultContext);
            var action1 = data.AddItem(cotInfo, parentIf);
            // The name is built from the instance number, for example MRPInstance_2; role and
            // diagnostics start as 0 and false.
            action1.SetInitialData(typeof(ICoreAttributes).FullName, "Name", $"MRPInstance_{instanceNumber}");
            action1.SetInitialData(typeof(IPersistentExpandoData).FullName, "PnInstanceNumber", instanceNumber);
            action1.SetInitialData(typeof(IPersistentExpandoData).FullName, "PnInstanceMrpRole", 0u);
            action1.SetInitialData(typeof(IPersistentExpandoData).FullName, "PnInstanceDiagnostics", false);
            manager.Execute(data);

            if (data.ReturnCode != ActionReturnCode.Ok)
            {
                throw new PNFunctionsException("CreateMRPInstance():  MRPInstance could not be created.");
            }

            return action1.Target;
        }
    }
}
