/*
 * Serves as the abstract base for a domain component that sits on a configuration object and
 * manages which interface submodules belong to that domain through the
 * DomainData.InterfaceSubmodules link. It keeps three lazily built caches of the linked
 * submodules: controller interfaces keyed by their generated name of station, device interfaces,
 * and device interfaces together with controller interfaces that act as I-devices. InitAcf
 * registers the action methods and the link-created, link-deleted and undo handlers that keep
 * these caches up to date, and PrepareRemove unregisters the same set. The multicast consistency
 * check runs once per check run, rebuilds the caches and then calls the virtual CheckConsistency.
 * After import or migration, FurtherNecessaryFinalizations links subnet interfaces that have no
 * sync domain to a domain, and for the default sync domain it also places interfaces without MRP
 * support into a media redundancy domain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// Provides domain-specific methods and properties.
    /// </summary>
    public abstract class AcfDomain : AcfBase, IAcfDomain, IFinalizeImportOrMigration
    {
        /// <summary>
        /// Cache of controller interface submodules keyed by the name produced by
        /// GenerateUnencodedPnNameOfStation, so Values comes out ordered by that name and only the
        /// first interface with a given name is kept. Null means the cache has not been built; it
        /// is also reset to null when its last entry is removed, so the next IOControllerInterfaces
        /// access rebuilds all three caches.
        /// </summary>
        private SortedList<string, ICoreObject> m_IOControllerInterfaces;
        /// <summary>
        /// Device interface submodules of the domain in link order; filled only by
        /// InitParticipantsLists and the incremental handlers, never with controller interfaces.
        /// </summary>
        private IList<ICoreObject> m_IODeviceInterfaces;
        /// <summary>
        /// Device interfaces plus those controller interfaces that are I-devices, so callers get
        /// every interface that takes a device role in the domain.
        /// </summary>
        private IList<ICoreObject> m_IODeviceInterfacesWithIDeviceInterfaces;

        // functions for initialization and closing ------------------------- *

        /// <summary>
        /// Initializes a new instance of the AcfDomain class.
        /// </summary>
        /// <param name="acfInfo">the acf info</param>
        protected AcfDomain(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Gets the name of the domain.
        /// </summary>
        /// <returns>the name of the domain</returns>
        #region IAcfDomain Members

        public string DomainName
        {
            get
            {
                // The third argument is the fallback value used when the "Name" attribute cannot
                // be read.
                return ConfigObject.AttributeAccess.GetAnyAttribute<string>(
                    "Name",
                    new AttributeAccessCode(),
                    "");
            }
        }

        /// <summary>
        /// Gets the name of the domain (its <see cref="DomainName"/>).
        /// </summary>
        public string Name => DomainName;

        /// <summary>
        /// Gets the type of the domain.
        /// </summary>
        /// <returns>
        /// the type of the domain
        /// </returns>
        public PnDomainType DomainType
        {
            get
            {
                // The domain type is stored as a byte attribute and cast to the enum; when the
                // attribute cannot be read, the domain is treated as a sync domain.
                return (PnDomainType)ConfigObject.AttributeAccess.GetAnyAttribute<byte>(
                    BusinessLogic.Constants.AttributeNames.PnDomainType,
                    new AttributeAccessCode(),
                    (byte)PnDomainType.DomainTypeSync);
            }
        }

        /// <summary>
        /// Gets the IConfigObject.
        /// </summary>
        public IConfigBase ConfigObject
        {
            // All attribute and link access in this class goes through the configuration object of
            // the owning component manager.
            get { return AcfManager.ConfigObject; }
        }

        /// <summary>
        /// Builds a new collection on every access by following the MasterToMastersystem link of
        /// each cached controller interface; controllers without an IO system add nothing, and the
        /// order follows the sorted name keys.
        /// </summary>
        public IConfigObjectCollection IoSystems
        {
            get
            {
                IConfigObjectCollection ioControllerSubmodules = ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection();

                foreach (ICoreObject ioControllerInterface in IOControllerInterfaces)
                {
                    ICoreObject ioSystemCore = ioControllerInterface.GetLinkedObject(DeviceItemData.MasterToMastersystem);

                    if (ioSystemCore != null)
                    {
                        ioControllerSubmodules.Add(ConfigObject.HwcnBasicsFacade.GetConfigObject(ioSystemCore));
                    }
                }

                return ioControllerSubmodules;
            }
        }

        public IConfigObjectCollection Participants
        {
            get
            {
                // Reads the link directly on every call, so unlike the cached lists it also
                // returns linked submodules that are neither controller nor device interfaces.
                IConfigObjectCollection linkedObjects = ConfigObject.LinkAccess.GetObjectCollection(DomainData.InterfaceSubmodules);

                return linkedObjects;
            }
        }

        public List<ICoreObject> ParticipantsCore
        {
            get
            {
                // Controllers come first, then devices, in a new list that callers can change
                // without touching the caches; an I-device controller appears once, from the
                // controller cache, because IODeviceInterfaces holds only device interfaces.
                var participantsCore = new List<ICoreObject>(IOControllerInterfaces);
                participantsCore.AddRange(IODeviceInterfaces);
                    
                return participantsCore;
            }
        }
        public IList<ICoreObject> IOControllerInterfaces
        {
            get
            {
                // An empty cache is treated like a missing one, so a domain without controller
                // interfaces rebuilds all three lists on every access to this property.
                if (m_IOControllerInterfaces is null ||
                    !m_IOControllerInterfaces.Any())
                {
                    InitParticipantsLists();
                }

                return m_IOControllerInterfaces.Values;
            }
        }

        public IList<ICoreObject> IODeviceInterfaces
        {
            get
            {
                // Only null triggers a rebuild here; an empty device list is returned as it is,
                // and it can be out of date when the controller cache was reset to null by a
                // deletion.
                if (m_IODeviceInterfaces is null)
                {
                    InitParticipantsLists();
                }

                return m_IODeviceInterfaces;
            }
        }

        public IList<ICoreObject> IODeviceInterfacesWithIDeviceInterfaces
        {
            get
            {
                if (m_IODeviceInterfacesWithIDeviceInterfaces is null)
                {
                    InitParticipantsLists();
                }

                return m_IODeviceInterfacesWithIDeviceInterfaces;
            }
        }

        //--------------------------------

        public bool AddIoSystem(IConfigBase iOSystem)
        {
            if (iOSystem is null)
            {
                throw new ArgumentNullException("iOSystem");
            }

            // The IO system's Master link leads to the controller interface submodule, and its
            // parent module is what gets added to the domain; if either link is missing, false is
            // returned and nothing has been changed.
            IConfigBase ioControllerSubmodule = iOSystem.ConfigObject.LinkAccess.GetLinkedObject(MastersystemData.Master);

            if (ioControllerSubmodule != null)
            {
                IConfigBase ioControllerModule = ioControllerSubmodule.ConfigObject.LinkAccess.GetLinkedObject(DeviceItemData.Parent);

                if (ioControllerModule != null)
                {
                    // The result of AddInterfaceSubmodule is not checked, so true can be returned
                    // even when the controller's module was not linked.
                    AddInterfaceSubmodule(ioControllerModule);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Each head module's parent is added only when it has no IO system of its own as a
            // controller interface, so a head module that is also a controller is left in its own
            // domain.
            foreach (IConfigObject headModuleObject in iOSystem.ConfigObject.LinkAccess.GetObjectCollection(MastersystemData.HeadModules))
            {
                IConfigBase ioControllerHeadModule = headModuleObject.ConfigObject.LinkAccess.GetLinkedObject(DeviceItemData.Parent);

                if (ioControllerHeadModule != null && NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(ioControllerHeadModule.CoreObject) is null)
                {
                    AddInterfaceSubmodule(ioControllerHeadModule);
                }
            }

            return true;
        }

        #endregion

        // MethodCalls ------------------------------------------------------ *

        private void MethodAddInterfaceSubmodule(IMethodData methodData)
        {
            // Handler for the "AddInterfaceSubmodule" action; the "submodule" argument must be an
            // IConfigBase, otherwise the cast throws, and the add result is passed back as the
            // method's return value.
            IConfigBase submodule = (IConfigBase)methodData.Arguments["submodule"];
            methodData.ReturnValue = AddInterfaceSubmodule(submodule);
        }

        private void OnInterfacePnIoOperatingModeChanged(IMethodData methodData)
        {
            // Keeps the caches in step when an interface changes its IO operating mode, using the
            // same classification as InitParticipantsLists; when the caches have not been built
            // yet, nothing is done because the next access builds them from the link.
            IConfigBase interfaceSubModule = (IConfigBase)methodData.Arguments["InterfaceSubModule"];

            if (m_IOControllerInterfaces != null && interfaceSubModule != null)
            {
                if (Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubModule))
                {
                    if (AttributeUtilities.IsIDevice(interfaceSubModule))
                    {
                        // The device lists are appended without a Contains check, so an interface
                        // that was already cached is added a second time.
                        m_IODeviceInterfacesWithIDeviceInterfaces.Add(interfaceSubModule.CoreObject);
                    }

                    string ioSystemIdentifier;
                    PnNameOfStationUtilities.GenerateUnencodedPnNameOfStation(interfaceSubModule, out ioSystemIdentifier);

                    // A controller whose generated name is already a key is not added, which keeps
                    // the first interface registered under that name.
                    if (!m_IOControllerInterfaces.ContainsKey(ioSystemIdentifier))
                    {
                        m_IOControllerInterfaces.Add(ioSystemIdentifier, interfaceSubModule.CoreObject);
                    }
                }
                else
                {
                    if (Utility.IsProfinetDeviceInterfaceSubmodule(interfaceSubModule))
                    {
                        m_IODeviceInterfaces.Add(interfaceSubModule.CoreObject);
                        m_IODeviceInterfacesWithIDeviceInterfaces.Add(interfaceSubModule.CoreObject);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an interface (model data: interface submodule) to the domain 
        /// </summary>
        /// <param name="submodule">the interface submodule to add</param>
        public virtual bool AddInterfaceSubmodule(IConfigBase submodule)
        {
            if (submodule is null)
            {
                throw new ArgumentNullException("submodule");
            }

            // Finds the domains of the same configuration object type that the submodule already
            // belongs to; a null result means the link cannot be read, and false is returned.
            IConfigObjectCollection collection = submodule.ConfigObject.LinkAccess.GetLinkedObjects(DeviceItemData.Domains, ConfigObject.ConfigObjectType);
            if (collection is null)
            {
                return false;
            }

            if (collection.Count > 0)
            {
                // Moves the submodule by removing it from the first such domain through that
                // domain's IAcfDomain component, so a submodule ends up in at most one domain of
                // this type; if that domain is this one, the link is removed and then added again
                // below.
                var parent = collection[0].ConfigObject.AcfManager.GetAcfsByInterface(typeof(IAcfDomain)).Cast<IAcfDomain>().FirstOrDefault();
                parent?.RemoveInterfaceSubmodule(submodule);
            }

            // The link collection is disposed when the block ends; the Contains check prevents a
            // duplicate link, and the caches are updated by Events_LinkCreated rather than here.
            using (IConfigLinkCollection linkCollection = ConfigObject.LinkAccess.GetLinkCollection(DomainData.InterfaceSubmodules))
            {
                if (linkCollection is null)
                {
                    return false;
                }

                if (!linkCollection.Contains(submodule))
                {
                    linkCollection.Add(submodule);
                }
            }

            return true;
        }

        /// <summary>
        /// Removes an interface (model data: interface submodule) from the domain 
        /// </summary>
        /// <param name="submodule">the interface submodule to remove</param>
        public virtual bool RemoveInterfaceSubmodule(IConfigBase submodule)
        {
            if (submodule is null)
            {
                throw new ArgumentNullException("submodule");
            }

            // Returns false, and changes nothing, when the link collection cannot be obtained or
            // the submodule is not linked to this domain.
            using (IConfigLinkCollection linkCollection = ConfigObject.LinkAccess.GetLinkCollection(DomainData.InterfaceSubmodules))
            {
                if (linkCollection is null)
                {
                    return false;
                }

                if (linkCollection.Contains(submodule))
                {
                    linkCollection.Remove(submodule);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Inits the acf.
        /// </summary>
        /// <param name="mgr">The management.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // The base call runs first because AcfManager and its configuration object are read
            // right after it.
            base.InitAcf(mgr);

            IBaseActions actions = AcfManager.ConfigObject.BaseActions;

            if (actions != null)
            {
                // The name, the value 1000 and the delegate are repeated exactly in PrepareRemove
                // so that the unregistration matches this registration.
                actions.RegisterMulticastMethod(
                    "CheckConsistency",
                    1000,
                    MethodCheckConsistency);

                actions.FinalizeInit += FinalizeInit;
                actions.RegisterMethod("AddInterfaceSubmodule", MethodAddInterfaceSubmodule);
                actions.RegisterMethod("InterfacePnIoOperatingModeChanged", OnInterfacePnIoOperatingModeChanged);
            }
            
            // The link and undo handlers are attached only when the events object is an
            // IConfigEvents; otherwise the caches are updated only through the action methods and
            // full rebuilds.
            if (ConfigObject.Events is IConfigEvents events)
            {
                events.LinkCreated += Events_LinkCreated;
                events.LinkDeleted += Events_LinkDeleted;
                events.UndoEnd += Events_UndoEnd;
            }
        }

        /// <summary>
        /// Mirrors InitAcf step by step so that no registered method or event handler keeps a
        /// reference to this component, and calls the base class last, after its own cleanup.
        /// </summary>
        public override void PrepareRemove()
        {
            IBaseActions actions = AcfManager.ConfigObject.BaseActions;
            if (actions != null)
            {
                actions.UnregisterMulticastMethod(
                    "CheckConsistency",
                    1000,
                    MethodCheckConsistency);
                actions.FinalizeInit -= FinalizeInit;
                actions.UnregisterMethod("AddInterfaceSubmodule");
                actions.UnregisterMethod("InterfacePnIoOperatingModeChanged");
            }

            if (ConfigObject.Events is IConfigEvents events)
            {
                events.LinkCreated -= Events_LinkCreated;
                events.LinkDeleted -= Events_LinkDeleted;
                events.UndoEnd -= Events_UndoEnd;
            }

            base.PrepareRemove();
        }

        /// <summary>
        /// Get feedback service ID for domains
        /// </summary>
        protected string DefaultFeedbackServiceId
        {
            // Feedback service under which SetCheckConsistencyMessage logs every consistency
            // message of a domain.
            get { return "DomainManagementFeedback"; }
        }

        /// <summary>
        /// Performs validation for the Domain
        /// </summary>
        /// <param name="checkData">Contains Information of the ConfigObject</param>
        protected virtual void CheckConsistency(ICheckConsistencyMethodData checkData)
        {
            // The base check reports Ok for the domain; derived domains override this to add their
            // own checks and messages, and a null argument is ignored.
            if (checkData != null)
            {
                // ReturnValue.OK
                checkData.SetReturnCode(ConfigObject, ActionReturnCode.Ok);
            }
        }

        /// <summary>
        /// Set return code and detail info of methoddata
        /// </summary>
        /// <param name="messageId">The message id of the message e.g. "Error_Interfaces_not_in_same_subnet".</param>
        /// <param name="detailInfo">The message detailInfo.</param>
        /// <param name="parameters">parameters</param>
        /// <param name="data">methodData</param>
        /// <param name="locationNavigator">The locationNavigator.</param>
        internal void SetCheckConsistencyMessageWithLocation(string detailInfo, ICheckConsistencyMethodData data, string messageId, ILocationNavigator locationNavigator, params string[] parameters)
        {
            // Forwards to the private overload unchanged; the only difference from
            // SetCheckConsistencyMessage is that a location navigator is passed.
            SetCheckConsistencyMessage(detailInfo, data, messageId, locationNavigator, parameters);
        }

        /// <summary>
        /// Set return code and detail info of methoddata
        /// </summary>
        /// <param name="messageId">The message id of the message e.g. "Error_Interfaces_not_in_same_subnet".</param>
        /// <param name="parameters">parameters</param>
        /// <param name="data">methodData</param>
        /// <param name="detailInfo">The message detailInfo.</param>
        internal void SetCheckConsistencyMessage(string detailInfo, ICheckConsistencyMethodData data, string messageId, params string[] parameters)
        {
            // Passes a null location navigator so that the message is logged without a navigation
            // target.
            SetCheckConsistencyMessage(detailInfo, data, messageId, null, parameters);
        }

        /// <summary>
        /// Sets the check consistency message.
        /// </summary>
        /// <param name="messageId">The message id of the message e.g. "Error_Interfaces_not_in_same_subnet".</param>
        /// <param name="detailInfo">The message detailInfo.</param>
        /// <param name="parameters">parameters</param>
        /// <param name="data">methodData</param>
        /// <param name="locationNavigator">The locationNavigator.</param>
        private void SetCheckConsistencyMessage(
            string detailInfo,
            ICheckConsistencyMethodData data,
            string messageId,
            ILocationNavigator locationNavigator,
            params string[] parameters)
        {
            // The domain name is always the first message argument, followed by the caller's
            // parameters; for example, parameters "A" and "B" give the arguments name, "A", "B".
            var arrayData = new object[] { AttributeUtilities.GetName(ConfigObject) };

            if (parameters != null)
            {
                int insertAt = arrayData.Length;
                // Grows the array and copies the parameters after the name, so insertAt equals 1
                // here.
                Array.Resize(ref arrayData, arrayData.Length + parameters.Length);
                parameters.CopyTo(arrayData, insertAt);
            }

            // The message is logged against the subnet that the domain links to, not against the
            // domain object itself.
            var subnetObject = ConfigObject.LinkAccess.GetLinkedObject(DomainData.Subnet);

            if (detailInfo != null)
            {
                // Appends the domain name to the detail info, so "X" for a domain named "Dom1"
                // becomes "X.Dom1"; a null detail info stays null.
                detailInfo += "." + AttributeUtilities.GetName(ConfigObject);
            }

            data.Log(subnetObject, DefaultFeedbackServiceId, messageId, new MessageCellParameters(locationNavigator, "", false, arrayData), detailInfo);
        }

        /// <summary>
        /// Sets the PnIsDefaultDomain attribute when not existing.
        /// </summary>
        /// <param name="attributeValue">The attribute value.</param>
        protected void AddPnIsDefaultDomainAttribute(object attributeValue)
        {
            // Adds the attribute before setting it so that the following set also works on domains
            // that do not yet have it.
            ConfigObject.AttributeAccess.AddAnyAttribute<bool>("PnIsDefaultDomain", null, false, false, true);
            // Convert.ToBoolean turns null into false and throws for values that cannot be
            // converted, such as a string other than "True" or "False".
            ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnIsDefaultDomain", Convert.ToBoolean(attributeValue));
        }

        private void MethodCheckConsistency(IMethodData methodData)
        {
            // The multicast method is always called with consistency check data, so this cast
            // throws for any other method data.
            var checkData = (ICheckConsistencyMethodData)methodData;

            // CacheData is shared across one check run; keying it by this domain's core object
            // makes the domain check itself only once, even when the multicast reaches it several
            // times.
            if (checkData.CacheData.Contains(ConfigObject.CoreObject))
            {
                return;
            }
            checkData.CacheData[ConfigObject.CoreObject] = 1;

            // Rebuilds the caches from the current links before the derived checks read them, so
            // changes that the event handlers skipped are still picked up.
            InitParticipantsLists();

            CheckConsistency(checkData);
        }

        // functions ------------------------------------------------------------- *

        private void FinalizeInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Finalization happens only when action data is supplied; this instance is passed in
            // as the IFinalizeImportOrMigration handler.
            IActionData actionData = eventArgs.ActionData;
            if (actionData != null)
            {
                MigrationUtilities.FinalizeImportOrMigration(actionData, this);
            }
        }

        private void CreateDomainRelationForNoPdevDevicesIfNecessary()
        {
            // Without a linked subnet there are no interfaces to look at, and the method does
            // nothing.
            IConfigBase subnet = ConfigObject.LinkAccess.GetLinkedObject(DomainData.Subnet);

            if (subnet != null)
            {
                // Selects the subnet's interfaces that have no sync domain; this test is the same
                // whether this instance is a sync domain or a media redundancy domain.
                var interfacesWithoutDomain = NavigationUtilities.GetInterfacesOfSubnet(subnet)
                                                                 .Cast<IConfigBase>()
                                                                 .Where(interfaceOfSubnet => NavigationUtilities.GetSyncDomainOfInterface(interfaceOfSubnet) is null)
                                                                 .ToList();

                if (interfacesWithoutDomain.Count == 0)
                {
                    return;
                }

                // The exact runtime type decides which domain is looked up, so an instance whose
                // type is neither AcfSyncDomain nor AcfMediaRedDomain finds no domain and links
                // nothing.
                Type acfType = GetType();

                // IoSystems builds a new collection on each access, so it is read once here and
                // reused.
                IConfigObjectCollection ioSystems = IoSystems;
                if (ioSystems.Count > 0)
                {
                    // ioSystems are not empty: get syncDomain or mrpdomain of interfacesubmodule's parent (ioProxy) and 
                    //  set domain to interfaces
                    foreach (IConfigObject ioSystemObject in ioSystems)
                    {
                        IConfigBase ioControllerSubmodule = ioSystemObject.LinkAccess.GetLinkedObject(MastersystemData.Master);

                        if (ioControllerSubmodule != null)
                        {
                            // Takes the parent of the IO system's controller interface submodule
                            // and uses the domain of that module, found by the exact type of this
                            // instance.
                            IConfigBase ioControllerModule = ioControllerSubmodule.LinkAccess.ParentObject;

                            if (ioControllerModule != null)
                            {
                                IConfigBase domainOfIOProxy = null;

                                if (acfType == typeof(AcfSyncDomain))
                                {
                                    domainOfIOProxy = NavigationUtilities.GetSyncDomainOfInterface(ioControllerModule);
                                }
                                else if (acfType == typeof(AcfMediaRedDomain))
                                {
                                    domainOfIOProxy = NavigationUtilities.GetMediaRedundancyDomainOfInterface(ioControllerModule);
                                }

                                if (domainOfIOProxy != null)
                                {
                                    foreach (IConfigBase interfaceWithoutDomain in interfacesWithoutDomain)
                                    {
                                        // No Contains check is made, so with several IO systems an
                                        // interface gets one link for each controller module that
                                        // has a domain.
                                        using (IConfigLinkCollection linkColl = interfaceWithoutDomain.LinkAccess.GetLinkCollection(DeviceItemData.Domains))
                                        {
                                            linkColl.Add(domainOfIOProxy);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // ioSystems are empty: get default syncdomain / mrpdomain and set domain to interfaces

                    IAcfDomainManagement domainMgmtAcf = subnet.AcfManager.GetAcfByName("AcfDomainManagement") as IAcfDomainManagement;

                    // Without IO systems, the default domain of the matching type comes from the
                    // subnet's "AcfDomainManagement" component; if that component is missing, no
                    // links are created.
                    if (domainMgmtAcf != null)
                    {
                        IConfigBase defaultDomain = null;

                        if (acfType == typeof(AcfSyncDomain))
                        {
                            defaultDomain = domainMgmtAcf.GetDefaultDomain(PnDomainType.DomainTypeSync);
                        }
                        else if (acfType == typeof(AcfMediaRedDomain))
                        {
                            defaultDomain = domainMgmtAcf.GetDefaultDomain(PnDomainType.DomainTypeMediaRedundancy);
                        }

                        if (defaultDomain != null)
                        {
                            foreach (IConfigBase ioDeviceInterfaceWithoutMrpDomain in interfacesWithoutDomain)
                            {
                                using (IConfigLinkCollection linkColl = ioDeviceInterfaceWithoutMrpDomain.LinkAccess.GetLinkCollection(DeviceItemData.Domains))
                                {
                                    linkColl.Add(defaultDomain);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void CreateDomainRelationForNonMrpCapableDevices()
        {
            IConfigBase subnet = ConfigObject.LinkAccess.GetLinkedObject(DomainData.Subnet);

            if (subnet != null)
            {
                IAcfDomainManagement domainMgmtAcf = subnet.AcfManager.GetAcfByName("AcfDomainManagement") as IAcfDomainManagement;

                if (domainMgmtAcf != null)
                {
                    // Interfaces count as not MRP capable when their "PnMrpSupported" attribute is
                    // false or cannot be read, since false is the fallback value.
                    var nonMrpDevices = NavigationUtilities.GetInterfacesOfSubnet(subnet)
                                                           .Cast<IConfigBase>()
                                                           .Where(interfacesOfSubnet => !interfacesOfSubnet.AttributeAccess.GetAnyAttribute("PnMrpSupported", new AttributeAccessCode(), false))
                                                           .ToList();

                    foreach (IConfigBase ioDeviceInterface in nonMrpDevices)
                    {
                        // The check runs for each interface, so only the first interface, when no
                        // media redundancy domain exists, creates the default domain; all later
                        // ones take the else branch.
                        if (domainMgmtAcf.GetDomainsOfType(PnDomainType.DomainTypeMediaRedundancy).Count == 0)
                        {
                            // The new domain is created under the default media redundancy domain
                            // name and is then marked as default explicitly below.
                            domainMgmtAcf.AddDomain(
                                PNFunctions.NT_DefaultMediaRedDomainName,
                                PnDomainType.DomainTypeMediaRedundancy,
                                false);

                            // Finds the new domain by name in the domains of that type and takes
                            // its "AcfMediaRedDomain" component; the result is used without a null
                            // check.
                            IAcfDomain defaultMrpDomain =
                                domainMgmtAcf.GetDomainsOfType(PnDomainType.DomainTypeMediaRedundancy)[PNFunctions.NT_DefaultMediaRedDomainName].
                                              AcfManager.GetAcfByName("AcfMediaRedDomain") as IAcfDomain;

                            defaultMrpDomain.ConfigObject.AttributeAccess.SetAnyAttribute("PnIsDefaultDomain", true);

                            // AddInterfaceSubmodule also removes the interface from any other
                            // domain of the same object type first.
                            defaultMrpDomain.AddInterfaceSubmodule(ioDeviceInterface);
                        }
                        else
                        {
                            // Uses the first media redundancy domain in the subnet's domain link
                            // order, which is not necessarily the one marked as default.
                            var firstMrpDomainObject = subnet.LinkAccess.GetObjectCollection(SubnetData.Domains)
                                                             .Cast<IConfigBase>()
                                                             .Where(mrpDomain => Common.DomainManagementUtility.GetDomainType(mrpDomain) == PnDomainType.DomainTypeMediaRedundancy)
                                                             .ToList()[0];

                            (firstMrpDomainObject.AcfManager.GetAcfByName("AcfMediaRedDomain") as IAcfDomain).AddInterfaceSubmodule(ioDeviceInterface);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the list of registered IO controller interfaces after the 'interfaceSubmodules' link has been created.
        ///     - if the given object is an profinet controller add an entry to the stored interface list
        ///     - checks if the given interface is an profinet device and therefore add the interface to the profinet device list
        /// </summary>
        private void Events_LinkCreated(object sender, ConfigObjectEventArgs e)
        {
            LinkCreatedEventArgs linkCreatedEventArgs = e as LinkCreatedEventArgs;
            // Only acts when the caches have been built and the created link is the
            // interface-submodule relation; otherwise the next full rebuild reflects the change.
            if (m_IOControllerInterfaces != null && linkCreatedEventArgs != null)
            {
                if (linkCreatedEventArgs.Relation.Id == DomainData.InterfaceSubmodules)
                {
                    if (Utility.IsProfinetControllerInterfaceSubmodule(linkCreatedEventArgs.AddedObject))
                    {
                        if (AttributeUtilities.IsIDevice(linkCreatedEventArgs.AddedObject))
                        {
                            m_IODeviceInterfacesWithIDeviceInterfaces.Add(linkCreatedEventArgs.AddedObject.CoreObject);
                        }

                        string ioSystemIdentifier;
                        // The key is generated from the added object's configuration object, so it
                        // matches what InitParticipantsLists would produce for the same interface.
                        PnNameOfStationUtilities.GenerateUnencodedPnNameOfStation(linkCreatedEventArgs.AddedObject.ConfigObject, out ioSystemIdentifier);

                        if (!m_IOControllerInterfaces.ContainsKey(ioSystemIdentifier))
                        {
                            m_IOControllerInterfaces.Add(ioSystemIdentifier, linkCreatedEventArgs.AddedObject.CoreObject);
                        }
                    }
                    else
                    {
                        if (Utility.IsProfinetDeviceInterfaceSubmodule(linkCreatedEventArgs.AddedObject))
                        {
                            m_IODeviceInterfaces.Add(linkCreatedEventArgs.AddedObject.CoreObject);
                            m_IODeviceInterfacesWithIDeviceInterfaces.Add(linkCreatedEventArgs.AddedObject.CoreObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the list of registered IO controller interfaces after the 'interfaceSubmodules' link has been deleted:
        ///     - if the given removed object is in the io controller interface list remove it
        ///     - if the given removed object is in the profinet device list remove it
        /// </summary>
        private void Events_LinkDeleted(object sender, ConfigObjectEventArgs e)
        {
            LinkDeletedEventArgs eventArgs = e as LinkDeletedEventArgs;
            // While the controller cache is null, this handler and the others skip their updates
            // until the next rebuild.
            if (m_IOControllerInterfaces != null && eventArgs != null)
            {
                // check if the event is interesting for us
                if (eventArgs.Relation.Id == DomainData.InterfaceSubmodules)
                {
                    // check if the given interface submodule is controller interface
                    if (m_IOControllerInterfaces.ContainsValue(eventArgs.RemovedObject.CoreObject))
                    {
                        // remove the interface submodule from the list
                        m_IOControllerInterfaces
                            .Remove(
                                m_IOControllerInterfaces
                                    .FirstOrDefault(x => x.Value.Equals(eventArgs.RemovedObject.CoreObject))
                                    .Key);

                        // An emptied cache is set back to null, so the next IOControllerInterfaces
                        // access rebuilds all three lists from the link.
                        if (m_IOControllerInterfaces.Count == 0)
                        {
                            m_IOControllerInterfaces = null;
                        }
                    }

                    // List.Remove deletes only the first occurrence, so an interface that was
                    // appended twice stays in the list once.
                    if (m_IODeviceInterfaces.Contains(eventArgs.RemovedObject.CoreObject))
                    {
                        m_IODeviceInterfaces.Remove(eventArgs.RemovedObject.CoreObject);
                    }

                    if (m_IODeviceInterfacesWithIDeviceInterfaces.Contains(eventArgs.RemovedObject.CoreObject))
                    {
                        m_IODeviceInterfacesWithIDeviceInterfaces.Remove(eventArgs.RemovedObject.CoreObject);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the list of registered IO controller interfaces after undo has been executed
        /// </summary>
        private void Events_UndoEnd(object sender, ConfigObjectEventArgs e)
        {
            UndoEventArgs eventArgs = e as UndoEventArgs;
            // Undo can change links without the matching created or deleted events reaching the
            // caches, so they are rebuilt completely, but only when they have already been built.
            if ((m_IOControllerInterfaces != null) && (eventArgs != null))
            {
                InitParticipantsLists();
            }
        }

        /// <summary>
        /// Initializes the list with the profinet io controller interfaces contained in the domain
        /// </summary>
        private void InitParticipantsLists()
        {
            // get the interface submodules from the domain
            IConfigObjectCollection submodules = ConfigObject.LinkAccess.GetObjectCollection(DomainData.InterfaceSubmodules);

            // initialize sorted list
            m_IOControllerInterfaces = new SortedList<string, ICoreObject>();

            // initialize list
            m_IODeviceInterfaces = new List<ICoreObject>();

            // initialize list
            m_IODeviceInterfacesWithIDeviceInterfaces = new List<ICoreObject>();

            // iterate over the interface submodules of the domain
            foreach (IConfigObject submoduleObject in submodules)
            {
                // Controller interfaces go into the sorted list, and I-device controllers also go
                // into the third list; device interfaces go into both device lists; submodules
                // that are neither are ignored. For example, controllers named "plc_b" and "plc_a"
                // come out of Values as "plc_a" then "plc_b".
                if (Utility.IsProfinetControllerInterfaceSubmodule(submoduleObject.ConfigObject))
                {
                    if (AttributeUtilities.IsIDevice(submoduleObject))
                    {
                        m_IODeviceInterfacesWithIDeviceInterfaces.Add(submoduleObject.ConfigObject.CoreObject);
                    }

                    string ioSystemIdentifier;
                    PnNameOfStationUtilities.GenerateUnencodedPnNameOfStation(submoduleObject.ConfigObject, out ioSystemIdentifier);

                    // When two controllers produce the same name, the first one in link order
                    // keeps the key and the second is left out of the controller cache.
                    if (!m_IOControllerInterfaces.ContainsKey(ioSystemIdentifier))
                    {
                        m_IOControllerInterfaces.Add(ioSystemIdentifier, submoduleObject.ConfigObject.CoreObject);
                    }
                }
                else
                {
                    if (Utility.IsProfinetDeviceInterfaceSubmodule(submoduleObject.ConfigObject))
                    {
                        m_IODeviceInterfaces.Add(submoduleObject.ConfigObject.CoreObject);
                        m_IODeviceInterfacesWithIDeviceInterfaces.Add(submoduleObject.ConfigObject.CoreObject);
                    }
                }
            }
        }

        public void RemoveIOControllerInterface(ICoreObject interfaceSubmodule)
        {
            // Reading IOControllerInterfaces first builds the caches if needed; after that, the
            // entry is removed by looking up its key from its value.
            if (interfaceSubmodule != null && IOControllerInterfaces.Contains(interfaceSubmodule))
            {
                m_IOControllerInterfaces
                    .Remove(
                        m_IOControllerInterfaces
                            .FirstOrDefault(x => x.Value.Equals(interfaceSubmodule))
                            .Key);

                // As in Events_LinkDeleted, an emptied cache goes back to null so that it is
                // rebuilt on the next access.
                if (m_IOControllerInterfaces.Count == 0)
                {
                    m_IOControllerInterfaces = null;
                }
            }
        }

        public void AddIOControllerInterface(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule != null)
            {
                // When the controller cache is null and no device list exists either, a full
                // rebuild is done, and it may already contain this interface. When device lists
                // exist, only an empty controller cache is created, and the device lists are left
                // untouched.
                if (m_IOControllerInterfaces == null)
                {
                    if (m_IODeviceInterfaces == null)
                    {
                        InitParticipantsLists();
                    }
                    else
                    {
                        m_IOControllerInterfaces = new SortedList<string, ICoreObject>();
                    }
                }

                string ioSystemIdentifier;
                PnNameOfStationUtilities.GenerateUnencodedPnNameOfStation(interfaceSubmodule.ConfigObject, out ioSystemIdentifier);

                // If the generated name is already a key, whether for this interface or another
                // one, nothing changes. For example, with "old" mapped to this interface and a new
                // name "new", the "old" entry is removed and "new" is added.
                if (!m_IOControllerInterfaces.ContainsKey(ioSystemIdentifier))
                {
                    // the same interface submodule may already be registered under another name,
                    // so the duplicated entry in the IOControllerInterfaces has to be removed
                    RemoveDuplicatedItemBecauseOfCustomNamedCPUpload(interfaceSubmodule.ConfigObject.CoreObject);

                    m_IOControllerInterfaces.Add(ioSystemIdentifier, interfaceSubmodule.CoreObject);
                }
            }
        }

        private void RemoveDuplicatedItemBecauseOfCustomNamedCPUpload(ICoreObject interfaceSubmodule)
        {
            // Acts only when the interface is already cached under some key, so a new interface
            // passes through unchanged.
            if (m_IOControllerInterfaces.ContainsValue(interfaceSubmodule))
            {
                var key = FindKey(interfaceSubmodule);

                if (!string.IsNullOrEmpty(key))
                {
                    m_IOControllerInterfaces.Remove(key);
                }
            }
        }

        /// <summary>
        /// Scans the entries linearly and returns the key of the first one whose value equals the
        /// interface, or string.Empty when none matches.
        /// </summary>
        private string FindKey(ICoreObject interfaceSubmodule)
        {
            foreach (var pair in m_IOControllerInterfaces)
            {
                if (pair.Value.Equals(interfaceSubmodule))
                {
                    return pair.Key;
                }
            }

            return string.Empty;
        }

        // Migration

        public virtual IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
        {
            // no specification case for domain
            return null;
        }

        /// <summary>
        /// Returning false tells the caller that the domain did not handle the attribute itself.
        /// </summary>
        public virtual bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
        {
            // no specification case for domain
            return false;
        }

        /// <summary>
        /// Runs the no-domain linking for every domain; the configObject argument is not read.
        /// </summary>
        public virtual void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
            // set the domain relation at interfaces of the subnet that have no domain yet
            CreateDomainRelationForNoPdevDevicesIfNecessary();

            // The step for interfaces without MRP support runs only for the domain named with the
            // default sync domain name.
            if (DomainName == PNFunctions.NT_DefaultSyncDomainName)
            {
                CreateDomainRelationForNonMrpCapableDevices();
            }
        }
    }
}
