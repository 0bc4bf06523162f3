/*
 * Exposes the RT class, sync role and sync domain data of a decentral PROFINET interface submodule
 * as registered business-logic properties. Most lookups go through a wrapped decentral IO
 * interface helper. That helper is created in the constructor, released in Dispose, and supplies
 * the IO device, interface submodule, sync domain, ACF sync domain and controller submodule.
 * Setting the RT class writes a frame class on the IO device, logs the change, increases the sync
 * domain's SLC counters and then adjusts the sync role to fit the new class. Setting a sync role
 * either assigns the interface as sync master in the domain or writes the role attribute on the
 * device. Change listeners for frame class and sync role are attached to the IO device rather than
 * to this service's own object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers;
using Siemens.Welrator.HwConfiguration.PNFunctions.DirectKeysProcessing;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.Logging;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.BLServices
{
    /// <summary>
    /// Provides business logic operation to be used by gui controls PnGeneralItfId etc. for decentral Profinet interface submodule.
    /// </summary>
    class PnIrtIFDecentralBL : BLServiceBase
    {
        #region Properties

        /// <summary>
        /// Wrapped <see cref="PnIOIFDecentralBL" /> member for managing the reference counting.
        /// </summary>
        IPnIOIFDecentralBLWrapper m_pnIOIFDecentralBL;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the instance of <see cref="PnIrtIFDecentralBL"/>.
        /// </summary>
        /// <param name="blServiceName">Name of the BLService</param>
        /// <param name="interfaceSubmodule">Configuration object.</param>
        protected PnIrtIFDecentralBL(string blServiceName, IConfigBase interfaceSubmodule) :
            base(blServiceName, interfaceSubmodule)
        {
            // The wrapper is built from ConfigObject, which exists only after the base constructor
            // has run. The IO-device listeners and every getter below depend on it.
            m_pnIOIFDecentralBL = PnIOIFDecentralBLWrapperFactory.Create(this.ConfigObject);
        }

        /// <summary>
        /// Creates the instance of <see cref="PnIrtIFDecentralBL"/>.
        /// </summary>
        /// <param name="blServiceName">Name of the BLService</param>
        /// <param name="interfaceSubmodule">Core Configuration object.</param>
        protected PnIrtIFDecentralBL(string blServiceName, ICoreObject interfaceSubmodule) :
            base(blServiceName, interfaceSubmodule)
        {
            // Same setup as the other constructor. ConfigObject here is the one the base derived
            // from the core object.
            m_pnIOIFDecentralBL = PnIOIFDecentralBLWrapperFactory.Create(this.ConfigObject);
        }

        /// <summary>
        /// PnIoFrameClass and PnIrtSyncRole are written on the IO device (see SetRTClass and
        /// SetSyncRole), so their listeners go to the wrapper's IO device. Every other attribute
        /// name uses the base default target.
        /// </summary>
        public override void AddAttributeChangedEventListener(string attributeName, ConfigObjectEventHandler callback)
        {
            if (attributeName == "PnIoFrameClass" || attributeName == "PnIrtSyncRole")
                // Add eventhandler explicitely for PNIO device, because of AttributeChangedEvents will be called
                base.AddAttributeChangedEventListener(attributeName, callback, m_pnIOIFDecentralBL.IODevice);
            else
                base.AddAttributeChangedEventListener(attributeName, callback);
        }

        /// <summary>
        /// Must route exactly as AddAttributeChangedEventListener does. Otherwise a device-side
        /// handler would be removed from the wrong object and stay attached.
        /// </summary>
        public override void RemoveAttributeChangedEventListener(string attributeName, ConfigObjectEventHandler callback)
        {
            if (attributeName == "PnIoFrameClass" || attributeName == "PnIrtSyncRole")
                // Remove eventhandler explicitely for PNIO device, because of AttributeChangedEvents will be called
                base.RemoveAttributeChangedEventListener(attributeName, callback, m_pnIOIFDecentralBL.IODevice);
            else
                base.RemoveAttributeChangedEventListener(attributeName, callback);
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Register the BLProperty.
        /// </summary>
        /// <param name="blPropertyName">Name of the BLProperty to be registered.</param>
        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            // A property is registered only when its name is requested, and names without a case
            // are ignored. Only RtClass and SyncRole get setters; all other properties are
            // read-only getters.
            switch (blPropertyName)
            {
                case "RtClass":
                    // RtClass is the only property with a validator. ValidateRtClassBLP returns an
                    // RTClassBLPCheck for the requested byte value.
                    this.BehaviorManager.RegisterBLProperty<byte, PnIrtIFDecentralBLC.RTClassBLPCheck>(
                        "RtClass",
                        ValidateRtClassBLP,
                        GetRTClassBLP,
                        SetRTClassBLP);
                    break;
                case "SyncRole":
                    this.BehaviorManager.RegisterBLProperty<byte>(
                        "SyncRole",
                        GetSyncRoleBLP,
                        SetSyncRoleBLP);
                    break;
                case "SyncDomainName":
                    this.BehaviorManager.RegisterBLProperty<string>(
                        "SyncDomainName",
                        GetSyncDomainNameBLP);
                    break;
                case "AcfSyncDomain":
                    this.BehaviorManager.RegisterBLProperty<IAcfSyncDomain>(
                        "AcfSyncDomain",
                        GetAcfSyncDomainBLP);
                    break;
                case "IsMrpSupported":
                    this.BehaviorManager.RegisterBLProperty<bool>(
                        "IsMrpSupported",
                        IsMrpSupportedBLP);
                    break;
                case "IsIrtNotSupported":
                    this.BehaviorManager.RegisterBLProperty<bool>(
                        "IsIrtNotSupported",
                        IsIrtNotSupportedBLP);
                    break;
                case "PnPdevParametrizationDecentral":
                    this.BehaviorManager.RegisterBLProperty<bool>(
                        "PnPdevParametrizationDecentral",
                        GetPnPdevParametrizationDecentralBLP);
                    break;
                case "SyncMasterOfDomain":
                    this.BehaviorManager.RegisterBLProperty<IConfigBase>(
                        "SyncMasterOfDomain",
                        GetSyncMasterOfDomainBLP);
                    break;
                case "SyncRolesList":
                    this.BehaviorManager.RegisterBLProperty<List<NamedValue>>(
                        "SyncRolesList",
                        GetSyncRolesListBLP);
                    break;
                case "GetSyncDomain":
                    this.BehaviorManager.RegisterBLProperty<IConfigBase>(
                        "GetSyncDomain",
                        GetSyncDomainBLP);
                    break;
                case "NumberOfSyncDomain":
                    this.BehaviorManager.RegisterBLProperty<int>(
                        "NumberOfSyncDomain",
                        GetNumberOfSyncDomainBLP);
                    break;
                case "NameOfIF":
                    this.BehaviorManager.RegisterBLProperty<string>("NameOfIF",
                        GetNameOfIFBLP);
                    break;
                case "Subnet":
                    this.BehaviorManager.RegisterBLProperty<ICoreObject>(
                        "Subnet",
                        GetSubnetBLP);
                    break;
            }
        }

        /// <summary>
        /// Register the event handlers.
        /// </summary>
        protected override void RegisterEventHandlers()
        {
            // Add eventhandler explicitely for PNIO device, because of AttributeChangedEvents will be called
            AddAttributeChangedEventListener("PnIoFrameClass", OnIoFrameClassChanged, m_pnIOIFDecentralBL.IODevice);
            // Both handlers are attached to the IO device, matching the attribute routing in
            // AddAttributeChangedEventListener.
            AddAttributeChangedEventListener("PnIrtSyncRole", OnSyncRoleChanged, m_pnIOIFDecentralBL.IODevice);
        }

        /// <summary>
        /// Unregister the event handlers.
        /// </summary>
        protected override void UnregisterEventHandlers()
        {
            // Removal targets the same IO device as registration, so the wrapper must still be set
            // here. Dispose releases it only after base.Dispose has run.
            RemoveAttributeChangedEventListener("PnIoFrameClass", OnIoFrameClassChanged, m_pnIOIFDecentralBL.IODevice);
            RemoveAttributeChangedEventListener("PnIrtSyncRole", OnSyncRoleChanged, m_pnIOIFDecentralBL.IODevice);
        }

        /// <summary>
        /// Called when [linked BLService registration request].
        /// </summary>
        /// <param name="linkedBLServiceKey">The linked BLService key.</param>
        /// <param name="linkedBLServiceName">Name of the linked BLService.</param>
        protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
        {
        }
        #endregion //Override methods

        #region Methods

        /// <summary>
        /// Dispose the instace. This method calls the finalizer of inherated classes.
        /// </summary>
        /// <param name="disposing">True if disposing is from <see cref="IDisposable"/>, which suppresses also the finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            // The base is disposed first and the wrapper afterwards. Nulling the field makes a
            // repeated Dispose call skip the wrapper.
            base.Dispose(disposing);

            if (m_pnIOIFDecentralBL != null)
            {
                m_pnIOIFDecentralBL.Dispose();
                m_pnIOIFDecentralBL = null;
            }
        }

        /// <summary>
        /// Called when [IO frame class changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Welrator.HwConfiguration.Basics.Basics.ConfigObjectEventArgs"/> instance containing the event data.</param>
        void OnIoFrameClassChanged(object sender, ConfigObjectEventArgs e)
        {
            // Only frame class changes replayed by undo trigger the cycle-time and SLC sequence
            // here; ordinary edits are ignored by this handler.
            if (e.CreatedDuringUndo)
            {
                m_pnIOIFDecentralBL.ExecuteCytatoAndSlcSequence(true);
            }
        }

        /// <summary>
        /// Called when [sync role changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Welrator.HwConfiguration.Basics.Basics.ConfigObjectEventArgs"/> instance containing the event data.</param>
        void OnSyncRoleChanged(object sender, ConfigObjectEventArgs e)
        {
            // This is the opposite of the frame class handler. Undo-replayed sync role changes are
            // skipped, and ordinary ones recompute the IO cycle variables.
            if (e.CreatedDuringUndo)
            {
                return;
            }

            m_pnIOIFDecentralBL.UpdateIoCycleVariables();
        }

        byte GetRTClassBLP(AttributeAccessCode code)
        {
            // The RT class is not stored as such; GetRTClass derives it from the sync protocols
            // and the adjusted sync role.
            return (byte)GetRTClass();
        }

        AttributeAccessCode SetRTClassBLP(byte rtClass)
        {
            // The old value and the logging context are captured before SetRTClass writes. This
            // lets the log show the transition. With no head device, the item id, order number and
            // name are all null.
            PnRtClass oldValue = GetRTClass();
            string projectId = PnInterfaceEventSource.Logger.GetProjectId(CoreObject);
            ICoreObject headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(CoreObject);
            string itemId = headDevice?.Id.ToString();
            IDeviceItemData deviceItemData = headDevice?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            string itemOrderNumber = deviceItemData?.OrderNumber;
            string itemName = deviceItemData?.InvariantTypeName;

            // The access code of the frame class write is the value returned. The codes of any
            // later sync role write are discarded.
            AttributeAccessCode accessCode = SetRTClass((PnRtClass)rtClass);

            if (oldValue != (PnRtClass)rtClass)
            {
                PnInterfaceEventSource.Logger.RtClassChanged(oldValue.ToString(), ((PnRtClass)rtClass).ToString(),
                    projectId, itemId, itemOrderNumber, itemName);
            }

            // The sync role is read after the frame class write, so the switch below compares
            // against the device's current adjusted role.
            PnIrtSyncRole currentSyncRole = PnAttributeUtility.GetAdjustedSyncRole(m_pnIOIFDecentralBL.IODevice);

            // SLC counters are increased only when a sync domain exists. The domain and the
            // submodule are identified by the hash codes of their core object ids.
            if (m_pnIOIFDecentralBL.SyncDomain != null)
            {
                //for ACF Counters
                AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(m_pnIOIFDecentralBL.SyncDomain.HwcnBasicsFacade.WorkingContext.DlcManager,
                    m_pnIOIFDecentralBL.SyncDomain.CoreObject.Id.GetHashCode(),
                    m_pnIOIFDecentralBL.InterfaceSubmodule.CoreObject.Id.GetHashCode(),
                    GuiltyPart.CommunicationInterfaceSubmodule,
                    DirtyActionType.ChangeAttribute);
            }

            switch ((PnRtClass)rtClass)
            {
                // RTClass1 allows no synchronisation, so any other current role is reset to
                // NoSync.
                case PnRtClass.RTClass1:
                    if (currentSyncRole != PnIrtSyncRole.NoSync)
                        SetSyncRole(PnIrtSyncRole.NoSync);
                    break;
                // A role other than NoSync is kept as it is. From NoSync, a central sync master is
                // ensured first, then SyncSlave is chosen if offered, otherwise the first listed
                // role. For example, a list of SyncMaster and SyncSlave gives SyncSlave, and a
                // list of only SyncMaster gives SyncMaster. An empty list makes First throw
                // InvalidOperationException.
                case PnRtClass.RTClass3:
                    if (currentSyncRole == PnIrtSyncRole.NoSync)
                    {
                        // Make sure that the link to sync domain is established
                        SetIrtSyncMaster();
                        // The list is built for the new class, so CollectSyncRoles leaves out
                        // NoSync. If IRT is not supported, GetSyncRolesList returns only NoSync
                        // and that becomes the chosen role.
                        List<int> syncRoles = GetSyncRolesList(
                            CoreObject.GetConfigObject(), (PnRtClass)rtClass).
                            Select(x => Convert.ToInt32(x.Value, CultureInfo.InvariantCulture)).ToList();
                        PnIrtSyncRole newSyncRole = syncRoles.Contains((int)PnIrtSyncRole.SyncSlave)
                            ? PnIrtSyncRole.SyncSlave : (PnIrtSyncRole)syncRoles.First();
                        SetSyncRole(newSyncRole);
                    }
                    break;
            }

            // Port medium and duplex values are rechecked once the frame class and sync role have
            // been settled.
            PortUtility.CheckMediumDuplexValues(ConfigObject);

            return accessCode;
        }

        byte GetSyncRoleBLP(AttributeAccessCode code)
        {
            // The adjusted sync role of the IO device is returned as its byte value.
            return (byte)PnAttributeUtility.GetAdjustedSyncRole(m_pnIOIFDecentralBL.IODevice);
        }

        AttributeAccessCode SetSyncRoleBLP(byte syncRole)
        {
            AttributeAccessCode ret = SetSyncRole((PnIrtSyncRole)syncRole);
            // Unlike the RT class setter, this always runs the cycle-time and SLC sequence,
            // whatever access code the role write returned.
            m_pnIOIFDecentralBL.ExecuteCytatoAndSlcSequence(true);

            return ret;
        }

        bool GetPnPdevParametrizationDecentralBLP(AttributeAccessCode code)
        {
            // The attribute is stored as uint and any non-zero value counts as true. If the
            // attribute cannot be read, the default 0 gives false.
            return m_pnIOIFDecentralBL.InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", code, 0u) != 0;
        }

        List<NamedValue> GetSyncRolesListBLP(AttributeAccessCode code)
        {
            PnRtClass rtClass = GetRTClass();
            // The offered roles depend on the current RT class. RTClass1 yields only NoSync, and
            // RTClass3 yields the master and slave roles.
            return GetSyncRolesList(m_pnIOIFDecentralBL.InterfaceSubmodule, rtClass);
        }

        IConfigBase GetSyncDomainBLP(AttributeAccessCode code)
        {
            return m_pnIOIFDecentralBL.SyncDomain;
        }

        IAcfSyncDomain GetAcfSyncDomainBLP(AttributeAccessCode code)
        {
            return m_pnIOIFDecentralBL.AcfSyncDomain;
        }

        bool IsMrpSupportedBLP(AttributeAccessCode code)
        {
            return m_pnIOIFDecentralBL.MrpSupported;
        }

        string GetSyncDomainNameBLP(AttributeAccessCode code)
        {
            // Without a sync domain the result is reported as an E1 access error with an empty
            // name.
            IConfigBase syncDomain = m_pnIOIFDecentralBL.SyncDomain;
            if (syncDomain == null)
            {
                code.Set(AttributeAccessCode.AccessCode.E1);
                return string.Empty;
            }

            // An empty string is the fallback when the domain's Name attribute cannot be read.
            return syncDomain.AttributeAccess.GetAnyAttribute<string>("Name", code, string.Empty);
        }

        string GetNameOfIFBLP(AttributeAccessCode code)
        {
            return AttributeUtilities.GetName(ConfigObject);
        }

        int GetNumberOfSyncDomainBLP(AttributeAccessCode code)
        {
            // Without a sync domain the result is an E1 access code and 0.
            IConfigBase syncDomain = m_pnIOIFDecentralBL.SyncDomain;

            if (syncDomain == null)
            {
                code.Set(AttributeAccessCode.AccessCode.E1);
                return 0;
            }

            string name = AttributeUtilities.GetName(syncDomain);
            // The domain number is resolved from the sync domain's name.
            return DomainManagementUtility.GetNumberOfDomain(syncDomain, name);
        }

        bool IsIrtNotSupportedBLP(AttributeAccessCode code)
        {
            ICollection<PnIrtSupportedSyncProtocols> commonSyncProtocols = AcfPnIOIFDecentral.GetCommonSyncProtocols(m_pnIOIFDecentralBL.InterfaceSubmodule);
            ICollection<PnIoFrameClass> frameClasses = AcfPnIOIFDecentral.GetCommonFrameClasses(m_pnIOIFDecentralBL.InterfaceSubmodule);

            // The result is true when IRT is missing from the common sync protocols, or when the
            // IO device does not support IRT with the common frame classes. Either failure alone
            // is enough.
            return !commonSyncProtocols.Contains(PnIrtSupportedSyncProtocols.Irt) || !Utility.IsIRTSupported(m_pnIOIFDecentralBL.IODevice, frameClasses);
        }

        IConfigBase GetSyncMasterOfDomainBLP(AttributeAccessCode code)
        {
            // The result is null when there is no ACF sync domain or the domain has no sync master
            // yet.
            return m_pnIOIFDecentralBL.AcfSyncDomain?.SyncMaster;
        }

        ICoreObject GetSubnetBLP(AttributeAccessCode code)
        {
            // Navigation goes from the interface to a network connector and then to its subnet. A
            // missing object at either step is reported as E1 with a null result.
            ICoreObject networkConnector = NavigationUtilities.GetNode(ConfigObject.HwcnBasicsFacade, ConfigObject.CoreObject, 3);
            if (networkConnector == null)
            {
                code.Set(AttributeAccessCode.AccessCode.E1);
                return null;
            }

            ICoreObject subnetworkInterface = NavigationUtilities.GetSubnet(networkConnector);
            if (subnetworkInterface == null)
            {
                code.Set(AttributeAccessCode.AccessCode.E1);
                return null;
            }

            return subnetworkInterface;
        }

        PnIrtIFDecentralBLC.RTClassBLPCheck ValidateRtClassBLP(byte rtClass)
        {
            // isProjectInterface becomes true in two cases. The first is an integrated shareable
            // device whose integrated access is unknown or outside the project. The second is any
            // other device whose shared access is ALLOWED.
            bool isProjectInterface = false;

            // For integrated shareable devices, the connector check runs first. A failing
            // connector rejects the request before the shared-access state is considered.
            if (IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(CoreObject))
            {
                // in integrated project all IO controllers will server the devices when no controller is assigned
                // so check IRT for all connectors ...
                PnIrtIFDecentralBLC.RTClassBLPCheck checkResult = CheckIrtForAllConnectors();

                if (checkResult != PnIrtIFDecentralBLC.RTClassBLPCheck.Okay)
                {
                    return checkResult;
                }

                // ... and find out whether the device is serving only non-integrated controllers (or permits none)
                SharedAccessResult accessIntegrated = SharedDeviceUtility.GetAccessIntegrated(CoreObject);

                if (accessIntegrated.IsUnknown || accessIntegrated.IsOutsideOfProject)
                {
                    isProjectInterface = true;
                }
            }
            else
            {
                // Non-integrated devices need only the shared IO assignment state.
                if (SharedDeviceUtility.GetSharedAccess(CoreObject) == SharedIoAssignment.ALLOWED)
                {
                    isProjectInterface = true;
                }
            }

            // Moved this from getter call of SyncRoleBLP to setter because of there the behavior was different for master and subscriptions.
            // By the master the RTClass of 1 returned always the value 'no sync', see OnChange() of SyncRoleBLP.
            // By subscription the method SetRTClassBLP() wasn't called from call of OnChange() of SyncRoleBLP 
            // and the combox SyncRole will filled with both values 'no sync' and 'SyncSlave'.
            if (isProjectInterface && rtClass != (byte)PnRtClass.RTClass1 && GetBLProperty<byte>("SyncRole").PropertyValue != (byte)PnIrtSyncRole.NoSync)
                return PnIrtIFDecentralBLC.RTClassBLPCheck.CurrentSyncRoleIsOther;

            // Reached when no rejection applied. For example, with shared access ALLOWED and the
            // current role SyncSlave, a request for RTClass3 is rejected as
            // CurrentSyncRoleIsOther, while a request for RTClass1 reaches this Okay.
            return PnIrtIFDecentralBLC.RTClassBLPCheck.Okay;
        }

        /// <summary>
        /// Checks that no connector with IRT is assigned to another interface than this one.
        /// </summary>
        PnIrtIFDecentralBLC.RTClassBLPCheck CheckIrtForAllConnectors()
        {
            // Each connector assigned to this interface submodule is checked. Connectors running
            // RTClass1 are skipped. An IRT connector whose assigned device items do not include
            // this submodule rejects the request, and no connectors at all gives Okay.
            foreach (ICoreObject connector in ProjectIntegratedSharedDeviceService.GetAssignedConnectors(m_pnIOIFDecentralBL.InterfaceSubmodule))
            {
                if (GetRTClass(connector.GetConfigObject()) == PnRtClass.RTClass1)
                    continue;

                // The collection is disposed after every iteration, including when the method
                // returns early from inside the block.
                using (ICoreObjectCollection assignedDeviceItems = NavigationUtilities.GetAssignedDeviceItems(connector))
                {
                    if (!assignedDeviceItems.Contains(m_pnIOIFDecentralBL.InterfaceSubmodule.CoreObject))
                        return PnIrtIFDecentralBLC.RTClassBLPCheck.CurrentSyncRoleIsOther;
                }
            }

            return PnIrtIFDecentralBLC.RTClassBLPCheck.Okay;
        }

        PnRtClass GetRTClass()
        {
            // The class is derived from the wrapper's IO device. CheckIrtForAllConnectors passes
            // each connector to the overload instead.
            return GetRTClass(m_pnIOIFDecentralBL.IODevice);
        }

        PnRtClass GetRTClass(IConfigBase connector)
        {
            // RTClass1 is the default. Only when the submodule's common sync protocols include Irt
            // does the connector's sync role decide: NoSync gives RTClass1 and any other role
            // gives RTClass3. No other class is ever returned.
            PnRtClass rtClass = PnRtClass.RTClass1;

            if (AcfPnIOIFDecentral.GetCommonSyncProtocols(m_pnIOIFDecentralBL.InterfaceSubmodule).Contains(PnIrtSupportedSyncProtocols.Irt))
            {
                rtClass = PnAttributeUtility.GetAdjustedSyncRole(connector) == PnIrtSyncRole.NoSync
                    ? PnRtClass.RTClass1 : PnRtClass.RTClass3;
            }

            return rtClass;
        }

        AttributeAccessCode SetRTClass(PnRtClass rtClass)
        {
            // The RT class is persisted only indirectly, as a frame class written to the IO
            // device's PnIoFrameClass attribute as a long.
            PnIoFrameClass frameClass = CalculateFrameClass(rtClass);
            return m_pnIOIFDecentralBL.IODevice.AttributeAccess.SetAnyAttribute<long>("PnIoFrameClass", Convert.ToInt64(frameClass));
        }

        AttributeAccessCode SetSyncRole(PnIrtSyncRole pnIrtSyncRole)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();

            // Master and redundant master roles are not written to PnIrtSyncRole here. Instead the
            // interface is assigned as decentral sync master in the ACF domain, and a refusal is
            // reported as E7.
            if (pnIrtSyncRole == PnIrtSyncRole.SyncMaster || pnIrtSyncRole == PnIrtSyncRole.RedundantSyncMaster)
            {
                bool assigned = m_pnIOIFDecentralBL.AcfSyncDomain.AssignAsSyncMaster(m_pnIOIFDecentralBL.InterfaceSubmodule, PnInterfaceType.Decentral);
                accessCode.Set(assigned ? AttributeAccessCode.AccessCode.Okay : AttributeAccessCode.AccessCode.E7);
            }
            else
            {
                // All other roles are written directly to the IO device, and that write's access
                // code is returned.
                accessCode = m_pnIOIFDecentralBL.IODevice.AttributeAccess.SetAnyAttribute<byte>("PnIrtSyncRole", (byte)pnIrtSyncRole);
            }

            return accessCode;
        }

        void SetIrtSyncMaster()
        {
            // The controller is made the central sync master only under four conditions: a sync
            // domain exists, no import is in progress, the domain has no master yet, and a
            // controller submodule is known.
            if (m_pnIOIFDecentralBL.SyncDomain != null
                && !FlagsEnumUtility.IsAny<EngineeringSystemStates>(m_pnIOIFDecentralBL.SyncDomain.HwcnBasicsFacade.EngineeringSystemState, EngineeringSystemStates.Importing)
                && m_pnIOIFDecentralBL.AcfSyncDomain.SyncMaster == null
                && m_pnIOIFDecentralBL.ControllerSubmodule != null)
            {
                m_pnIOIFDecentralBL.AcfSyncDomain.AssignAsSyncMaster(m_pnIOIFDecentralBL.ControllerSubmodule, PnInterfaceType.Central);
            }
        }

        PnIoFrameClass CalculateFrameClass(PnRtClass rtClass)
        {
            // The result falls back to Class1Frame for any RT class not handled by the switch.
            List<PnIoFrameClass> frameClasses = AcfPnIOIFDecentral.GetCommonFrameClasses(m_pnIOIFDecentralBL.InterfaceSubmodule);
            PnIoFrameClass frameClass = PnIoFrameClass.Class1Frame;

            switch (rtClass)
            {
                case PnRtClass.RTClass1:
                    // RTClass1 prefers Class2Frame when the interface's common frame classes
                    // contain it, and otherwise uses Class1Frame.
                    frameClass = frameClasses.Contains(PnIoFrameClass.Class2Frame)
                        ? PnIoFrameClass.Class2Frame : PnIoFrameClass.Class1Frame;
                    break;
                case PnRtClass.RTClass3:
                    // For RTClass3, the frame class is the one IsIRTSupported returns through its
                    // out parameter. Its bool result is not used.
                    Utility.IsIRTSupported(m_pnIOIFDecentralBL.IODevice, frameClasses, out frameClass);
                    break;
            }

            return frameClass;
        }

        List<NamedValue> GetSyncRolesList(IConfigBase interfaceSubmodule, PnRtClass rtClass)
        {
            List<NamedValue> syncRolesList = new List<NamedValue>();
            MultiLanguageString notSynchronizedName = new MultiLanguageString("Heading_NotSynchronized", typeof(PNFunctions));

            // The roles are read from the submodule's enumerated PnIrtSyncRoleSupp description
            // only when IRT is a common sync protocol and the submodule's IO device supports IRT
            // with the common frame classes.
            if (AcfPnIOIFDecentral.GetCommonSyncProtocols(interfaceSubmodule).Contains(PnIrtSupportedSyncProtocols.Irt)
                && Utility.IsIRTSupported(NavigationUtilities.GetIODevice(interfaceSubmodule, null), AcfPnIOIFDecentral.GetCommonFrameClasses(interfaceSubmodule)))
            {
                StringBuilder attributeName = new StringBuilder();
                attributeName.AppendFormat("Xdd:{0}/Enumerated", "PnIrtSyncRoleSupp");

                AttributeAccessCode accessCode = new AttributeAccessCode();
                ICompositeAttribute syncRoles = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(attributeName.ToString(), accessCode, null);

                // If the enumeration cannot be read, the list stays empty. Even NoSync is then
                // missing.
                if (accessCode.IsOkay)
                {
                    CollectSyncRoles(rtClass, syncRolesList, notSynchronizedName, syncRoles);
                }
            }
            else
            {
                // Without IRT support, NoSync is the only choice offered.
                syncRolesList.Add(new NamedValue(notSynchronizedName, Convert.ToByte(PnIrtSyncRole.NoSync)));
            }

            return syncRolesList;
        }

        void CollectSyncRoles(PnRtClass rtClass, ICollection<NamedValue> syncRolesList, MultiLanguageString unSyncName, ICompositeAttribute syncRoles)
        {
            MultiLanguageString syncMasterName = new MultiLanguageString("Heading_SyncMaster", typeof(PNFunctions));
            MultiLanguageString syncSlaveName = new MultiLanguageString("Heading_SyncSlave", typeof(PNFunctions));
            MultiLanguageString secondarySyncMasterName = new MultiLanguageString("Heading_SecondarySyncMaster", typeof(PNFunctions));

            // Each child value is parsed case-insensitively as PnIrtSyncRole, and a value that
            // does not parse makes Enum.Parse throw. Parsed roles without a case are skipped.
            // Repeated children are added again.
            foreach (ICompositeAttribute syncRoleAttribute in syncRoles.Children)
            {
                PnIrtSyncRole syncRole = (PnIrtSyncRole)Enum.Parse(typeof(PnIrtSyncRole), syncRoleAttribute.Value, true);

                switch (syncRole)
                {
                    // NoSync is offered only for RTClass1.
                    case PnIrtSyncRole.NoSync:
                        if (rtClass == PnRtClass.RTClass1)
                            syncRolesList.Add(new NamedValue(unSyncName, Convert.ToByte(syncRole)));
                        break;
                    case PnIrtSyncRole.SyncMaster:
                    // SyncMaster and RedundantSyncMaster share the SyncMaster label but keep their
                    // own byte values.
                    case PnIrtSyncRole.RedundantSyncMaster:
                        if (rtClass != PnRtClass.RTClass1)
                            syncRolesList.Add(new NamedValue(syncMasterName, Convert.ToByte(syncRole)));
                        break;
                    // SyncSlave is offered only for RT classes other than RTClass1.
                    case PnIrtSyncRole.SyncSlave:
                        if (rtClass != PnRtClass.RTClass1)
                            syncRolesList.Add(new NamedValue(syncSlaveName, Convert.ToByte(syncRole)));
                        break;
                    // SecondarySyncMaster is likewise offered only outside RTClass1, under its own
                    // label.
                    case PnIrtSyncRole.SecondarySyncMaster:
                        if (rtClass != PnRtClass.RTClass1)
                            syncRolesList.Add(new NamedValue(secondarySyncMasterName, Convert.ToByte(syncRole)));
                        break;
                }
            }
        }

        #endregion //Methods
    }
}
