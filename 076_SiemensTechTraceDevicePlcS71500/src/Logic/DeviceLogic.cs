using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.PropertyEditor;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp.Definitions;
using Siemens.Welrator.Hwcn.Basics.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface.Exceptions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
using Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Common.ViewModel;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic
{
    /// <summary>
    /// Base class for all logic implementations of the device plugin.
    /// </summary>
    internal abstract class DeviceLogic : PropertyContainer, ITraceDeviceLogicInternal
    {
        private const string s_PropertyResourcePrefix = "Property_TraceDeviceLogic";
        private const string s_PvcTabId = "Global_Properties";
        private const string s_PvcNodeId = "TreeNodeConfiguration";
        /// <summary>
        /// Shared by every instance created through the two-argument constructor; it holds only the
        /// PvcContentDescriptions descriptor.
        /// </summary>
        private static readonly IEnumerable<HostedPropertyDescriptor> s_DeviceLogicPropertyDescriptors;
        private readonly IObjectTypeHelper m_ObjectTypeHelper;
        private readonly PvcContentProvider m_PvcContentProvider;
        private IEnumerable<IPvcContentDescriptionEx> m_PvcContentDescriptions;
        /// <summary>
        /// True between UpdateStart and UpdateFinish; while set, OnDeviceDataChanged raises
        /// nothing.
        /// </summary>
        private bool m_DisableDeviceDataChanged;
        private IFeedbackService m_FeedbackService;
        private IBaseConfigurationContainer m_BaseConfigurationContainer;

        /// <summary>
        /// Retrieves the configured size of the client data.
        /// </summary>
        /// <returns>ClientData size in byte.</returns>
        protected abstract uint GetClientDataLength();

        /// <summary>
        /// Creates the wrapper for device configuration.
        /// </summary>
        /// <returns>Wrapper depending on the device configuration version</returns>
        protected abstract IBaseConfigurationContainer CreateConfigurationContainer();

        private event EventHandler DeviceDataChanged;
        event EventHandler ITraceDeviceLogic.DeviceDataChanged
        {
            add
            {
                // Checked before adding, so only the first real subscriber registers with the
                // base. That registration hooks the configuration's ObjectChanged through
                // OnFirstEventRegistration.
                if (value != null && DeviceDataChanged == null)
                {
                    AddEventRegistration();
                }
                DeviceDataChanged += value;
            }
            remove
            {
                // Captured before removal, so the registration is dropped only when the last
                // handler goes. Removing from an empty event does nothing.
                bool registered = DeviceDataChanged != null;
                DeviceDataChanged -= value;
                if (registered && DeviceDataChanged == null)
                {
                    RemoveEventRegistration();
                }
            }
        }

        private IPvcContentDescriptionHelper ContentDescriptionHelper
        {
            get;
        }

        /// <summary>
        /// Gets whether event recording is supported.
        /// </summary>
        protected virtual bool SupportsToEventRecording
        {
            // False when no device information is available.
            get { return TraceDeviceInformation?.SupportsToEventRecording ?? false; }
        }

        /// <summary>
        /// Gets the <c>IAttributeSetHelper</c>.
        /// </summary>
        protected static IAttributeSetHelper AttributeSetHelper
        {
            get;
        }

        /// <summary>
        /// Gets the working context.
        /// </summary>
        protected IWorkingContext WorkingContext
        {
            get;
        }

        /// <summary>
        /// Gets the feedback service.
        /// </summary>
        protected IFeedbackService FeedbackService
        {
            // Loaded from the DLC manager on first access and cached for the lifetime of this
            // instance.
            get { return m_FeedbackService ?? (m_FeedbackService = BusinessLogicHelper.LoadDlc<IFeedbackService>(WorkingContext.DlcManager, "Siemens.Automation.CommonServices.FeedbackService", true)); }
        }

        /// <summary>
        /// Gets the device name.
        /// </summary>
        protected string DeviceName
        {
            get
            {
                // Reading Configuration creates the container as a side effect; "<unknown>" is
                // returned only when the factory yields null.
                if (Configuration == null)
                {
                    return "<unknown>";
                }
                return Configuration.DeviceName;
            }
        }

        /// <summary>
        /// Gets or sets the version of the configuration data found. 1.0 when none was found.
        /// </summary>
        protected Version FoundVersion { get; set; }

        /// <summary>
        /// Gets the <c>PropertyHelper</c>.
        /// </summary>
        protected IPropertyHelper PropertyHelper
        {
            get;
        }

        /// <summary>
        /// Gets the <c>EventsFileHelper</c>.
        /// </summary>
        protected IEventsFileHelper EventsFileHelper
        {
            get;
        }

        /// <summary>
        /// Gets a dictionary of all displayed properties and their respective update handler.
        /// </summary>
        protected IDictionary<IPropertyAdapter, EventHandler<PropertyAdapterUpdateEventArgs>> PropertyAdapters
        {
            get;
        }

        /// <summary>
        /// Gets the device information.
        /// </summary>
        protected ITraceDeviceInformation TraceDeviceInformation
        {
            get;
        }

        static DeviceLogic()
        {
            AttributeSetHelper = global::Siemens.TechTrace.Editor.Common._Helper.AttributeSetHelper.Instance;

            Type resources = typeof(Resources);
            Type context = typeof(DeviceLogic);

            // Capacity 1 because the list holds a single descriptor.
            s_DeviceLogicPropertyDescriptors = new PEList<HostedPropertyDescriptor>(1)
            {
                MetaDataHelper.CreateDescriptor(resources, context, s_PropertyResourcePrefix, TraceDeviceLogicPropertyAdapterId.PvcContentDescriptions)
            };
        }

        /// <summary>
        /// Gets the path of the device specific xml file which defines the PVC.
        /// </summary>
        protected virtual string DeviceXmlPath
        {
            get { return "TechTrace-Device-S71500-PropertyEditor.xml"; }
        }

        string ITraceDeviceLogicInfo.PvcTabId
        {
            get { return s_PvcTabId; }
        }

        string ITraceDeviceLogicInfo.PvcNodeId
        {
            get { return s_PvcNodeId; }
        }

        Version IDataVersionInformation.CurrentVersion
        {
            // false yields the current data version and true the highest supported one, the same
            // call Configuration uses to seed FoundVersion.
            get { return Configuration.GetVersion(false); }
        }

        Version IDataVersionInformation.HighestSupportedVersion
        {
            get { return Configuration.GetVersion(true); }
        }

        Version IDataVersionInformation.FoundDataVersion
        {
            get { return FoundVersion; }
        }

        IWorkingContext IWorkingContextProvider.WorkingContext
        {
            get { return WorkingContext; }
        }

        IEnumerable<MultiLanguageString> ITraceDeviceLogic.ErrorDescriptions
        {
            get { return ErrorDescriptions; }
        }

        /// <summary>
        /// Gets or sets a collection of <c>PvcContentDescription</c>.
        /// </summary>
        public IEnumerable<IPvcContentDescriptionEx> PvcContentDescriptions
        {
            // Built lazily from the tree nodes that apply at first read and not rebuilt
            // afterwards. Assigning null through the setter makes the next read build it again.
            get { return m_PvcContentDescriptions ?? (m_PvcContentDescriptions = GetPvcContentDescription()); }
            protected set
            {
                // ObjectChanged is raised only when UpdateField reports that the value was taken
                // over.
                if (UpdateField(ref m_PvcContentDescriptions, value, TraceDeviceLogicPropertyAdapterId.PvcContentDescriptions))
                {
                    OnObjectChanged();
                }
            }
        }

        /// <summary>
        /// Gets the handling of the device configuration. Will be created if it not exists.
        /// </summary>
        public IBaseConfigurationContainer Configuration
        {
            get
            {
                // On first access, and again after OnDispose, a new container is created.
                // FoundVersion is seeded with its highest supported version until a read replaces
                // it.
                if (m_BaseConfigurationContainer == null)
                {
                    m_BaseConfigurationContainer = CreateConfigurationContainer();
                    FoundVersion = m_BaseConfigurationContainer.GetVersion(true);
                }
                return m_BaseConfigurationContainer;
            }
        }

        /// <summary>
        /// Gets the current trace configuration, which belongs to the device.
        /// </summary>
        public ITraceConfigurationReadOnly TraceConfigurationReadOnly
        {
            get
            {
                return BusinessLogicHelper.GetService<ITraceConfigurationReadOnly>(Configuration);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the object belongs to SIMATIC configuration (rather than trace configuration).
        /// </summary>
        public bool IsConfigurationObject
        {
            get
            {
                // A missing trace configuration passes null as the core object.
                return m_ObjectTypeHelper.IsConfigurationObject(TraceConfigurationReadOnly?.TraceCoreObject);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the configuration object belongs to distributed trace.
        /// </summary>
        public bool IsDistributedTraceRelated
        {
            get
            {
                ICoreObject coreObject = TraceConfigurationReadOnly?.TraceCoreObject;
                // False when there is no trace configuration or core object.
                return coreObject != null
                    && (DistributedTraceHelper.IsConfigurationObjectDistributedTraceRelated(coreObject)
                        || DistributedTraceHelper.IsJobObjectDistributedRelated(coreObject));
            }
        }

        /// <summary>
        /// Each entry is {node id, parent id}; Configuration is the root and has no parent.
        /// </summary>
        private readonly string[] m_TreeNodeConfiguration = new string[] { "TreeNodeConfiguration", null };
        private readonly string[] m_TreeNodeSignals = new string[] { "TreeNodeSignals", "TreeNodeConfiguration" };
        private readonly string[] m_TreeNodeEvents = new string[] { "TreeNodeEvents", "TreeNodeConfiguration" };
        private readonly string[] m_TreeNodeRecording = new string[] { "TreeNodeRecording", "TreeNodeConfiguration" };
        /// <summary>
        /// Sampling, Ltt, Trigger and TraceToCard hang below Recording, not below Configuration.
        /// </summary>
        private readonly string[] m_TreeNodeSampling = new string[] { "TreeNodeSampling", "TreeNodeRecording" };
        private readonly string[] m_TreeNodeLtt = new string[] { "TreeNodeLtt", "TreeNodeRecording" };
        private readonly string[] m_TreeNodeTrigger = new string[] { "TreeNodeTrigger", "TreeNodeRecording" };
        private readonly string[] m_TreeNodeTraceToCard = new string[] { "TreeNodeTraceToCard", "TreeNodeRecording" };

        /// <summary>
        /// Initializes a new instance of the DeviceLogic class.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <param name="traceDeviceInformation">Device information.</param>
        protected DeviceLogic(IWorkingContext workingContext, ITraceDeviceInformation traceDeviceInformation)
            : this(s_DeviceLogicPropertyDescriptors, workingContext, traceDeviceInformation)
        {
        }

        /// <summary>
        /// Initializes a new instance of the DeviceLogic class.
        /// </summary>
        /// <param name="properties">Property descriptions.</param>
        /// <param name="workingContext">The working context.</param>
        /// <param name="traceDeviceInformation">Device information.</param>
        protected DeviceLogic(IEnumerable<HostedPropertyDescriptor> properties, IWorkingContext workingContext, ITraceDeviceInformation traceDeviceInformation)
            : base(properties, GetCommandProcessor(workingContext))
        {
            // Device data change notifications are enabled from construction on.
            m_DisableDeviceDataChanged = false;

            WorkingContext = workingContext;
            ContentDescriptionHelper = PvcContentDescriptionHelper.Instance;
            PropertyHelper = global::Siemens.TechTrace.Editor.Common._Helper.PropertyHelper.Instance;
            EventsFileHelper = global::Siemens.TechTrace.Editor.Common._Helper.EventsFileHelper.Instance;
            m_ObjectTypeHelper = ObjectTypeHelper.Instance;
            m_PvcContentProvider = PvcContentProvider.Instance;


            PropertyAdapters = new PEDictionary<IPropertyAdapter, EventHandler<PropertyAdapterUpdateEventArgs>>();

            TraceDeviceInformation = traceDeviceInformation;
        }


        /// <summary>
        /// Releases all resources.
        /// </summary>
        public void Dispose()
        {
            // All cleanup goes through OnDispose so that derived classes can extend it.
            OnDispose();
        }

        IPropertyValidateValue ITraceDeviceLogic.GetPropertyValidator(string propertyName)
        {
            return GetPropertyValidator(propertyName);
        }

        void ITraceDeviceLogic.WriteDeviceData(XmlWriter xmlWriter, WriteDeviceDataReason reason)
        {
            WriteDeviceData(xmlWriter, reason);
        }

        void ITraceDeviceLogic.UpdateStart()
        {
            UpdateStart();
        }

        void ITraceDeviceLogic.UpdateFinish()
        {
            UpdateFinish();
        }

        /// <summary>
        /// Releases the configuration container.
        /// </summary>
        protected virtual void OnDispose()
        {
            // Nulled so that a later access to Configuration builds a fresh container instead of
            // using a disposed one.
            if (m_BaseConfigurationContainer != null)
            {
                m_BaseConfigurationContainer.Dispose();
                m_BaseConfigurationContainer = null;
            }
        }

        /// <summary>
        /// When overridden in a derived class, returns a service object or <see langword="null"/> if no service is available.
        /// </summary>
        /// <param name="serviceType">Requested service type.</param>
        /// <returns>Service object or <see langword="null"/>.</returns>
        protected override object GetService(Type serviceType)
        {
            // Requests for this type, the working context or the command processor are answered
            // here before the configuration is consulted.
            if (serviceType == typeof(IWorkingContextProvider))
            {
                return this;
            }

            if (serviceType == typeof(IWorkingContext))
            {
                return WorkingContext;
            }

            if (serviceType == typeof(ICommandProcessor))
            {
                return CommandProcessor;
            }

            if (serviceType == typeof(DeviceLogic))
            {
                return this;
            }

            if (serviceType == typeof(IBaseConfigurationContainer) || serviceType == typeof(BaseConfigurationContainer))
            {
                return Configuration;
            }

            if (serviceType == typeof(PvcContentDescription) || serviceType == typeof(IPvcContentDescriptionEx))
            {
                // Only the first description is returned; null when the sequence is empty.
                return PvcContentDescriptions.FirstOrDefault();
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Called after a property has been added. Returns a property descriptor for the added property, or null if the property is unknown.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns>Property descriptor or null.</returns>
        protected override IPropertyAdapter OnCreateAdapter(string name)
        {
            // Properties of this container win over configuration properties of the same name.
            IPropertyAdapter adapter = base.OnCreateAdapter(name);

            if (adapter != null)
            {
                return adapter;
            }

            if (Configuration is IPropertyContainer configurationPropertyContainer)
            {
                adapter = configurationPropertyContainer[name];

                if (adapter != null)
                {
                    // Wrapped so that the configuration's property appears as a property of this
                    // logic.
                    return new PropertyAdapterForwarder(this, adapter, name);
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieves the names of all additional properties. This list may be empty.
        /// </summary>
        /// <returns>Property names.</returns>
        protected override IList<string> OnGetProperties()
        {
            // Base names come first, then the configuration's names; duplicates are not removed.
            PEList<string> properties = new PEList<string>(base.OnGetProperties());

            if (Configuration is IPropertyContainer configurationPropertyContainer)
            {
                properties.AddRange(configurationPropertyContainer.Properties);
            }

            return properties;
        }

        /// <summary>
        /// Called after the first event registration. This method is not called again until all registrations become disposed.
        /// </summary>
        protected override void OnFirstEventRegistration()
        {
            base.OnFirstEventRegistration();

            if (Configuration is IPropertyContainer configurationPropertyContainer)
            {
                // Configuration changes are observed only while someone is registered here.
                configurationPropertyContainer.ObjectChanged += ConfigurationContainerChanged;
            }
        }

        /// <summary>
        /// Called after the last event registration has been disposed.
        /// </summary>
        protected override void OnLastEventUnregistration()
        {
            // Unhooked before the base teardown, the reverse of the order used on first
            // registration.
            if (Configuration is IPropertyContainer configurationPropertyContainer)
            {
                configurationPropertyContainer.ObjectChanged -= ConfigurationContainerChanged;
            }
            base.OnLastEventUnregistration();
        }

        /// <summary>
        /// Starts the process of updating this instance.
        /// </summary>
        protected virtual void UpdateStart()
        {
            m_DisableDeviceDataChanged = true;
        }

        /// <summary>
        /// Completes updating this instance.
        /// </summary>
        protected virtual void UpdateFinish()
        {
            m_DisableDeviceDataChanged = false;
        }

        /// <summary>
        /// The event handler function which calls this event must call this method to notify about any child object changes.
        /// </summary>
        /// <param name="e">Any event parameters.</param>
        protected virtual void OnDeviceDataChanged(EventArgs e)
        {
            if (!m_DisableDeviceDataChanged)
            {
                // Suppressed while an update is in progress; nothing is queued for later.
                BusinessLogicHelper.FireEventSafe(this, DeviceDataChanged, e);
            }
        }

        /// <summary>
        /// Gets the collection of error descriptions.
        /// </summary>
        protected virtual IEnumerable<MultiLanguageString> ErrorDescriptions
        {
            get
            {
                return Enumerable.Empty<MultiLanguageString>();
            }
        }

        /// <summary>
        /// Override to provide a validator for the respective property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>IPropertyValidateValue or null.</returns>
        protected virtual IPropertyValidateValue GetPropertyValidator(string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Writes the configuration data to the specified XmlWriter.
        /// </summary>
        /// <param name="xmlWriter">Xml writer to write to.</param>
        /// <param name="reason">Reason of the write: Save to model or work file.</param>
        protected virtual void WriteDeviceData(XmlWriter xmlWriter, WriteDeviceDataReason reason)
        {
            // Anything other than WriteToModel passes true; a null container writes nothing.
            Configuration?.WriteDeviceData(xmlWriter, reason != WriteDeviceDataReason.WriteToModel);
        }

        /// <summary>
        /// Reads the device configuration from the specified container and retrieves the found version.
        /// </summary>
        /// <param name="configuration">Configuration to read from.</param>
        /// <param name="useIdentPersistency">Whether the ident commands in IdentData should be applied.</param>
        /// <returns>Version of found data.</returns>
        protected Version ReadConfiguration(ITraceConfigurationReadOnly configuration, bool useIdentPersistency)
        {
            ExceptionHelper.ThrowIfNull(configuration, "configuration");

            // While someone is registered, the handler is detached for the read so the bulk read
            // does not raise a change per property. A single ObjectChanged follows instead, and no
            // DeviceDataChanged.
            if (HasRegistrations && Configuration is IPropertyContainer configurationPropertyContainer)
            {
                configurationPropertyContainer.ObjectChanged -= ConfigurationContainerChanged;
                FoundVersion = Configuration.ReadConfiguration(configuration, useIdentPersistency);
                configurationPropertyContainer.ObjectChanged += ConfigurationContainerChanged;
                OnObjectChanged();
            }
            else
            {
                // FoundVersion becomes null when there is no container.
                FoundVersion = Configuration?.ReadConfiguration(configuration, useIdentPersistency);
            }

            return FoundVersion;
        }


        /// <summary>
        /// Retrieves the table of objects which can be referred in the xml data.
        /// </summary>
        /// <returns>Dictionary of object names and objects.</returns>
        protected virtual IReadOnlyDictionary<string, object> GetObjectTable()
        {
            // The keys are the names the device XML file uses to refer to these controllers; each
            // call creates new controllers.
            return new ReadOnlyDictionary<string, object>(
                new Dictionary<string, object>(3)
                {
                    { "SignalsGridHandling", new SignalsController(this) },
                    { "TriggerHandling", new TriggerController(this) },
                    { "PersistentTracesHandling", new PersistentTracesController(this) }
                }
            );
        }

        private static ICommandProcessor GetCommandProcessor(IWorkingContext workingContext)
        {
            // Runs inside the constructor initializer, so a null context fails before the base
            // class is constructed.
            ExceptionHelper.ThrowIfNull(workingContext, "workingContext");
            return BusinessLogicHelper.LoadDlc<ICommandProcessor>(workingContext.DlcManager, DlcServiceId.CommandProcessor, true);
        }

        private IEnumerable<String[]> GetConfigTreeNodes()
        {
            ICoreObject coreObject = Configuration.GetService<ITraceConfiguration>().TraceCoreObject;

            bool isDistributedTraceRelated = IsDistributedTraceRelated;
            bool isLttObject = m_ObjectTypeHelper.IsLttObject(coreObject);

            // The list always keeps a parent ahead of its children.
            IList<String[]> treeNodes = new List<String[]>() {
                m_TreeNodeConfiguration,
                m_TreeNodeSignals,
            };

            // The events page appears only on devices that support event recording, and never for
            // LTT or distributed trace objects.
            if (SupportsToEventRecording && !isDistributedTraceRelated && !isLttObject)
            {
                treeNodes.Add(m_TreeNodeEvents);
            }

            treeNodes.Add(m_TreeNodeRecording);
            treeNodes.Add(m_TreeNodeSampling);

            // Example: an ordinary object on a device with event recording gets 7 nodes
            // (Configuration, Signals, Events, Recording, Sampling, Trigger, TraceToCard). An LTT
            // object gets 5, ending in Ltt, and a distributed one gets 5, ending in Trigger.
            if (isLttObject)
            {
                treeNodes.Add(m_TreeNodeLtt);
            }
            else if (isDistributedTraceRelated)
            {
                treeNodes.Add(m_TreeNodeTrigger);
            }
            else
            {
                treeNodes.Add(m_TreeNodeTrigger);
                treeNodes.Add(m_TreeNodeTraceToCard);
            }

            return treeNodes;
        }

        private IEnumerable<PvcContentDescription> GetPvcContentDescription()
        {
            IReadOnlyDictionary<string, object> objectTable = GetObjectTable();

            // The node list is computed here, before the description is loaded, and then captured
            // by the callback that adds it to the XML document.
            IEnumerable<String[]> treeNodesToAdd = GetConfigTreeNodes();

            PvcContentDescription description = ContentDescriptionHelper.GetDescription(
                DeviceXmlPath,
                objectTable,
                doc => m_PvcContentProvider.AddTreeNodesToXml(doc, treeNodesToAdd)
            );

            return new PvcContentDescription[] { description };
        }

        private void ConfigurationContainerChanged(object sender, EventArgs args)
        {
            // ObjectChanged is raised even during an update; only the device data change is
            // suppressed by UpdateStart.
            OnObjectChanged();
            OnDeviceDataChanged(args);
        }
    }
}
