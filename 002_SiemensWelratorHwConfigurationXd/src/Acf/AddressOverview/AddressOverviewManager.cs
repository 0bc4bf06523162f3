/*
 * Builds the rows of a hardware address overview for one configuration object, then filters those
 * rows for display. GetAddressDetails clears the shared state, drops earlier change subscriptions
 * and calls NavigateAddressContainers. That method asks the address navigation service for every
 * process-image addressee, turns each address container into an AddressDetails row through
 * FillAddressDetails, and finally appends free address ranges as gap rows. Per-row values such as
 * OB, PIP, rack, slot, device and bus system names come from helper methods; node addresses are
 * cached per device, and bus system addresses carry over in fields from row to row. Each observed
 * object is subscribed for attribute changes, so a Name change raises OnModuleNameChanged, and
 * FilterAddressDetails later selects rows by input, output or gap choice and by PROFINET or
 * PROFIBUS system.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Model;

using DeviceItemType = Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType;
using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;
using DomainModel = Siemens.Automation.DomainModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    /// <summary>
    /// Keeps the state of one overview between calls: the same result list, counters, node address
    /// cache and subscription map are reset and rebuilt by every GetAddressDetails call on the
    /// instance.
    /// </summary>
    public class AddressOverviewManager
    {
        #region Members

        /// <summary>
        /// Name handed to the working context's DlcManager.Load to obtain the OB access service
        /// that supplies the OB names shown per address.
        /// </summary>
        private const string c_ObManagerDlcName = "Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport.OBManager";
        /// <summary>
        /// Placeholder written into every column that has no value, such as rack, slot, OB, PIP,
        /// device number or system name, and returned by several helpers when a lookup fails.
        /// </summary>
        private const string c_NotAvailable = "-";

        /// <summary>
        /// Node address values passed as the last argument to the PROFIBUS and PROFINET
        /// FillSlaveNumber calls in FillAddressDetails.
        /// </summary>
        private const byte c_PbNodeAddress = 0;
        private const int c_IeNodeAddress = 0;

        /// <summary>
        /// Scales a bit number into the decimal digit of a bit address, so bit 3 of byte 5 is
        /// written as 5 + 3 × 0.1 = 5.3.
        /// </summary>
        private const double floatConvertor = 0.1;
        /// <summary>
        /// Bits per byte; address container lengths are treated as bit counts and divided or
        /// stepped by this value to get byte ranges and sizes.
        /// </summary>
        private const int byteConvertor = 8;

        /// <summary>
        /// Object whose addresses are listed; it also supplies the core context, the HWCN facade
        /// used for subscriptions and link navigation, and the subtype checks in GetPipString.
        /// </summary>
        private IConfigBase m_ConfigObject;
        /// <summary>
        /// Object the overview was opened from; its Subtype picks the PROFINET or PROFIBUS filter
        /// and its position number is compared with each row's SystemAddress in PostPNDPFilter.
        /// </summary>
        private IConfigBase m_OriginalCaller;

        /// <summary>
        /// Result list; GetAddressDetails clears and refills this same instance and returns it, so
        /// a list obtained earlier shows the contents of the latest refresh.
        /// </summary>
        private IList<AddressDetails> m_AddressDetailsCollection;
        /// <summary>
        /// Counters of input and output rows, reset on every refresh and raised in FillIoDetails;
        /// gap rows from FillFreeAddressRanges are added without being counted.
        /// </summary>
        private int m_Inputs;
        private int m_Outputs;

        /// <summary>
        /// Cached OB access service, loaded on first use through the ObAccess property.
        /// </summary>
        private IOBAccess m_ObAccess;
        /// <summary>
        /// OB/PIP pairs of the owning CPU, built lazily by the Obs getter and set back to null on
        /// each refresh so the OBs are read again.
        /// </summary>
        private IList<PipObItem> m_PipObs;

        /// <summary>
        /// Text source for PIP numbers used for CPU families that are not served by
        /// PipPickerCollection.
        /// </summary>
        private ProcessImagePartData m_PipData = new ProcessImagePartData();

        /// <summary>
        /// One change subscription per observed object, keyed by its object id, so an object is
        /// subscribed at most once between two calls of UnSubscribeHwcnNotification.
        /// </summary>
        private readonly IDictionary<ObjectId, IHwcnNotification> m_Notifications =
            new Dictionary<ObjectId, IHwcnNotification>();

        /// <summary>
        /// Last master system and IO system addresses seen; they carry from one row to the next and
        /// are the starting values GetSlaveDeviceNodeAddress copies into each lookup.
        /// </summary>
        private string m_mastersystemaddress = string.Empty;
        private string m_Iosystemaddress = string.Empty;

        /// <summary>
        /// Cache of node address data per device, keyed by the device's ToString text, so the many
        /// addresses of one device reuse a single link navigation.
        /// </summary>
        private IDictionary<string, DeviceNodeAddress> m_deviceNodeAddress = new Dictionary<string, DeviceNodeAddress>();

        /// <summary>
        /// Bus-specific helpers that supply system addresses, node addresses and slave numbers for
        /// PROFINET and PROFIBUS rows.
        /// </summary>
        private ProfinetAddressComponent m_ProfinetAddress;
        private ProfibusAddressComponent m_ProfibusAddress;

        /// <summary>
        /// This event will be fired when a module (name change) inside the address overview
        /// is changed.
        /// </summary>
        internal event EventHandler? OnModuleNameChanged;

        #endregion

        #region Private/Internal

        /// <summary>
        /// Gets the xCore service representing the XSI context the current object belongs to.
        /// </summary>
        private ICoreContext Context
        {
            // Used to resolve the object ids returned by the navigation service back into core
            // objects.
            get
            {
                return m_ConfigObject.CoreObject.Context;
            }
        }

        private IAddressServiceProvider? m_AddressService;
        /// <summary>
        /// Created on first access from the working context and kept for the life of this manager,
        /// shared by navigation, verification and management calls.
        /// </summary>
        private IAddressServiceProvider AddressService
        {
            get
            {
                if (m_AddressService == null)
                {
                    m_AddressService = AddressServiceUtility.GetAddressServiceProvider(WorkingContext);
                }
                return m_AddressService;
            }
        }

        /// <summary>
        /// Maps PIP numbers to display texts; it is set only when the configured object is a CPU,
        /// and because m_ConfigObject never changes it stays null for any other object.
        /// </summary>
        private IDictionary<ushort, Siemens.Automation.Basics.MultiLanguageString> PipPickerCollection
        {
            get;
            set;
        }

        /// <summary>
        /// Number of input rows counted during the last GetAddressDetails call.
        /// </summary>
        public int Inputs
        {
            get
            {
                return m_Inputs;
            }
        }

        /// <summary>
        /// Number of output rows counted during the last GetAddressDetails call.
        /// </summary>
        public int Outputs
        {
            get
            {
                return m_Outputs;
            }
        }

        #region OB Acces members and methods (needed for static method)

        /// <summary>
        /// Gets the OBManager DLC.
        /// </summary>
        /// <param name="workingContext"></param>
        /// <returns></returns>
        private static IOBAccess GetObAccessStatic(IWorkingContext? workingContext)
        {
            // The working context must be non-null here, and the loaded DLC is cast to IOBAccess
            // directly, so a DLC of another type throws an InvalidCastException.
            return (IOBAccess)workingContext!.DlcManager.Load(c_ObManagerDlcName);
        }

        /// <summary>
        /// Gets the Obdmanager.
        /// </summary>
        private IOBAccess ObAccess
        {
            // return the OB Manager of loading it...
            get
            {
                // Loads the service once through GetObAccessStatic and reuses the cached reference
                // afterwards.
                return m_ObAccess ?? (m_ObAccess = GetObAccessStatic(WorkingContext));
            }
        }

        /// <summary>
        /// Getter for the working context.
        /// </summary>
        private IWorkingContext WorkingContext { get; set; } = null!;

        #endregion OBAcces members and methods

        #region OB/PIP combination

        /// <summary>
        /// Gets the OB and PIP combinations
        /// </summary>
        private IList<PipObItem> Obs
        {
            // Built on the first read after a refresh: the CPU is the configured object itself
            // when it is a CPU, otherwise the one NavigationUtilities finds, and
            // UpdateItemsInternal fills m_PipObs from it. When no CPU is found the field stays
            // null, null is returned and each later read tries again.
            get
            {
                if(m_PipObs == null)
                { 
                    var cpu = DeviceItemType.Get(m_ConfigObject).Cpu
                            ? m_ConfigObject
                            : NavigationUtilities.GetCpu(m_ConfigObject);
                    if(cpu != null)
                    {
                        UpdateItemsInternal(cpu.ConfigObject.CoreObject);
                    }
                }
                return m_PipObs;
            }
        }

        #endregion //OB/PIP combination

        #endregion Private Internal Member

        #region Constructor

        /// <summary>
        /// Only stores the references and creates empty helpers; nothing is read from the model
        /// until GetAddressDetails runs.
        /// </summary>
        public AddressOverviewManager(IConfigBase configObject, IWorkingContext workingContext, IConfigBase originalCaller)
        {
            m_ConfigObject = configObject;
            this.m_OriginalCaller = originalCaller;
            WorkingContext = workingContext;
            m_AddressDetailsCollection = new List<AddressDetails>();
            m_ProfinetAddress = new ProfinetAddressComponent();
            m_ProfibusAddress = new ProfibusAddressComponent();
        }

        #endregion
      
        #region Public

        /// <summary>
        /// Order matters: rows, counters and the node address cache are cleared first so nothing
        /// from an earlier call mixes in, m_PipObs is nulled so OBs are reread, and old
        /// subscriptions are released before NavigateAddressContainers subscribes again. The
        /// returned list is the shared member list.
        /// </summary>
        public IList<AddressDetails> GetAddressDetails()
        {
            m_AddressDetailsCollection.Clear();
            m_Inputs = 0;
            m_Outputs = 0;
            
            // Device node addresses are not required, always to be cleared which needs reset.
            m_deviceNodeAddress.Clear();

            m_PipObs = null;
            UnSubscribeHwcnNotification();
            NavigateAddressContainers();
            return m_AddressDetailsCollection;
        }

        #endregion

        #region Overview Logic

        #region Prefilter

        /// <summary>
        /// Maps the caller's Subtype attribute to a filter: a master system gives PROFIBUS, an IO
        /// system gives PROFINET, and any other text, including the string.Empty passed as the
        /// fallback value, gives none.
        /// </summary>
        internal TypePnDp GetWhichPNDPFilterIsNeeded()
        {
            string? subType = ((IConfigObject)m_OriginalCaller).AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), string.Empty);
            if(subType.Equals("BusSystem.Mastersystem", StringComparison.Ordinal))
            {
                return TypePnDp.Profibus;
            }
            else if(subType.Equals("BusSystem.IOSystem", StringComparison.Ordinal))
            {
                return TypePnDp.Profinet;
            }
            else
            {
                return TypePnDp.none;
            }
        }

        /// <summary>
        /// Returns a new list and leaves the input collection untouched. A deleted caller or a null
        /// input yields an empty list; otherwise each row goes to the one Add helper chosen by the
        /// selection, and a selection value not listed in the switch adds nothing.
        /// </summary>
        internal IList<AddressDetails> FilterAddressDetails(ICollection<AddressDetails> addressDetailsCollection, Selection selectionStatus, TypePnDp filterType)
        {
            IList<AddressDetails> filteredAddressDetails = new List<AddressDetails>();
            if(m_OriginalCaller != null && m_OriginalCaller.CoreObject.IsDeleted)
            {
                return filteredAddressDetails;
            }

            // Position number of the caller, compared as invariant text with each row's
            // SystemAddress in PostPNDPFilter.
            int positionNumber = AttributeUtilities.GetPositionNumber(m_OriginalCaller);

            if(addressDetailsCollection != null)
            {
                foreach (AddressDetails addressDetails in addressDetailsCollection)
                {
                    switch (selectionStatus)
                    {
                        case Selection.InputOnly:
                            AddInputAddressDetails(addressDetails, filteredAddressDetails, filterType, positionNumber);
                            break;

                        case Selection.OutputOnly:
                            AddOutputAddressDetails(addressDetails, filteredAddressDetails, filterType, positionNumber);
                            break;

                        case Selection.InputAndOutput:
                            AddInputOutputAddressDetails(addressDetails, filteredAddressDetails, filterType, positionNumber);
                            break;

                        case Selection.AddressOnly:
                            AddAddressOnlyDetails(addressDetails, filteredAddressDetails, filterType, positionNumber);
                            break;
                        case Selection.InputOnlyAndGaps:
                            AddInputAndAddressGapsAddressDetails(addressDetails, filteredAddressDetails, filterType, positionNumber);
                            break;
                        case Selection.OutputOnlyAndGaps:
                            AddOutputAndAddressGapsAddressDetails(addressDetails, filteredAddressDetails, filterType, positionNumber);
                            break;
                        case Selection.All:
                            AddInputOrOutputOrAddressGapsAddressDetails(addressDetails, filteredAddressDetails, filterType, positionNumber);
                            break;
                    }
                }
            }
            return filteredAddressDetails;
        }

        #endregion

        #region GetOverview

        /// <summary>
        /// This method get the address details entities for the hardware address. The data we get from here 
        /// is the basic data, like information about the current connection, back linked device item can be found from the object
        /// which we are using here.
        /// </summary>
        private void NavigateAddressContainers()
        {
            // A missing or deleted core object ends the walk at once, so the cleared collection is
            // returned empty.
            if (m_ConfigObject.CoreObject == null || m_ConfigObject.CoreObject.IsDeleted)
            {
                return;
            }

            // The PIP picker texts are only loaded for a CPU; GetPipString reads them later for
            // each row.
            var deviceItemType = DeviceItemType.Get(m_ConfigObject.ConfigObject);
            // Only the Cpu needs the PIP picker collection.
            if (deviceItemType.Cpu)
            {
                PipPickerCollection = ObAndPipPicker.GetCpusPips(m_ConfigObject);
            }

            var coreObject = m_ConfigObject.CoreObject;
            // All four process image kinds are requested in one call; the result maps each
            // addressed object id to its address containers.
            var addressNavigation = AddressService.GetNavigationService();
            IDictionary<ObjectId, IEnumerable<IPropertyContainer>> addresseesList
                = addressNavigation.GetAddressees(coreObject, IoType.ProcessImageInput | IoType.ProcessImageOutput | IoType.ProcessImagePartition | IoType.ProcessImageTransitionCounter);

            // A CP without addressees of its own borrows them: from its CPU if one is found,
            // otherwise from the bus systems it is registered at, gathered by
            // GetRegisterdCpAddresses.
            if(addresseesList.Count == 0 && deviceItemType.Cp)
            {
                var cpuHwcnObject = NavigationUtilities.GetCpu(coreObject.GetConfigObject());
                if(cpuHwcnObject != null)
                {
                    var cpuCoreObject = cpuHwcnObject.ConfigObject.CoreObject;
                    addresseesList = addressNavigation.GetAddressees(cpuCoreObject, IoType.ProcessImageInput | IoType.ProcessImageOutput | IoType.ProcessImagePartition | IoType.ProcessImageTransitionCounter);
                }
                else
                {
                    var cpdevice = NavigationUtilities.GetDevice(coreObject);      
                    GetRegisterdCpAddresses(cpdevice, IoType.ProcessImageInput | IoType.ProcessImageOutput | IoType.ProcessImagePartition | IoType.ProcessImageTransitionCounter, addressNavigation, out addresseesList);
                } 
            }

            // Store the Addresses
            foreach (KeyValuePair<ObjectId, IEnumerable<IPropertyContainer>> item in addresseesList)
            {
                // Objects of the device data type are skipped, so they produce neither rows nor
                // subscriptions; only their device items do.
                var moduleCoreObject = Context.LookupInstance(item.Key);
                if (!moduleCoreObject.GetObjectType().IsTypeOf(DomainModel.DeviceData.FullName))
                {
                    foreach (IPropertyContainer addressPropertyContainer in item.Value)
                    {
                        // Obs is read once per container, but after the first read in this refresh
                        // it returns the cached list.
                        FillAddressDetails(addressPropertyContainer, moduleCoreObject, this.Obs);
                    }
                    SubscribeHwcnNotification(moduleCoreObject);
                }
            }

            // Free ranges come last so IsRedundantGapAddress can compare each gap with every
            // module row already collected and with the gaps added before it.
            FillFreeAddressRanges(coreObject, IoType.ProcessImageInput);
            FillFreeAddressRanges(coreObject, IoType.ProcessImageOutput);
        }

        /// <summary>
        /// This method looks for the relations between coreobject and relationid in the meta plus
        /// if the relation between ICoreObject parameter and relationId is true returns true otherwise 
        /// returns false.
        /// </summary>
        private static bool IsSupportedRelation(ICoreObject coreObject, RelationId relationId)
        {
            // Checks the relations declared in the object type's meta data; callers use it to
            // avoid asking GetLinkedObjects for a relation the type does not have.
            return coreObject.GetObjectType().Relations.Cast<IRelationInfo>().Any(relationInfo => relationInfo.Id == relationId);
        }

        /// <summary>
        /// Starts with the CP's own addressees, then walks the address managers linked to it. The
        /// work list grows while the for loop runs, since Count is reread each pass, so parent
        /// managers found through registered master systems and local address managers are visited
        /// too. The Contains check adds each one once, which also ends the walk, and every merge
        /// keeps the first entry seen for an object id.
        /// </summary>
        private void GetRegisterdCpAddresses(ICoreObject coreObject, IoType ioTypeToFind, IAddressNavigationService addressNavigation, out IDictionary<ObjectId, IEnumerable<IPropertyContainer>> registeredAddressees)
        {
            IDictionary<ObjectId, IEnumerable<IPropertyContainer>> addresseesList
                = addressNavigation.GetAddressees(coreObject, ioTypeToFind);

            // Find all Mastersystems to which the CP belongs via link AddressManagers
            using (ICoreObjectCollection addressManagerList = coreObject.GetLinkedObjects(ConfigDeviceData.AddressManagers.Id, GetLinkedObjectsFlags.SourceObjects))
            {
                // Copied into a list so it outlives the disposed collection and can be extended
                // inside the loop.
                IList<ICoreObject> ioSystemAndMasterSystem = new List<ICoreObject>(addressManagerList.Cast<ICoreObject>());

                    if (ioSystemAndMasterSystem.Count > 0)
                    {
                        for(int i = 0; i < ioSystemAndMasterSystem.Count; i++)
                        {
                            if (IsSupportedRelation(ioSystemAndMasterSystem[i], AddressManagerData.RegisteredMastersystems.Id))
                            {
                                using (ICoreObjectCollection localAddressManagers = ioSystemAndMasterSystem[i].GetLinkedObjects(AddressManagerData.RegisteredMastersystems.Id, GetLinkedObjectsFlags.SourceObjects))
                                {
                                    if (localAddressManagers != null && localAddressManagers.Count > 0)
                                    {
                                        foreach (ICoreObject localAddressManagerItem in localAddressManagers)
                                        {
                                            // Parents reached through a local address manager join
                                            // the work list and are visited later in the same
                                            // loop.
                                            if (IsSupportedRelation(localAddressManagerItem, MastersystemData.LocalAddressManagers.Id))
                                            {
                                                using (ICoreObjectCollection parentAddressManagers = localAddressManagerItem.GetLinkedObjects(MastersystemData.LocalAddressManagers.Id, GetLinkedObjectsFlags.SourceObjects))
                                                {
                                                    foreach (ICoreObject parentAddressManagerItem in parentAddressManagers)
                                                    {
                                                        if (!ioSystemAndMasterSystem.Contains(parentAddressManagerItem))
                                                        {
                                                            ioSystemAndMasterSystem.Add(parentAddressManagerItem);
                                                        }
                                                    }
                                                }
                                            }

                                            // An object that both consumes address ranges and owns
                                            // address managers also contributes the addressees of
                                            // its head modules.
                                            if (IsSupportedRelation(localAddressManagerItem, ConfigBaseData.AddressRangeConsumers.Id)
                                                && IsSupportedRelation(localAddressManagerItem, ConfigBaseData.OwnedAddressManagers.Id))
                                            {
                                                // Concat with the ContainsKey filter merges without
                                                // duplicate keys, so ToDictionary cannot throw on a
                                                // key that is already present; existing entries stay
                                                // unchanged.
                                                addresseesList = addresseesList
                                                    .Concat(GetRegisteredItemAddresses(localAddressManagerItem, MastersystemData.HeadModules.Id, addressNavigation, ioTypeToFind)
                                                    .Where(kvp => !addresseesList.ContainsKey(kvp.Key)))
                                                    .ToDictionary(x => x.Key, x => x.Value);
                                            }
                                        }
                                    }
                                }
                            }

                            // Every manager in the work list, with or without registered master
                            // systems, adds the addressees of its registered device items.
                            addresseesList = addresseesList
                                .Concat(GetRegisteredItemAddresses(ioSystemAndMasterSystem[i], AddressManagerData.RegisteredDeviceItems.Id, addressNavigation, ioTypeToFind)
                                .Where(kvp => !addresseesList.ContainsKey(kvp.Key)))
                                .ToDictionary(x => x.Key, x => x.Value);
                        }
                    }
            }

            // The out value is the merged dictionary, which is the CP's own addressees when no
            // address manager is linked.
            registeredAddressees = addresseesList;
        }

        /// <summary>
        /// Collects the start object's addressees and, when its type declares the relation, those
        /// of each linked source object. An object id already present keeps its first value;
        /// without the relation only the start object's own addressees are returned.
        /// </summary>
        private IDictionary<ObjectId, IEnumerable<IPropertyContainer>> GetRegisteredItemAddresses(ICoreObject startObject, RelationId relationId, IAddressNavigationService addressNavigation, IoType ioTypeToFind)
        {
            IDictionary<ObjectId, IEnumerable<IPropertyContainer>> addresseesList 
                                        = addressNavigation.GetAddressees(startObject, ioTypeToFind);

            if (IsSupportedRelation(startObject, relationId))
            {
                using (ICoreObjectCollection registeredItems = startObject.GetLinkedObjects(relationId, GetLinkedObjectsFlags.SourceObjects))
                {
                    if (registeredItems != null && registeredItems.Count > 0)
                    {
                        foreach (ICoreObject registeredItem in registeredItems)
                        {
                            IDictionary<ObjectId, IEnumerable<IPropertyContainer>> addressees 
                                        = addressNavigation.GetAddressees(registeredItem, ioTypeToFind);
                            addresseesList = addresseesList
                                .Concat(addressees
                                .Where(kvp => !addresseesList.ContainsKey(kvp.Key)))
                                .ToDictionary(x => x.Key, x => x.Value);
                        }
                    }
                }
            }

            return addresseesList;
        }

        /// <summary>
        /// Only attribute notifications are examined; the event fires once per notification when
        /// any changed attribute is Name, with an empty string as the sender.
        /// </summary>
        private void NotificationHandler(NotificationType notificationType, IObjectChangesHwcn objectChanges)
        {
            if (notificationType == NotificationType.Attribute)
            {
                bool isNameChanged = false;
                foreach (IAttributeChangeHwcn attribChange in objectChanges.GetChangedAttributes())
                {
                    if (attribChange.AttributeName == "Name")
                    {
                        isNameChanged = true;
                        break;
                    }
                }

                if (isNameChanged && OnModuleNameChanged != null)
                {
                    OnModuleNameChanged(string.Empty, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Adds at most one subscription per object id and stores the handle so
        /// UnSubscribeHwcnNotification can release it.
        /// </summary>
        private void SubscribeHwcnNotification(ICoreObject coreObject)
        {
            ObjectId objectId = coreObject.Id;

            if (!m_Notifications.ContainsKey(objectId))
            {
                m_Notifications[objectId] = m_ConfigObject.HwcnBasicsFacade.SubscribeHwcnNotification(NotificationType.Attribute, 
                                                                               ModelChangeTypes.AttributeValueChanged, 
                                                                               coreObject, NotificationHandler);
            }
        }

        /// <summary>
        /// Releases every stored subscription and empties the map, so the next refresh subscribes
        /// afresh; it is also callable from outside to stop notifications.
        /// </summary>
        internal void UnSubscribeHwcnNotification()
        {
            if (m_Notifications == null) return;

            foreach (KeyValuePair<ObjectId, IHwcnNotification> notification in m_Notifications)
            {
                notification.Value.Unsubscribe();
            }

            m_Notifications.Clear();
        }

        #endregion

        #region GetPipOb

        /// <summary>
        /// m_PipObs is assigned before the loop so that the Obs getter used inside the loop sees a
        /// non-null list and returns it instead of rebuilding. Each OB found for the PLC's name is
        /// stored together with its PIP number; without an OB service the list stays empty.
        /// </summary>
        private void UpdateItemsInternal(ICoreObject plcObject)
        {
            m_PipObs = new List<PipObItem>();
            if (ObAccess == null)
            {
                return;
            }

            foreach (var item in ObAccess.GetAllOBs(plcObject.GetName()))
            {
                ushort pip = item.Pip;

                Obs.Add(new PipObItem(){Ob = item, Pip = pip});
            }
        }

        #endregion 

        #region AddressDetails 

        /// <summary>
        /// Internally calls to fill the address details.
        /// </summary>
        /// <param name="addressPropertyContainer"></param>
        /// <param name="moduleCoreObject"></param>
        /// <param name="obs"></param>
        private void FillAddressDetails(IPropertyContainer addressPropertyContainer, ICoreObject moduleCoreObject, IList<PipObItem> obs)
        {
            // The information about the name of the device is taken from the module
            // which holds the common data.
            ICoreObject addressObjectWithCommonFlag = GetAddressObjectWithCommonFlag(moduleCoreObject);

            // The integer io type keeps all flag bits; it becomes AddressType on the row and is
            // tested bitwise by the filter helpers.
            int ioType = (int)addressPropertyContainer.GetIoType();
            string stringIoType = GetStringIOType(ioType);

            // Range and OB text are computed for every container, including those skipped by the
            // test below.
            AddressRange addressRange = GetAddressRange(addressPropertyContainer);
            string obString = GetObString(addressPropertyContainer, obs);
            DeviceItemType deviceItemTypeOfSubmodule = DeviceItemType.Get(moduleCoreObject);

            //Fill the details here..
            AddressDetails tempAddressDetails = new AddressDetails(addressPropertyContainer);

            // CPU-owned addresses get no row. GetAddressRange never sets EndByte below StartByte,
            // so the second test holds for every container.
            if (!deviceItemTypeOfSubmodule.Cpu && addressRange.StartByte <= addressRange.EndByte)
            {
                // The system addresses taken from the bus helpers here are overwritten a few lines
                // below by the node address lookup, which starts from these same fields.
                m_Iosystemaddress = m_ProfinetAddress.GetIoBusSystemAddress(moduleCoreObject, deviceItemTypeOfSubmodule, m_Iosystemaddress);
                m_mastersystemaddress = m_ProfibusAddress.GetMasterBusSystemAddress(moduleCoreObject, deviceItemTypeOfSubmodule, m_mastersystemaddress);

                // Type of the primitive I/O: I, Q, PI, PQ
                tempAddressDetails.Type = stringIoType;
                tempAddressDetails.StartAddress = addressRange.StartAddress;
                tempAddressDetails.EndAddress = addressRange.EndAddress;

                // Remote virtual IDevices are named through the address container's tag; every
                // other module shows the name of its common-data object.
                if (DeviceItemType.IsVirtualSlave(moduleCoreObject) && IsRemotePdevIdevice(moduleCoreObject))
                {
                    tempAddressDetails.ModelName = GetVirtualDeviceName(moduleCoreObject, addressPropertyContainer);
                }
                else
                {
                    ICoreAttributes? common2 = addressObjectWithCommonFlag.GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes;
                    if (common2 != null)
                    {
                        tempAddressDetails.ModelName = common2.Name;
                    }
                }

                bool isSlaveSubModuleProfibus = false;
                bool isSlaveSubModuleProfinet = false;
                string nodeAddress = string.Empty;
                // The lookup uses the per-device cache and returns a cached entry before any link
                // navigation.
                DeviceNodeAddress deviceNodeAddress = GetSlaveDeviceNodeAddress(moduleCoreObject, m_deviceNodeAddress);
                NodeAddress nodeAddressType = deviceNodeAddress.NodeAddr;
                m_Iosystemaddress = deviceNodeAddress.IoSystemAddress;
                m_mastersystemaddress = deviceNodeAddress.MasterSystemAddress;

                // Only new devices are added; DeviceName stays null when no device was found, and
                // such results are not cached.
                if (deviceNodeAddress.DeviceName != null && !m_deviceNodeAddress.ContainsKey(deviceNodeAddress.DeviceName))
                {
                    m_deviceNodeAddress.Add(deviceNodeAddress.DeviceName, deviceNodeAddress);
                }

                // Non registered IO and Master System.
                ICoreAttributes? coreAttributes = moduleCoreObject.GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes;
                // Sets at most one of the two flags, based on the bus system of the node address;
                // the text stays empty when there is no node address.
                nodeAddress = GetNodeAddress(nodeAddressType, nodeAddress, out isSlaveSubModuleProfinet, out isSlaveSubModuleProfibus);

                tempAddressDetails.RackNumber = GetRackNumber(addressObjectWithCommonFlag);
                tempAddressDetails.Slot = GetSlotNumber(addressObjectWithCommonFlag);
                tempAddressDetails.DeviceName = FillDeviceName(addressObjectWithCommonFlag);
                // A 16-bit container shows as 2 bytes, a 4-bit one as 4 bits.
                tempAddressDetails.Size = GetModuleAddressLength(addressPropertyContainer);
                tempAddressDetails.DeviceNumber = c_NotAvailable;
                
                tempAddressDetails.SystemName = FillSystemName(deviceNodeAddress, isSlaveSubModuleProfinet, isSlaveSubModuleProfibus);
                tempAddressDetails.CoreObject = moduleCoreObject;

                // Both helpers are called for every row; each receives its own system address and
                // its own flag.
                m_ProfibusAddress.FillSlaveNumber(moduleCoreObject, m_mastersystemaddress, tempAddressDetails, coreAttributes, nodeAddress, isSlaveSubModuleProfibus, c_PbNodeAddress);
                m_ProfinetAddress.FillSlaveNumber(moduleCoreObject, m_Iosystemaddress, tempAddressDetails, coreAttributes, nodeAddress, isSlaveSubModuleProfinet, c_IeNodeAddress);
               
                MultiLanguageString pipString = GetPipString(addressPropertyContainer);

                // Counts the row as input or output and appends it to the result list.
                FillIoDetails(ioType, obString, tempAddressDetails, stringIoType, pipString);
                // The exclusive or is true when exactly one flag is set. Since GetNodeAddress sets
                // at most one, a row without a node address gets no SystemAddress and no IsPnDp,
                // and PostPNDPFilter drops it under a PROFINET or PROFIBUS filter.
                if (isSlaveSubModuleProfibus ^ isSlaveSubModuleProfinet)
                {
                    if (isSlaveSubModuleProfinet)
                    {
                        // DeviceNodeAddress is a value type, as it is built from default and then
                        // assigned, so this IsPnDpType change lands in the local copy only; the
                        // row receives it through IsPnDp below.
                        deviceNodeAddress.IsPnDpType = TypePnDp.Profinet;
                        tempAddressDetails.SystemAddress = m_Iosystemaddress;
                    }
                    else
                    {
                        deviceNodeAddress.IsPnDpType = TypePnDp.Profibus;
                        tempAddressDetails.SystemAddress = m_mastersystemaddress;
                    }
                    tempAddressDetails.IsPnDp = deviceNodeAddress.IsPnDpType;
                }
            }

            // Runs for every container, including CPU addresses that produced no row.
            RegisterParentForIoSystem(addressObjectWithCommonFlag, deviceItemTypeOfSubmodule);
        }

        /// <summary>
        /// For remote PdevIdevice retrieving the device name on the basis of Tag.
        /// It is not needed to call this method in case of other connected I device.
        /// </summary>
        /// <param name="remoteVirtualDevice"></param>
        /// <param name="addressPropertyContainer"></param>
        /// <returns></returns>
        private string GetVirtualDeviceName(ICoreObject remoteVirtualDevice, IPropertyContainer addressPropertyContainer)
        {
            // Picks the object whose name is shown. A tag of -1, the value passed to GetTag, means
            // the virtual device itself; a positive tag selects the element of its parent whose
            // position number equals the tag, so tag 2 picks the element at position 2. Tag 0 or
            // no matching element leaves the parent, and a missing attribute set gives an empty
            // string.
            ICoreObject? parentOfObjectWithCommonFlag = remoteVirtualDevice.GetParent();
            int tagValue = addressPropertyContainer.GetTag(-1);
            if (tagValue == -1)
            {
                parentOfObjectWithCommonFlag = remoteVirtualDevice;
            }
            else if(tagValue > 0)
            {
                using (ICoreObjectCollection elements = parentOfObjectWithCommonFlag.GetLinkedObjects(DomainModel.HWObjectData.Elements, GetLinkedObjectsFlags.SourceObjects))
                {
                    foreach (ICoreObject element in elements)
                    {
                        // position 1 belongs to self (DeviceProxy -example)
                        int pos = AttributeUtilities.GetPositionNumber(element);
                        if (tagValue == pos)
                        {
                            parentOfObjectWithCommonFlag = element;
                            break;
                        }
                    }
                }
            }

            ICoreAttributes? coreAttributes = parentOfObjectWithCommonFlag.GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes;
            if (coreAttributes != null)
            {
                return coreAttributes.Name;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Method to check whether device is a remote PdevIdevice.
        /// </summary>
        /// <param name="moduleCoreObject"></param>
        /// <returns>true if remote PdevIdevice, otherwise false</returns>
        private bool IsRemotePdevIdevice(ICoreObject? moduleCoreObject)
        {
            // True only when the PnIsLocalVirtualIDevice expando attribute can be read and is
            // false; a null module or an unreadable attribute gives false.
            if (moduleCoreObject != null)
            {
                if (CoreAttributeAccess.GetAttribute<bool>(moduleCoreObject, "PnIsLocalVirtualIDevice", typeof(IPersistentExpandoData).FullName, out bool isLocalVirtualIDevice, false, false) == CoreAttributeAccess.AccessCode.Ok)
                {
                    if (!isLocalVirtualIDevice)// IDevices located on remote ProfinetComm have IsLocalVirtualIDevice = false
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For submodules the common-data object is watched as well, so renaming it raises
        /// OnModuleNameChanged.
        /// </summary>
        private void RegisterParentForIoSystem(ICoreObject parent, DeviceItemType deviceItemTypeOfSubmodule)
        {
            if (deviceItemTypeOfSubmodule.Submodule)
            {
                // Registering for notifications for Attribute Value changed notifications for Name on Profinet
                // node, which is also actually the device name property object
                SubscribeHwcnNotification(parent);
            }
        }

        /// <summary>
        /// GetLength is called with 8 as its argument. The loop moves the end byte forward while
        /// more than one byte of bits remains. Whole bytes print as plain numbers: start 10 with
        /// length 16 leaves endByte 11 and length 8, giving 10 to 11, and length 0 gives the start
        /// byte twice. Any other remainder prints bit addresses: start 5, offset 0, length 12
        /// leaves endByte 6 and length 4, giving 5.0 to 6 + 3 × 0.1 = 6.3.
        /// </summary>
        private AddressRange GetAddressRange(IPropertyContainer addressPropertyContainer)
        {
            AddressRange addressRange = new AddressRange();

            int startAddress = addressPropertyContainer.GetStartAddress();
            int bitOffset = addressPropertyContainer.GetBitOffset(0);
            int length = addressPropertyContainer.GetLength(byteConvertor);

            int endByte = startAddress;
            while(length > byteConvertor)
            {
                endByte++;
                length -= byteConvertor;
            }

            if(length == 0 || length == byteConvertor)
            {
                addressRange.EndAddress = endByte.ToString(CultureInfo.InvariantCulture);
                addressRange.StartAddress = startAddress.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // With offset 3 and a remaining length of 2, the bits are 3 and 4, so byte 5 ends
                // at 5 + (3 + 1) × 0.1 = 5.4.
                var endAddress = endByte + (bitOffset + (length - 1)) * floatConvertor;
                addressRange.EndAddress = endAddress.ToString("N1", CultureInfo.InvariantCulture); //N1 - formating for having dot always
                addressRange.StartAddress = (startAddress + bitOffset * floatConvertor).ToString("N1", CultureInfo.InvariantCulture);
            }

            addressRange.EndByte = endByte;
            addressRange.StartByte = startAddress;

            return addressRange;
        }
       
        /// <summary>
        /// Formats as name followed by the address in brackets; a system named Sys with IO system
        /// address 100 gives Sys [100]. PROFINET is used if both flags are set, and neither gives
        /// the placeholder.
        /// </summary>
        private string FillSystemName(DeviceNodeAddress deviceNodeAddress, bool isProfinet, bool isProfibus)
        {
            string returnValue;
            if (isProfinet)
            {
                returnValue = string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", deviceNodeAddress.SystemName, deviceNodeAddress.IoSystemAddress);
            }
            else
            if (isProfibus)
            {
                returnValue = string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", deviceNodeAddress.SystemName, deviceNodeAddress.MasterSystemAddress);
            }
            else
            {
                returnValue = c_NotAvailable;
            }
            return returnValue;
        }

        /// <summary>
        /// Length is read with 0 as the argument; 8 bits or more are shown as whole bytes by
        /// integer division, so 12 bits show as 1 byte, and anything under 8 is shown in bits.
        /// </summary>
        string GetModuleAddressLength(IPropertyContainer addressPropertyContainer)
        {
            string returnValue;
            
            int returnAddress = addressPropertyContainer.GetLength(0);
            if (returnAddress >= byteConvertor)
            {
                returnValue = string.Format("{0} {1}", returnAddress / byteConvertor, Resources.Text_Bytes);
            }
            else
            {
                returnValue = string.Format("{0} {1}", returnAddress, Resources.Text_Bits);
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the placeholder when no parent device exists. The head is the device itself for
        /// HMI systems, otherwise it depends on the IsCentral attribute; when that attribute cannot
        /// be read, no head is chosen and an empty name is returned.
        /// </summary>
        private string FillDeviceName(ICoreObject addressObjWithCommonFlag)
        {
            string name;
            ICoreObject? parentDevice = NavigationUtilities.GetDevice(addressObjWithCommonFlag);
            if (parentDevice == null)
            {
                return c_NotAvailable;
            }

            // Head module, 
            ICoreObject? head = null;
            if (Subtype.IsSystemHMI(addressObjWithCommonFlag)) // HMI adress is connected to module unlike other even when plugged to headmodule
            {
                // Device is it own head module.
                head = NavigationUtilities.GetDevice(addressObjWithCommonFlag);
            }
            else if (CoreAttributeAccess.GetAttribute<bool>(parentDevice, "IsCentral", typeof(IDeviceData).FullName, out bool isCentral, false, false) == CoreAttributeAccess.AccessCode.Ok)
            {
                // Central devices show the CPU of the module, distributed ones their head module;
                // if navigation finds none, the first Heads link from GetHeadModule is tried.
                head = isCentral ? NavigationUtilities.GetCpuOfModule(addressObjWithCommonFlag) : NavigationUtilities.GetHeadmodule(addressObjWithCommonFlag);
                if (head == null)
                    head = GetHeadModule(addressObjWithCommonFlag);
            }

            name = string.Empty;
            if (head != null)
            {
                // The type name is appended in brackets and the head subscribed for renames only
                // when both texts are non-empty; otherwise the plain name, possibly empty, is
                // returned.
                CoreAttributeAccess.GetAttribute<string>(head, "Name", typeof(ICoreAttributes).FullName, out name, string.Empty, true);

                string invariantTypeName;
                if (CoreAttributeAccess.GetAttribute<string>(head, "InvariantTypeName", typeof(IDeviceItemData).FullName, out invariantTypeName, string.Empty, true) == CoreAttributeAccess.AccessCode.Ok &&
                    !name.IsNullOrEmpty() && !invariantTypeName.IsNullOrEmpty())
                {
                    name = string.Format("{0} [{1}]", name, invariantTypeName);
                    this.SubscribeHwcnNotification(head);
                }
            }

            return name;
        }

        /// <summary>
        /// Returns the HeadModule of DeviceItem.
        /// </summary>
        /// <param name="deviceItem"></param>
        /// <returns></returns>
        public static ICoreObject? GetHeadModule(ICoreObject? deviceItem)
        {
            // Returns the first object linked through Heads, or null for a null item or when no
            // link exists.
            ICoreObject? returnObject = null;
            if (deviceItem != null)
            {
                using (ICoreObjectCollection hmi = deviceItem.GetLinkedObjects(DeviceItemBaseData.Heads))
                {
                    if (hmi != null && hmi.Count > 0)
                        returnObject = hmi[0];
                }
            }

            return returnObject;
        }

        /// <summary>
        /// Input rows are counted when their type text contains the input text, which also covers
        /// starred types if their text contains it; output rows count only on an exact match with
        /// the output text.
        /// </summary>
        private void FillIoDetails(int ioType, string obString, AddressDetails tempAddressDetails, string stringIoType, MultiLanguageString pipString)
        {
            if (stringIoType.Contains(Resources.Text_I))
            {
                m_Inputs++;
            }
            else if (stringIoType == Resources.Text_Q)
            {
                m_Outputs++;
            }

            tempAddressDetails.PIP = pipString;
            tempAddressDetails.OB = new MultiLanguageString(obString);
            tempAddressDetails.AddressType = ioType;
            m_AddressDetailsCollection.Add(tempAddressDetails);
        }
        #endregion

        #region Node Address
        /// <summary>
        /// Starts from the current system address fields, so a module outside any bus system keeps
        /// the previous values. Only parents whose Subtype contains Device are examined. The cache
        /// is checked first; on a miss, the first system assigned to the device decides between the
        /// PROFINET and PROFIBUS node address helpers, with that system's name copied in. Results
        /// are cached by the caller, not here.
        /// </summary>
        private DeviceNodeAddress GetSlaveDeviceNodeAddress(ICoreObject module,
                                                            IDictionary<string,DeviceNodeAddress> nodeAddressMapping)
        {
            DeviceNodeAddress deviceNodeAddress = default(DeviceNodeAddress);
            ICoreObject? device = NavigationUtilities.GetDevice(module);
            deviceNodeAddress.IoSystemAddress = m_Iosystemaddress;
            deviceNodeAddress.MasterSystemAddress = m_mastersystemaddress;
            if (device != null)
            {
                ICoreAttributes? deviceData = device!.GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes;
                if (deviceData != null && deviceData.Subtype.Contains("Device"))
                {
                    deviceNodeAddress.DeviceName = device!.ToString();

                    // Speed Optimization - while expanding the Profinet alike systems, even if there are thousands of non-registered addresses, as they all belong to same device,
                    // it is very wasteful to search the Node Address of the device everytime an address is found.
                    if (nodeAddressMapping.TryGetValue(deviceNodeAddress.DeviceName, out DeviceNodeAddress deviceNodeAddressFound))
                    {
                        deviceNodeAddress = deviceNodeAddressFound;
                        return deviceNodeAddress;
                    }

                    // CM/CP.
                    var linkObjects = ((IHwcnBasicsFacade)device.LoadHwcnBasicsFacadeDlc()).LinkNavigator.GetObjects(device, "LinkNavigator", "GetMasterAndSubsystemsAssignedExt");
                    // Only the first assigned system is examined; any others are ignored.
                    if (linkObjects.Count > 0)
                    {
                        var coreAttributes = linkObjects[0].GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes;
                        // The device's children are passed to the node address helpers; the
                        // collection is disposed once the helper returns.
                        using (var settings = device.GetLinkedObjects(DeviceItemData.Children, GetLinkedObjectsFlags.SourceObjects))
                        {
                            if (coreAttributes != null)
                            {
                                if (coreAttributes.Subtype.Equals("BusSystem.IOSystem", StringComparison.Ordinal))
                                {
                                    string networkSystemName;

                                    if (CoreAttributeAccess.GetAttribute<string>(linkObjects[0], "Name", typeof(ICoreAttributes).FullName, out networkSystemName, string.Empty, false) == CoreAttributeAccess.AccessCode.Ok)
                                    {
                                        deviceNodeAddress.SystemName = networkSystemName;
                                    }
                                    return m_ProfinetAddress.GetPnNodeAddress(deviceNodeAddress, linkObjects, settings);
                                }
                                else if (coreAttributes.Subtype.Equals("BusSystem.Mastersystem", StringComparison.Ordinal))
                                {
                                    string networkSystemName;

                                    if (CoreAttributeAccess.GetAttribute<string>(linkObjects[0], "Name", typeof(ICoreAttributes).FullName, out networkSystemName, string.Empty, false) == CoreAttributeAccess.AccessCode.Ok)
                                    {
                                        deviceNodeAddress.SystemName = networkSystemName;
                                    }
                                    return m_ProfibusAddress.GetPbDeviceNodeAddress(deviceNodeAddress, linkObjects, settings);
                                }
                            }
                        }
                    }
                }
            }

            // Reached when no device, no matching subtype or no known bus system is found; the
            // result then carries only the two carried-over system addresses.
            return deviceNodeAddress;
        }

        /// <summary>
        /// Utility to get the Node Address for both Profibus and Profinet network systems.
        /// </summary>
        /// <param name="nodeAddressType"></param>
        /// <param name="nodeAddress"></param>
        /// <param name="isSlaveSubModuleProfibus"></param>
        /// <param name="isSlaveSubModuleProfinet"></param>
        /// <returns></returns>
        private string GetNodeAddress(NodeAddress nodeAddressType, string nodeAddress, out bool isSlaveSubModuleProfinet, out bool isSlaveSubModuleProfibus)
        {
            // Without a node address both flags stay false and the passed text comes back
            // unchanged. Otherwise the text is replaced, and the flag set depends on the bus
            // system subtype; any other subtype sets neither flag.
            isSlaveSubModuleProfinet = false;
            isSlaveSubModuleProfibus = false;
            if (nodeAddressType.NodeAddr != null)
            {
                if (nodeAddressType.BusSystem == "BusSystem.IOSystem")
                {
                    isSlaveSubModuleProfinet = true;
                }
                else if (nodeAddressType.BusSystem == "BusSystem.Mastersystem")
                {
                    isSlaveSubModuleProfibus = true;
                }
                nodeAddress = nodeAddressType.NodeAddr;
            }

            return nodeAddress;
        }

        #endregion

        #region CommonData
        /// <summary>
        /// This method gets the module whose parent has its link to CommonData. The structural object hierarchy is:
        /// device --> device_cpu_submodule - Structural duties
        /// device_cpu_submodule --> device_submodule - Logical Duties : IsNotSelectableInDiagnosticsAddress is true
        /// device_submodule --> device_submodule - Logical Duties
        /// So we will climb until we don't get the module with common data.
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        private ICoreObject GetAddressObjectWithCommonFlag(ICoreObject module)
        {
            // First moves to the parent when it is a module that is not a plain CPU (a CPU that is
            // also a head module still qualifies). Then it climbs until an object whose
            // UICapabilities has its lowest bit set: 5 & 1 = 1 stops the climb, 4 & 1 = 0 goes on.
            // Unreadable attributes also climb, and reaching the top returns null.
            int updatedAddressOrNot = 0;
            var parent = module.GetParent();
            if (parent != null)
            {
                DeviceItemType parentDeviceItemType = DeviceItemType.Get(parent);
                if (parentDeviceItemType.Module && (!parentDeviceItemType.Cpu || parentDeviceItemType.Headmodule))
                {
                    module = parent;
                }
            }

            while (updatedAddressOrNot == 0 && module != null)
            {
                if (CoreAttributeAccess.GetAttribute<object>(module, "UICapabilities", typeof(IDeviceItemData).FullName, out var obj)
                                == CoreAttributeAccess.AccessCode.Ok)
                {
                    updatedAddressOrNot = (int)(Convert.ToInt64(obj, CultureInfo.InvariantCulture) & 1);

                    if (updatedAddressOrNot != 0)
                    {
                        break;
                    }
                }

                module = module.GetParent();
            }

            return module;
        }

        /// <summary>
        /// -99 marks that no rack was found; otherwise the first rack's position number is shown as
        /// invariant text.
        /// </summary>
        private string GetRackNumber(ICoreObject addressObjectWithCommonFlag)
        {
            int rackNumberAs = -99;
            var coreObjects = m_ConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(addressObjectWithCommonFlag, "LinkNavigator", "GetRack");

            if(coreObjects.Count > 0 && CoreAttributeAccess.GetAttribute<int>(coreObjects[0], "PositionNumber", typeof(IDeviceItemData).FullName, out var rackNumber) == CoreAttributeAccess.AccessCode.Ok)
            {
                rackNumberAs = (int)rackNumber;
            }
            
            if (rackNumberAs != -99)
            {
                return (rackNumberAs).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                return c_NotAvailable;
            }
        }

        /// <summary>
        /// Shows the OB that ObAndPipPicker picks for the container as name followed by its
        /// absolute name in brackets, or the placeholder when none is found.
        /// </summary>
        private string GetObString(IPropertyContainer addressPropertyContainer, IList<PipObItem> obs)
        {
            string obString = c_NotAvailable;

            var ob = ObAndPipPicker.GetRequiedOb(obs, addressPropertyContainer, m_ConfigObject);
            if (ob != null)
            {
                obString = ob.OBName + "[" + ob.AbsoluteName + "]";
            }

            return obString;
        }

        /// <summary>
        /// Returns the mapped position number, or the placeholder when it is null or empty.
        /// </summary>
        private string GetSlotNumber(ICoreObject addressObjectWithCommonFlag)
        {
            string mappedPositionNumber = GeneralUtilities.GetMappedPositionNumber(addressObjectWithCommonFlag);
            if (!string.IsNullOrEmpty(mappedPositionNumber))
            {
                return mappedPositionNumber;
            }
            else
            {
                return c_NotAvailable;
            }
        }

        private MultiLanguageString GetPipString(IPropertyContainer addressPropertyContainer)
        {
            MultiLanguageString pipString;

            // PIP is fetched either from ProcessImagePartNumberS7Plus or ProcessImagePartNumber.

            bool supportsAddressingByRuntimeIdentifier;
            // CPUs addressed by runtime identifier keep the PIP in a different container property
            // than other CPUs.
            CoreAttributeAccess.AccessCode value = CoreAttributeAccess.GetAttribute(m_ConfigObject.CoreObject, "SupportsAddressingByRuntimeIdentifier", typeof(DomainModel.IControllerTarget).FullName, out supportsAddressingByRuntimeIdentifier, false, false);
            
            int scratchPip = -1; // no PIP Configured
            IPropertyAdapter pip;

            if (value == CoreAttributeAccess.AccessCode.Ok && supportsAddressingByRuntimeIdentifier)
            {
                pip = addressPropertyContainer["ProcessImagePartNumberS7Plus"];
            }
            else
            {
                pip = addressPropertyContainer["ProcessImagePartNumber"];
            }

            if (pip != null)
            {
                // The property value is unboxed as an int; a missing property leaves -1, meaning
                // no PIP configured.
                scratchPip = (int)pip.PropertyValue;
            }

            Subtype deviceItemSubtype = Subtype.Get(m_ConfigObject);
            // These CPU families show texts from the CPU's PIP picker collection, which is null
            // unless the configured object is a CPU. -1 cast to ushort becomes 65535 and is looked
            // up like any other key; a missing key shows the placeholder.
            if (Subtype.IsSystem1500(m_ConfigObject)
                || Subtype.IsSystem1200(m_ConfigObject)
                || deviceItemSubtype.ToString().Contains("Simotion")
                || Subtype.IsWinAC1500(m_ConfigObject)) 
            {
                if (PipPickerCollection != null && PipPickerCollection.Keys.Contains((ushort)scratchPip))
                {
                    pipString = PipPickerCollection[(ushort)scratchPip];
                }
                else
                {
                    pipString = c_NotAvailable; // no PIP picker collection
                }
            }
            else
            {
                // All other families take the text from ProcessImagePartData for the raw number,
                // including -1.
                pipString = m_PipData.GetString(scratchPip);
            }

            return pipString;
        }
        #endregion CommonData

        #region Free Address Ranges

        /// <summary>
        /// Runs an address verification in address-list mode for the module and io type and reads
        /// the free ranges from its detailed result; nothing is added when the result offers no
        /// free-range details.
        /// </summary>
        private void FillFreeAddressRanges(ICoreObject module, IoType ioType)
        {
            IAddressVerificationSet addressVerificationSet = AddressService.GetAddressVerificationSetFactory().GetInstance();
            addressVerificationSet.Addressee = module;
            addressVerificationSet.ChangedAttributes[AddressVerificationMode.ObjectName] = AddressVerificationModeValue.AddressList;
            addressVerificationSet.IoType = ioType;
            AddressService.GetManagementService().VerifyAddress(addressVerificationSet);

            IAddressVerificationFreeRangesDetails? details = addressVerificationSet.DetailedResult.GetService(typeof(IAddressVerificationFreeRangesDetails)) as IAddressVerificationFreeRangesDetails;

            if (details == null)
                return;

            // need to ToList() constructs to prevent an error
            foreach (string freeAddressRange in details.FreeAddressRanges.Select(item => item.ToString()).ToList())
            {
                AddressDetails free = new AddressDetails();
                free.CoreObject = module;
                free.Type = (ioType == IoType.ProcessImageOutput) ? Resources.Text_Q : Resources.Text_I;
                // Each range text is split at dots; fewer than five parts skips the range,
                // otherwise part 0 is the start and part 4 the end.
                string[] arr = freeAddressRange.Split(new char[] { '.' });
                if (arr.Length >= 5)
                {
                    string startAddress = arr[0];
                    string endAddress = arr[4];
                    // The check may also raise the start by one before the row is filled.
                    if (IsRedundantGapAddress(ref startAddress, endAddress, free.Type))
                    {
                        free.StartAddress = startAddress;
                        free.EndAddress = endAddress;
                        free.ModelName = Resources.Text_Gap;
                        free.PIP = new MultiLanguageString(c_NotAvailable);
                        free.OB = new MultiLanguageString(c_NotAvailable);
                        free.RackNumber = c_NotAvailable;
                        free.Slot = c_NotAvailable;
                        free.DeviceName = c_NotAvailable;
                        // Size counts both end bytes: start 10 and end 13 give 4 bytes; a
                        // non-numeric start or end shows the placeholder.
                        if (Int32.TryParse(startAddress, out int startAddressInt) && Int32.TryParse(endAddress, out int endAddressInt))
                        {
                            // Size value is always byte length. Length start from beginning byte until last bit of end byte.
                            free.Size = string.Format("{0} {1}", (endAddressInt - startAddressInt)+1, Resources.Text_Bytes);
                        }
                        else
                        {
                            free.Size = c_NotAvailable;
                        }


                        free.DeviceNumber = c_NotAvailable;
                        free.SystemName = c_NotAvailable;

                        m_AddressDetailsCollection.Add(free);
                    }
                }
            }
        }
        /// <summary>
        /// Determines if the new address does have identical address to previous gap address 
        /// and returns indicator if it is redundant gap address and
        /// if address is shifted by an increment know it is identified too.
        /// </summary>
        /// <param name="startAddress">Start address of the gap - may be incremented to non redundant gap</param>
        /// <param name="endAddress">End address of the gap</param>
        /// <param name="type">ioType</param>
        /// <returns>true if it is not a redundant gap</returns>
        private bool IsRedundantGapAddress(ref string startAddress, string endAddress, string type)
        {
            //Verify do we have identical or shifted gap to some already calculated gap.
            foreach (AddressDetails current in m_AddressDetailsCollection)
            {
                // Compares with every row collected so far, module rows and earlier gaps alike,
                // that has the same type text. Same start and end drops the gap; same start but
                // another end raises the start by one, so 20 becomes 21, and keeps it. Only the
                // first row with that start is checked, and a shifted start must be integer text.
                if (type.Equals(current.Type) && startAddress.Equals(current.StartAddress))
                {
                    if (endAddress.Equals(current.EndAddress))
                    { // identical near gap
                        return false;
                    }
                    else
                    { // increment shifted near gap
                        startAddress = (Convert.ToInt32(startAddress, CultureInfo.InvariantCulture) + (int)1).ToString(CultureInfo.InvariantCulture);
                    }
                    break;//no other gap would be identical
                }
            }
            return true;
        }
        #endregion

        #region Utility
        /// <summary>
        /// In default case we return Process Input as the address is I type neither O*. The way it is written is not flexible. 
        /// If it will be required we can convert this into switch.
        /// </summary>
        /// <param name="ioType"></param>
        /// <returns></returns>
        private string GetStringIOType(int ioType)
        {
            // The output bit is tested first, so a value carrying both bits shows as output;
            // transition counter, partition and any other value all map to the starred input text.
            string stringAddresses;
            if ((ioType & IOTypes.ProcessImageOutput) != 0)
            {
                stringAddresses = Resources.Text_Q;
            }
            else if ((ioType & IOTypes.ProcessImageInput) != 0)
            {
                stringAddresses = Resources.Text_I;
            }
            else if ((ioType & IOTypes.ProcessImageTransitionCounter) != 0)
            {
                stringAddresses = Resources.Text_IStar;
            }
            else if ((ioType & IOTypes.ProcessImagePartition) != 0)
            {
                stringAddresses = Resources.Text_IStar;
            }
            else
            {
                stringAddresses = Resources.Text_IStar;
            }

            return stringAddresses;
        }

        /// <summary>
        /// If the filter matches the address details properties to Profinet or Profibus filters OR the row is Gap and it is allowed adding to the view
        /// and if it has generated properly the system address matches the device position number to which to filter objects then true is resulting.
        /// </summary>
        /// <param name="addressDetails">Address to check</param>
        /// <param name="filterType"> The current type of the filter to test for the address</param>
        /// <param name="originalFilterResult">true if adding address to view for the I,O, I/O selections</param>
        /// <param name="isGapAllowed">true if adding gap rows to the filtered cellection is allowed for current selection</param>
        /// <param name="positionNumber">The Profibus or Profinet device to overview if such overview is selected or 0 if everything shall be overviewed</param>
        /// <returns></returns>
        private bool PostPNDPFilter(AddressDetails addressDetails, TypePnDp filterType, bool originalFilterResult, bool isGapAllowed, int positionNumber)
        {
            // Rows are kept or dropped from their bus system type, the gap name and the system
            // address, in addition to the selection result passed in.
            bool isProfinetAddress = addressDetails.IsPnDp == TypePnDp.Profinet;
            bool isProfibusAddress = addressDetails.IsPnDp == TypePnDp.Profibus;
            bool isGapAddress = addressDetails.ModelName == Resources.Text_Gap && isGapAllowed && originalFilterResult;
            string systemAddressContainsNumber = addressDetails.SystemAddress ?? string.Empty;
            // Without a bus filter a row that passed the selection is kept as it is.
            if (originalFilterResult && filterType.Equals(TypePnDp.none))
            { //nothing to revise
                return true;
            }
            else
            { //revise filters

                // With a filter, a row needs the matching IsPnDp and a SystemAddress equal to the
                // position number as text, such as 100 and 100; gap rows skip both checks when
                // gaps are allowed. Without a filter a row that failed the selection gives false,
                // because every term needs originalFilterResult.
                return (filterType.Equals(TypePnDp.Profinet) && originalFilterResult && isProfinetAddress
                    || filterType.Equals(TypePnDp.Profibus) && originalFilterResult && isProfibusAddress
                    || isGapAddress)
                    && ( systemAddressContainsNumber.Equals
                            (positionNumber.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal)
                         || isGapAddress );
            }
        }
        /// <summary>
        /// Filters only the addresses whose address is represents Input address based on the filter.
        /// </summary>
        /// <param name="addressDetails"></param>
        /// <param name="filteredAddressDetails"></param>
        /// <param name="filterType"></param>
        private void AddInputAddressDetails(AddressDetails addressDetails, ICollection<AddressDetails> filteredAddressDetails, TypePnDp filterType, int positionNumber)
        {
            // Keeps rows without the output bit that are not gaps, so starred input types count as
            // inputs too.
            bool originalFilterResult =
                !((addressDetails.AddressType & IOTypes.ProcessImageOutput) != 0
                 ||addressDetails.ModelName == Resources.Text_Gap);

            if (PostPNDPFilter(addressDetails,filterType, originalFilterResult, false, positionNumber))
            {
                filteredAddressDetails.Add(addressDetails);
            }
        }

        /// <summary>
        /// Filters only the addresses whose address is represents Ouput address based on the filter.
        /// </summary>
        /// <param name="addressDetails"></param>
        /// <param name="filteredAddressDetails"></param>
        /// <param name="filterType"></param>
        private void AddOutputAddressDetails(AddressDetails addressDetails, ICollection<AddressDetails> filteredAddressDetails, TypePnDp filterType, int positionNumber)
        {
            // Keeps rows with the output bit set that are not gaps.
            bool originalFilterResult =
               ((addressDetails.AddressType & IOTypes.ProcessImageOutput) != 0
                && addressDetails.ModelName != Resources.Text_Gap);

            if (PostPNDPFilter(addressDetails, filterType, originalFilterResult, false, positionNumber))
            {
                filteredAddressDetails.Add(addressDetails);
            }
        }

        /// <summary>
        /// Filters only the addresses whose address is represents either input or output address address based on the filter.
        /// </summary>
        /// <param name="addressDetails"></param>
        /// <param name="filteredAddressDetails"></param>
        /// <param name="filterType"></param>
        private void AddInputOutputAddressDetails(AddressDetails addressDetails, ICollection<AddressDetails> filteredAddressDetails, TypePnDp filterType, int positionNumber)
        {
            // The two bit tests together cover every value, so any non-gap row is passed on to
            // PostPNDPFilter.
            bool originalFilterResult =
               (((addressDetails.AddressType & IOTypes.ProcessImageOutput) == 0
                || (addressDetails.AddressType & IOTypes.ProcessImageOutput) != 0)
                && addressDetails.ModelName != Resources.Text_Gap);

            if (PostPNDPFilter(addressDetails, filterType, originalFilterResult, false, positionNumber))
            {
                filteredAddressDetails.Add(addressDetails);
            }
        }

        /// <summary>
        /// Filters only the addresses whose address is represents address gaps based on the filter.
        /// </summary>
        /// <param name="addressDetails"></param>
        /// <param name="filteredAddressDetails"></param>
        /// <param name="filterType"></param>
        private void AddAddressOnlyDetails(AddressDetails addressDetails, ICollection<AddressDetails> filteredAddressDetails, TypePnDp filterType, int positionNumber)
        {
            // Only gap rows pass the selection; gaps are allowed, so the system address check is
            // skipped for them.
            bool originalFilterResult =
             (addressDetails.ModelName == Resources.Text_Gap);

            //As this filter doesn't care that the sybmodule and Master/IO system shall be equal.
            if (PostPNDPFilter(addressDetails, filterType, originalFilterResult, true, positionNumber))
            {
                filteredAddressDetails.Add(addressDetails);
            }
        }

        /// <summary>
        /// Filters only the addresses whose address is represents either input or gap address based on the filter.
        /// </summary>
        /// <param name="addressDetails"></param>
        /// <param name="filteredAddressDetails"></param>
        /// <param name="filterType"></param>
        private void AddInputAndAddressGapsAddressDetails(AddressDetails addressDetails, ICollection<AddressDetails> filteredAddressDetails, TypePnDp filterType, int positionNumber)
        {
            // Needs no output bit and a type text other than the output text; the inner or adds
            // nothing beyond the first test, so module inputs and input gaps both pass.
            bool originalFilterResult =
                 (((addressDetails.AddressType & IOTypes.ProcessImageOutput) == 0
                && (addressDetails.ModelName == Resources.Text_Gap
                || (addressDetails.AddressType & IOTypes.ProcessImageOutput) == 0))
                && addressDetails.Type != Resources.Text_Q);

            if (PostPNDPFilter(addressDetails, filterType, originalFilterResult, true, positionNumber))
            {
                filteredAddressDetails.Add(addressDetails);
            }
        }

        /// <summary>
        /// Filters only the addresses whose address is represents either output or gap address based on the filter.
        /// </summary>
        /// <param name="addressDetails"></param>
        /// <param name="filteredAddressDetails"></param>
        /// <param name="filterType"></param>
        private void AddOutputAndAddressGapsAddressDetails(AddressDetails addressDetails, ICollection<AddressDetails> filteredAddressDetails, TypePnDp filterType, int positionNumber)
        {
            // Needs the output type text plus either the output bit or an address type of 0; gap
            // rows pass through the Gap name, module rows through the output bit.
            bool originalFilterResult =
                (((addressDetails.AddressType & IOTypes.ProcessImageOutput) != 0
                || addressDetails.AddressType == 0)
                && (addressDetails.ModelName == Resources.Text_Gap
                    || (addressDetails.AddressType & IOTypes.ProcessImageOutput) != 0)
                && addressDetails.Type == Resources.Text_Q);

            //As this filter doesn't care that the sybmodule and Master/IO system shall be equal.
            if (PostPNDPFilter(addressDetails, filterType, originalFilterResult, true, positionNumber))
            {
                filteredAddressDetails.Add(addressDetails);
            }
        }

        /// <summary>
        /// Filters the addresses whose address is represents either input, output or address gap based on the filter.
        /// </summary>
        /// <param name="addressDetails"></param>
        /// <param name="filteredAddressDetails"></param>
        /// <param name="filterType"></param>
        private void AddInputOrOutputOrAddressGapsAddressDetails(AddressDetails addressDetails, ICollection<AddressDetails> filteredAddressDetails, TypePnDp filterType, int positionNumber)
        {
            // The first two tests are complementary, so every row passes here and only
            // PostPNDPFilter decides what is kept.
            bool originalFilterResult =
                ((addressDetails.AddressType & IOTypes.ProcessImageOutput) == 0
                || (addressDetails.AddressType & IOTypes.ProcessImageOutput) != 0
                || addressDetails.ModelName == Resources.Text_Gap);

            //As this filter doesn't care that the sybmodule and Master/IO system shall be equal.
            if (PostPNDPFilter(addressDetails, filterType, originalFilterResult, true, positionNumber))
            {
                filteredAddressDetails.Add(addressDetails);
            }
        }
        #endregion Utility
    }
        #endregion

}
