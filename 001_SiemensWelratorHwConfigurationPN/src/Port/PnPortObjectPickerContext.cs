/*
 * Supplies the object picker used to choose a partner port for a local port, with OPPortSelection
 * serving as both view name and list scope. The constructor builds the root list once. It holds an
 * any-partner entry, an optional programmable peer entry, and one wrapper per station that
 * contains the connectable devices below it. Stations come from a project query for port device
 * items grouped by logical container. Each candidate port is checked with
 * PortUtility.CanConnectToPartnerPort against the local port and the current empty state of the
 * partner port. Selectability is delegated to the partner port adapter, and edit requests open the
 * properties dialog for any entry except the any-port and programmable peer headings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ProjectManager.StructureNode;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Port._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.Topology;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port
{
    /// <summary>
    /// Context for the OPPortSelection.xml definition that defines the layout of the Port selection list.
    /// </summary>
    public sealed class PnPortObjectPickerContext : IObjectPickerContext, IServiceProvider, ISelectableChecker,
        IEditOption
    {
        /// <summary>
        /// Used as the view name and as the only initial list view scope.
        /// </summary>
        private const string m_ViewName = "OPPortSelection";
        /// <summary>
        /// Access to the internal neutralized working context
        /// </summary>
        private IWorkingContext m_WorkingContext;
        /// <summary>
        /// Standard option for the new toolbar button
        /// </summary>
        private IObjectPickerNewOption m_DefaultNewOption;
        /// <summary>
        /// Standard option for the Tree mode
        /// </summary>
        private ObjectPickerTreeOption m_DefaultTreeOption = ObjectPickerTreeOption.Visible;
        /// <summary>
        /// Access to the list view root object
        /// </summary>
        private BrowsableCollection m_RootObjectCollection;
        /// <summary>
        /// BrowsingContext for the child objects
        /// </summary>
        private BrowsingContext m_TreeBrowsingContext;
        /// <summary>
        /// The list of scope(s) for the ListView providing access to the child objects
        /// </summary>
        private string[] m_ListViewScope;
        /// <summary>
        /// Remember changes to the picker icial state for further users of the context, e.g. Save Restore
        /// </summary>
        private IObjectPickerState m_ObjectPickerState;
        /// <summary>
        /// Action descriptor for object deletion
        /// </summary>
        private IObjectPickerDeleteConnectionInfo m_DeleteConnectionInfo;
        /// <summary>
        /// Set a filter on the browser roots. The filter is used to determine 
        /// which objects are put into the browsable collection of types to modify 
        /// the resulting browsable collection if necessary.
        /// </summary>
        private IBrowsingFilter m_BrowsingFilter;        
        /// <summary>
        /// The local port whose partner is being chosen; it is never null after construction.
        /// </summary>
        private IConfigBase m_Port;
        /// <summary>
        /// Source of the programmable peer entry, the selectable check and the empty-partner state
        /// used while building and filtering the list.
        /// </summary>
        private readonly IPnPartnerPortPropertyAdapterGUI m_PartnerPortAdapter;

        #region IObjectPickerContext Members
        public String ViewName
        {
            get
            {
                return m_ViewName;
            }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public PnPortObjectPickerContext(IWorkingContext wc, IBrowsingFilter browsingFilter, IConfigBase port, IPnPartnerPortPropertyAdapterGUI partnerPortAdapter, String filterText)
        {
            // Store parameters
            m_Port = port ?? throw new ArgumentNullException("port");
            // Only the port is checked for null; the working context, filter and adapter are
            // stored as given.
            m_WorkingContext = wc;
            m_BrowsingFilter = browsingFilter;
            // Define Member Variables
            m_ListViewScope = new String[] { ViewName };
            // The tree browsing context is built from the initial scope, and a later
            // SetListViewScope does not rebuild it.
            m_TreeBrowsingContext = new BrowsingContext(ViewName, m_ListViewScope);
            m_PartnerPortAdapter = partnerPortAdapter;
            IConfigBase project = NavigationUtilities.GetProject(m_Port);
            // The root list is computed once here. It stays null when the project has no core
            // context, when the local port has no linked interface, or when the query yields no
            // collection.
            m_RootObjectCollection = GetDevicesOfProjectWithFreePorts(project, port, filterText);
        }


        public bool EnableShowProperties
        {
            get
            {
                return true;
            }
        }

        #region IObjectPickerContext Members

        public BrowsingContext TreeBrowsingContext
        {
            get
            {
                return m_TreeBrowsingContext;
            }
            set
            {
                m_TreeBrowsingContext = value;
            }
        }


        /// <summary>
        /// Returns the filter given to the constructor, while ListFilter always returns null.
        /// </summary>
        public IBrowsingFilter Filter
        {
            get
            {
                return m_BrowsingFilter;
            }
        }

        string[] IObjectPickerContext.GetGenericBrowserListViewScopes()
        {
            return GetListViewScope();
        }

        public string[] GetListViewScope()
        {
            // Returns a copy so callers cannot change the stored scope array.
            string[] result = new string[m_ListViewScope.Length];
            this.m_ListViewScope.CopyTo(result, 0);
            return result;
        }

        public void SetListViewScope(string[] value)
        {
            // Stores the caller's array itself, not a copy; null is rejected.
            m_ListViewScope = value ?? throw new ArgumentNullException("value");
        }

        public IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        public IObjectPickerNewOption NewOptions
        {
            get
            {
                return m_DefaultNewOption;
            }
            set
            {
                m_DefaultNewOption = value;
            }
        }

        public ObjectPickerTreeOption TreeOptions
        {
            get
            {
                return m_DefaultTreeOption;
            }
            set
            {
                m_DefaultTreeOption = value;
            }
        }

        public IBrowsableCollection RootObjectCollection
        {
            get
            {
                return m_RootObjectCollection;
            }
        }
        
        public StringDictionary NamedFilterValues
        {
            get
            {
                return null;
            }
        }

        public IBrowsingSorter Sorter
        {
            get
            {
                return null;
            }
        }

        public String[] ConstrainLeafTypes()
        {
            return null;
        }

        public string[] ConstrainTypes()
        {
            return null;
        }

        public IObjectPickerDeleteConnectionInfo DeleteConnectionInfo
        {
            get
            {
                return m_DeleteConnectionInfo;
            }
            set
            {
                m_DeleteConnectionInfo = value;
            }
        }



        public IObjectPickerState ObjectPickerState
        {
            get
            {
                return m_ObjectPickerState;
            }
            set
            {
                m_ObjectPickerState = value;
            }
        }


        #endregion


        #region IServiceProvider Members

        /// <summary>
        /// Only ISelectableChecker resolves, to this instance; every other service type yields
        /// null.
        /// </summary>
        public object GetService(Type serviceTyp)
        {
            if (serviceTyp == typeof(ISelectableChecker))
            {
                return this;
            }
            return null;
        }


        public IBrowsable DefaultParent
        {
            get
            {
                return null;
            }
        }

        public IBrowsingFilter ListFilter
        {
            get
            {
                return null;
            }
        }
        #endregion



        #region ISelectableChecker Members

        public bool IsSelectable(object selectedObject)
        {
            // Picker selection rules come entirely from the partner port adapter.
            return this.m_PartnerPortAdapter.IsSelectable(selectedObject);
        }

        #endregion


        /// <summary> 
        /// Returns the list of devices o the project with ports with free connectors fort a location port,
        /// with all ports registered in BrowserCollectionBase()container 
        /// </summary>        
        private BrowsableCollection GetDevicesOfProjectWithFreePorts(IConfigBase project, IConfigBase localPort, string filterText)
        {
            // Any null along this chain ends the build with no root list.
            if (project?.HwcnBasicsFacade?.CurrentConfigCoreContext?.CoreContext == null)
            {
                return null;
            }

            // A local port without a linked interface gets no root list.
            ICoreObject linkedInterface = localPort.CoreObject.GetLinkedObject(DeviceItemData.Interface);
            if (linkedInterface == null)
            {
                return null;
            }           

            ICoreContext coreContext = project.HwcnBasicsFacade.CurrentConfigCoreContext.CoreContext;

            BrowsableCollection rootCollection = new BrowsableCollection(BrowsableCollectionBehavior.Detached);
            // The any-partner entry goes in first so it can be removed again at the end if other
            // entries were added.
            rootCollection.Add(TopologyObjectPickerPropertyAdapter.AnyPartner);

            // BrowsableCollectionBase container for communication ports of config objects
            m_PartnerPortAdapter.ProgrammablePeerGUIPort.AddToObjectPickerIfPossible(rootCollection);
            // GetValues all communication ports

            const string queryString =
                "USING Siemens.Welrator.HwConfiguration.Model " +
                "SELECT d.OBJECTS " +
                "FROM DERIVED(DeviceItemBaseData) d " +
                "WHERE (d.IDeviceItemData.DeviceItemType & 0x4000) <> 0x0";
            // The query selects every derived device item whose DeviceItemType has the 0x4000 bit
            // set; the grouping and per-station checks below narrow these down.
            IQueryExpression queryExpression = coreContext.CreateQuery(queryString);
            ICoreObjectCollection ports = coreContext.GetCoreObjectCollection(queryExpression, CollectionFlag.Evaluated, true);

            if (ports == null)
            {
                return null;
            }
            // The collection is disposed once grouping and wrapping finish, so every read of ports
            // stays inside this block.
            using (ports)
            {
                 // Keys are logical containers, and within each list the ports keep the order the
                 // query returned them in.
                 Dictionary<ICoreObject, List<ICoreObject>> devicesWithFreePorts = new Dictionary<ICoreObject, List<ICoreObject>>();

                foreach (ICoreObject port in ports)
                {

                    // Ports are grouped by their logical container. A port without one is
                    // skipped, as it cannot be listed under a station.
                    ICoreObject microDevice = port.GetLinkedObject(Automation.DomainModel.BaseDeviceItemData.LogicalContainer);
                    if (microDevice == null)
                    {
                        continue;
                    }
                    List<ICoreObject> listOfPorts = null;
                    // The first port of a container creates its list, and later ports append to
                    // it.
                    if (!devicesWithFreePorts.TryGetValue(microDevice, out listOfPorts))
                    {
                        listOfPorts = new List<ICoreObject>();
                        devicesWithFreePorts.Add(microDevice, listOfPorts);
                    }
                    listOfPorts.Add(port);
                }

                // Each station yields at most one wrapper.
                foreach (KeyValuePair<ICoreObject, List<ICoreObject>> coreObject in devicesWithFreePorts)
                {
                    ICoreObject station = coreObject.Key;
                    // When the station's own name matches, its devices are listed unfiltered by
                    // passing null; otherwise the filter is applied to each device name. With
                    // filter "ET", a station named "ET200" shows all its devices, while one named
                    // "PLC_1" shows only devices whose name contains "ET".
                    bool correctFilter = FilterMatches(station, filterText);

                    List<IBrowsable> virtualChildren =
                        this.GetVirtualChildrenOfStation(localPort, coreObject.Value, correctFilter ? null : filterText);

                    // Stations without any connectable, matching device are left out.
                    if (virtualChildren.Count > 0)
                    {
                        rootCollection.Add(new PnBrowsableWrapper(station, virtualChildren));
                    }
                }
            }

            // With an empty partner port, the any-partner entry is dropped as soon as anything
            // else was added. A count of 1 means it is the only entry, and then it stays.
            if (IsPartnerPortEmpty() && rootCollection.Count > 1)
            {
                rootCollection.Remove(TopologyObjectPickerPropertyAdapter.AnyPartner);
            }

            return rootCollection;
        }

        private List<IBrowsable> GetVirtualChildrenOfStation(IConfigBase selectedPort, List<ICoreObject> foundPorts, String filterText)
        {
            List<ICoreObject> children = new List<ICoreObject>();

            foreach (ICoreObject port in foundPorts)
            {
                ICoreObject container = port.GetLinkedObject(DeviceItemData.Container);
                ICoreObject linkedInterface = port.GetLinkedObject(DeviceItemData.Interface);
                // A port needs both a container and an interface, and ports whose container is an
                // online device item are skipped by comparing full type names.
                if (container != null && linkedInterface != null && container.GetObjectType().FullName != typeof(Online.Model.OnlineDeviceItemData).FullName)
                {
                    // The candidate is resolved to its config object through the local port's
                    // facade before the connect check.
                    IConfigBase partnerPort = selectedPort.HwcnBasicsFacade.GetConfigObject(port);
                    if (PortUtility.CanConnectToPartnerPort(selectedPort, partnerPort, IsPartnerPortEmpty()))
                    {
                        ICoreObject containerToAdd = null;

                        // When the container differs from the interface, the container itself is
                        // listed.
                        if (container.Id != linkedInterface.Id)
                        {
                            containerToAdd = container;
                        }
                        else
                        {
                            // if port is a container itself get modularDevice or DP head
                            containerToAdd = GetContainer(linkedInterface, DeviceItemData.Container, AttributeValues.DeviceItemTypes.ProfinetIoDevice | AttributeValues.DeviceItemTypes.ModularProfinetIoDevice);
                            if (containerToAdd == null)
                            {
                                // hmm , interface is a containter, but not PROFINET IO
                                // return Parent (for DP master system)
                                containerToAdd = GetContainer(linkedInterface, DeviceItemData.Parent, AttributeValues.DeviceItemTypes.ProfinetIoDevice | AttributeValues.DeviceItemTypes.ModularProfinetIoDevice);
                            }
                        }

                        // Several ports of one device map to the same container, and Contains
                        // keeps it listed once; a null filterText lets every container through.
                        if (containerToAdd != null && !children.Contains(containerToAdd) && FilterMatches(containerToAdd, filterText))
                        {
                            children.Add(containerToAdd);
                        }
                    }
                }
            }

            List<IBrowsable> resultChildren = new List<IBrowsable>();
            foreach (ICoreObject child in children)
            {
                // Wrappers are created in the order the devices were first found.
                resultChildren.Add(new PnBrowsableWrapper(child));
            }

            return resultChildren;
        }

        /// <summary>
        /// Walks up along containerId until it reaches a DeviceItemBaseData whose device item type
        /// matches any of the given flags. Only an ancestor is ever returned, never the start
        /// object. The result is null when the start or any link on the way is null or not a
        /// DeviceItemBaseData.
        /// </summary>
        private static ICoreObject GetContainer(ICoreObject coreObject, RelationId containerId, AttributeValues.DeviceItemTypes possibledeviceItemTypeOfContainer)
        {
            if (coreObject == null)
            {
                return null;
            }

            if (!coreObject.IsTypeOf(typeof(Siemens.Welrator.HwConfiguration.Model.DeviceItemBaseData).FullName))
            {
                return null;
            }

            // get the container of the module
            ICoreObject parentModule = coreObject.GetLinkedObject(containerId);

            if (parentModule == null)
            {
                return null;
            }

            if (!parentModule.IsTypeOf(typeof(Siemens.Welrator.HwConfiguration.Model.DeviceItemBaseData).FullName))
            {
                return null;
            }

            // check if the container is the device
            if (DeviceItemType.Get(parentModule).IsAnyTypeOf(possibledeviceItemTypeOfContainer))
            {
                return parentModule; // yes the module stands directly in a modular-device
            }
            else
            {
                // Each call moves one level up, so the walk ends at the first matching, missing or
                // non-device-item link.
                return PnPortObjectPickerContext.GetContainer(parentModule, containerId, possibledeviceItemTypeOfContainer);
            }
        }

        private static bool FilterMatches(ICoreObject coreObject, String filterText)
        {
            // Null or empty filter text, or the programmable peer heading used as filter, matches
            // every object.
            if (String.IsNullOrEmpty(filterText) || filterText == PNFunctions.Heading_PnIoProgrammablePeer)
            {
                return true;
            }

            object name = AttributeUtilities.GetAttribute(coreObject, "Siemens.Automation.ObjectFrame.ICoreAttributes", "Name");

            // A missing Name attribute becomes empty text, which contains no non-empty filter, so
            // such objects fail the filter.
            string name2 = (name == null ? String.Empty : name.ToString());

            // Case-insensitive substring match; for example, filter "et" matches "ET200SP".
            return (name2.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private bool IsPartnerPortEmpty()
        {
            return m_PartnerPortAdapter.IsEmptyValue();
        }

        #region IEditOption

        bool IEditOption.IsAvailable
        {
            get
            {
                return true;
            }
        }

        bool IEditOption.CanEdit(IBrowsable selection)
        {
            if (selection == null)
            {
                return false;
            }

            // Only picker port entries showing the any-port or programmable peer heading are
            // read-only; every other non-null selection, stations included, can be edited.
            if (selection is PnPortBrowsableObject)
            {
                String result = selection.ToString();

                if (result == PNFunctions.Heading_AnyPort || result == PNFunctions.Heading_PnIoProgrammablePeer)
                {
                    return false;
                }
            }

            return true;
        }

        void IEditOption.Edit(ICommandProcessor commandProcessor, IBrowsable selection)
        {
            if (selection == null)
            {
                // A null selection is ignored silently, while a null command processor is an
                // error.
                return;
            }

            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // Editing opens the application's properties dialog for the single selected entry.
            ICommand cmd = commandProcessor.CreateCommand("Application.ShowPropertiesDialog", new IBrowsable[] { selection });
            commandProcessor.Execute(cmd);
        }

        #endregion

    }
}
