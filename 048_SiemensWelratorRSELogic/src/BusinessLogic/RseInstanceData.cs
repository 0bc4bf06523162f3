/*
 * Holds the per-CPU state for one diagnostics configuration: the CPU core object, a settings proxy
 * and the services these need. Construction validates the inputs, reads the CPU's supported OB
 * numbers to seed the settings proxy, and subscribes to CPU-deleted and block added/deleted
 * events. Services are resolved lazily from the injected service provider, so that provider must
 * be set before any lazy property is read. CreateStation reads the system diagnostics graph
 * through the accessor and turns it into a Station via the hardware analysis. Block events keep
 * the proxy's OB lists in step, and Dispose, which also runs when the CPU object is deleted,
 * undoes every subscription.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Logic.Scripting;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.RSE.Logic.Adapter;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    /// <summary>
    /// Acts as its own block-logic facade, service provider and browsing extender, so callers such
    /// as the property container and the user block collection receive this object and query it
    /// instead of the underlying services.
    /// </summary>
    public class RseInstanceData : IRseInstanceData, IRSEIecplFacade, IBusinessLogicObject, IServiceProvider, IDisposable, IBrowsableExtender
    {
        #region fields

        /// <summary>
        /// Facade calls are forwarded here; the constructor accepts it without a null check, and
        /// user-triggered disposal sets it to null.
        /// </summary>
        IRSEIecplFacade m_RseIecplFacade = null;

        IRseSettingsProxy m_SettingsProxy = null;
        /// <summary>
        /// Set once in the constructor and never replaced, so every lazy service and the settings
        /// proxy work against the same CPU.
        /// </summary>
        IRSECoreObject m_CpuCoreObject = null;

        //for RseIecplFacade and RseBLAccess
        INodeBaseInfo m_HostNode = null;
        /// <summary>
        /// Filled by CreateStation and kept between calls.
        /// </summary>
        IStation m_Station = null;

        // Lazy loading _ServiceProvider over RseIecplFacade:
        IServiceProvider m_RseServiceProvider = null;

        /// <summary>
        /// Each of these service fields starts null and is filled on the first read of its matching
        /// private property, then reused for the lifetime of the instance.
        /// </summary>
        private IOBConfigurationService m_LazyLoadedOBConfigurationService = null;
        private IRseBlockService m_LazyLoadedRseBlockService = null;
        private IHwcnInformationProvider m_LazyLoadedHwcnService = null;
        private IHardwareAnalysis m_LazyLoadedHardwareAnalysis = null;
        private ISysDiagGraphReader m_LazyLoadedSysDiagGraphReader = null;
        private IRseMetaDataService m_LazyLoadedMetaDataService = null;
        /// <summary>
        /// Supplies the system diagnostics graph as a memory stream; the constructor rejects null.
        /// </summary>
        private IObjectFrameAccessorService m_SdelAccessor = null;

        /// <summary>
        /// Only stored and returned through ServiceCookie; nothing in this class reads it
        /// otherwise.
        /// </summary>
        int m_ServiceCookie;

        /// <summary>
        /// Handles returned by block-event registration, kept so Dispose can unregister; null means
        /// not registered or already released.
        /// </summary>
        private ICookie m_AddedCookie;
        private ICookie m_DeletedCookie;

        #region Lazy initialized fields
        /// <summary>
        /// Created on first access of UserBlockDataCollection and disposed with this object.
        /// </summary>
        IUserBlockDataCollection m_UserBlockDataCollection;
        #endregion Lazy initialized fields

        //flag to let it store that communication with CPU- this is a workaround
        private bool m_WorkaroundFastMode = false;

        /// <summary>
        /// Makes Dispose idempotent: a second call, or the finalizer after an explicit Dispose,
        /// does nothing.
        /// </summary>
        private bool m_IsDisposed;
        #endregion fields

        #region properties
        public IRseSettingsProxy SettingsProxy
        {
            get
            {
                return m_SettingsProxy;
            }
        }

        public IRSECoreObject CpuCoreObject
        {
            get
            {
                return m_CpuCoreObject;
            }
        }

        /// <summary>
        /// Contains all parameters of the UserBlocks
        /// </summary>
        public IUserBlockDataCollection UserBlockDataCollection
        {
            get
            {
                if (m_UserBlockDataCollection == null)
                {
                    // The collection is created through the instance factory rather than the
                    // service provider, so Init must run before first use; it receives this object
                    // so it can reach the settings and facade members.
                    m_UserBlockDataCollection = (IUserBlockDataCollection)Siemens.Welrator.Rse.Interfaces.InstanceFactory.CreateInstance(typeof(IUserBlockDataCollection));
                    // Initialize after instantiation by calling the Init function for proper operation.
                    // Must pass this RseInstanceData object to pass all references to the method
                    m_UserBlockDataCollection.Init(this, m_RseServiceProvider);
                }
                return m_UserBlockDataCollection;
            }
        }
        #endregion properties

        #region methods

        /// <summary>
        /// builds up the Project hardware representation as station object and sets all cpu information with the settingsProxy. 
        /// returns null if Project cpu hardware is empty
        /// </summary>
        /// <returns></returns>
        public IStation CreateStation(IDiagnosticAlarmManager alarmManager, IFeedbackLog compileOutputLog, out bool valid)
        {
            // May return a cached node or null; see GetSysDiagGraph for when the graph is re-read.
            INodeBaseInfo hostDiagNode = this.GetSysDiagGraph();
            if (hostDiagNode != null)
            {
                // A fresh Station is built on each call that finds a graph, and
                // ConvertDiagNodesIntoHardwareProjection may replace it through the ref parameter.
                this.m_Station = new Station(this.CpuCoreObject, this);
                // The top node is exported before conversion so the hardware analysis sees the
                // whole graph first.
                this.HardwareAnalysis.ExportTopNode(hostDiagNode);
                this.HardwareAnalysis.ConvertDiagNodesIntoHardwareProjection(ref this.m_Station, hostDiagNode, this.SettingsProxy, compileOutputLog, alarmManager);
            }
            // If no graph was found, m_Station keeps whatever an earlier successful call stored,
            // so valid can still be true and the old station is returned.
            if (this.m_Station == null)
            {
                valid = false;
            }
            else
            {
                valid = true;
            }
            return this.m_Station;
        }


        private INodeBaseInfo GetSysDiagGraph()
        {
            // The graph is reused only when fast mode is on and a node is already cached;
            // otherwise it is rebuilt on every call, so hardware changes are picked up.
            if (m_HostNode == null || !this.m_WorkaroundFastMode)
            {
                try
                {
                    // An empty or null stream leads to a null host node, which CreateStation
                    // treats as no hardware.
                    System.IO.MemoryStream memoryStream = this.m_SdelAccessor.GetSysdiagGraph(this.CpuCoreObject);
                    if ((memoryStream != null) && (memoryStream.Length > 0))
                    {
                        // Reading the graph resolves the reader service lazily on first use.
                        m_HostNode = this.MySysDiagGraphReader.GetDiagNodeInfosFromGraphDescription(memoryStream);
                        // HwcnService has to be called, after call of GetDiagNodeInfosFromGraphDescription
                        this.CpuCoreObject.AddHwcnDataToNodeInfos(m_HostNode);
                    }
                    else
                    {
                        m_HostNode = null;
                    }
                }
                catch (RseException)
                {
                    // An RseException from reading the graph or adding the hardware configuration
                    // data is swallowed and reported as no graph; other exception types propagate.
                    this.m_HostNode = null;
                }
            }
            return this.m_HostNode;
        }
        /// <summary>
        /// Reads all several ObNumbers for all types of Project.
        /// </summary>
        /// <returns></returns>
        public IList<int> ReadPlcSupportedObNumbers()
        {
            IList<int> obNumberList;

            // Innovation PLCs get a fixed list instead of asking the core object, e.g. such a CPU
            // always yields 1, 82, 83, 85, 86.
            if (this.m_CpuCoreObject.IsInnovationPLC)
            {
                obNumberList = this.ReadPlcSupportedObNumbersForInnovationPLCs();
            }
            else
            {
                obNumberList = this.m_CpuCoreObject.GetIecplOBNumbers();
            }
            return obNumberList;
        }
        // According to CPUProperties.xml CPU 1510SP-1 (+T) , CPU 1512SP-1 (+T), CPU 1511SP F-1 (+T), CPU 1513SP F-1 (+T)
        private IList<int> ReadPlcSupportedObNumbersForInnovationPLCs()
        {
            // A new list on each call, so callers may change it without affecting later calls.
            List<int> obNumberList = new List<int>();

            obNumberList.Add(1);//OB1

            obNumberList.Add(82);//OB82 Diagnostic Interrupt
            obNumberList.Add(83);//OB83 Pull Plug Interrupt
            obNumberList.Add(85);//OB85 Program Execution Error
            obNumberList.Add(86);//OB86 Drop-Out/Return of a Rack/Station Interrupt

            return obNumberList;
        }

        internal IServiceProvider RseServiceProvider
        {
            get
            {
                return m_RseServiceProvider;
            }
        }

        private IOBConfigurationService OBConfigurationService
        {
            get
            {
                if (m_LazyLoadedOBConfigurationService == null)
                {
                    // Resolved from the injected provider; if the provider has no such service the
                    // field stays null and the lookup is retried on the next read.
                    m_LazyLoadedOBConfigurationService = (IOBConfigurationService)m_RseServiceProvider.GetService(typeof(IOBConfigurationService));
                }
                return m_LazyLoadedOBConfigurationService;
            }
        }

        /// <summary>
        /// Reference to IRseBlockService service
        /// </summary>
        private IRseBlockService RseBlockService
        {
            get
            {
                if (m_LazyLoadedRseBlockService == null)
                {
                    m_LazyLoadedRseBlockService = (IRseBlockService)m_RseServiceProvider.GetService(typeof(IRseBlockService));
                }
                return m_LazyLoadedRseBlockService;
            }
        }

        /// <summary>
        /// Reference to IHwcnInformationProvider service
        /// </summary>
        private IHwcnInformationProvider HwcnService
        {
            get
            {
                if (m_LazyLoadedHwcnService == null)
                {
                    m_LazyLoadedHwcnService = (IHwcnInformationProvider)m_RseServiceProvider.GetService(typeof(IHwcnInformationProvider));
                }
                return m_LazyLoadedHwcnService;
            }
        }

        /// <summary>
        /// Reference to IHardwareAnalysis service
        /// </summary>
        private IHardwareAnalysis HardwareAnalysis
        {
            get
            {
                if (m_LazyLoadedHardwareAnalysis == null)
                {
                    // Unlike the other lazy services this one is created by the instance factory
                    // and initialized here with the provider and a module factory built on the
                    // same provider.
                    m_LazyLoadedHardwareAnalysis = (IHardwareAnalysis)Siemens.Welrator.Rse.Interfaces.InstanceFactory.CreateInstance(typeof(IHardwareAnalysis));
                    IModuleFactory moduleFactory = new ModuleFactory(m_RseServiceProvider);

                    m_LazyLoadedHardwareAnalysis.Init(m_RseServiceProvider, moduleFactory);
                }
                return m_LazyLoadedHardwareAnalysis;
            }
        }

        /// <summary>
        /// Reference to ISysDiagGraphReader service
        /// </summary>
        private ISysDiagGraphReader MySysDiagGraphReader
        {
            get
            {
                if (m_LazyLoadedSysDiagGraphReader == null)
                {
                    m_LazyLoadedSysDiagGraphReader = (ISysDiagGraphReader)m_RseServiceProvider.GetService(typeof(ISysDiagGraphReader));
                }
                return m_LazyLoadedSysDiagGraphReader;
            }
        }

        /// <summary>
        /// Reference to IRseMetaDataService service
        /// </summary>
        private IRseMetaDataService MetaDataService
        {
            get
            {
                if (m_LazyLoadedMetaDataService == null)
                {
                    m_LazyLoadedMetaDataService = (IRseMetaDataService)RseServiceProvider.GetService(typeof(IRseMetaDataService));
                }
                return m_LazyLoadedMetaDataService;
            }
            #endregion methods
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="RseInstanceData"/> class.
        /// </summary>
        /// <param name="rseIecplFacade">The facade to the block logic.</param>
        /// <param name="cpuCoreObject">The cpu core object.</param>
        /// <param name="sdelAccessor">The accessor for the system diagnostics graph.</param>
        /// <param name="rseServiceProvider"></param>
        public RseInstanceData(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject, IObjectFrameAccessorService sdelAccessor, IServiceProvider rseServiceProvider)
        {
            // Fields are assigned before any other call because ReadPlcSupportedObNumbers uses
            // m_CpuCoreObject and RseBlockService uses m_RseServiceProvider.
            m_RseIecplFacade = rseIecplFacade;

            if (cpuCoreObject == null)
                throw new ArgumentNullException("cpuCoreObject");
            m_CpuCoreObject = cpuCoreObject;

            if (sdelAccessor == null)
                throw new ArgumentNullException("sdelAccessor");
            m_SdelAccessor = sdelAccessor;

            if (rseServiceProvider == null)
                throw new ArgumentNullException("rseServiceProvider");
            m_RseServiceProvider = rseServiceProvider;

            // The supported OB numbers seed the settings proxy, so the proxy must be created after
            // the CPU core object is known.
            IList<int> supportedInterupts = this.ReadPlcSupportedObNumbers();
            m_SettingsProxy = (IRseSettingsProxy)Siemens.Welrator.Rse.Interfaces.InstanceFactory.CreateInstance(typeof(IRseSettingsProxy));
            m_SettingsProxy.Init(m_CpuCoreObject, supportedInterupts, rseServiceProvider);

            // Deleting the CPU object disposes this instance through events_ObjectDeletedEvent.
            m_CpuCoreObject.ICoreObjectEvents.ObjectDeletedEvent += new CoreObjectEventHandler(events_ObjectDeletedEvent);

            // The returned cookies are the only way to unregister; they are released in Dispose.
            m_AddedCookie = this.RseBlockService.RegisterForBlockAddedEvents(CpuCoreObject, OBBlockAddedEventHandler);


            m_DeletedCookie = this.RseBlockService.RegisterForBlockDeletedEvents(CpuCoreObject, OBBlockDeletedEventHandler);
        }

        /// <summary>
        /// Converts the raw object into a wrapped core object before the chained constructor runs,
        /// so those arguments are checked there first; the flag is applied only after the full base
        /// setup.
        /// </summary>
        public RseInstanceData(IRSEIecplFacade rseIecplFacade, object coreObject, IObjectFrameAccessorService sdelAccessor, IServiceProvider rseServiceProvider, bool ignoreHardwareChanges)
            : this(rseIecplFacade, new RSECoreObject((ICoreObject)coreObject), sdelAccessor, rseServiceProvider)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");

            if (rseServiceProvider == null)
                throw new ArgumentNullException("rseServiceProvider");

            // Sets whether GetSysDiagGraph may reuse its cached graph.
            this.m_WorkaroundFastMode = ignoreHardwareChanges;


        }


        /// <summary>
        /// Same as the four-argument constructor plus the fast-mode flag; the repeated null checks
        /// run after the chained constructor has already validated the same arguments.
        /// </summary>
        public RseInstanceData(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject, IObjectFrameAccessorService sdelAccessor, IServiceProvider rseServiceProvider, bool ignoreHardwareChanges)
            : this(rseIecplFacade, cpuCoreObject, sdelAccessor, rseServiceProvider)
        {

            if (cpuCoreObject == null)
                throw new ArgumentNullException("cpuCoreObject");

            if (rseServiceProvider == null)
                throw new ArgumentNullException("rseServiceProvider");


            this.m_WorkaroundFastMode = ignoreHardwareChanges;

        }

        /// <summary>
        /// Evaluates the data consistency of the rse instance data
        /// It checks that the block set and the settings are consistent
        /// </summary>
        /// <returns></returns>
        public bool IsDataConsistent()
        {
            bool blockConsistency = false;

            // With diagnostics enabled any block modification makes the data inconsistent; with it
            // disabled only the deleted-blocks check is consulted.
            if (this.m_SettingsProxy.EnableRse)
            {
                blockConsistency = !RseBlockService.CheckIfBlocksAreModified(m_RseIecplFacade, this.m_CpuCoreObject, m_SettingsProxy);
            }
            else
            {
                //If diagnosis is disabled check for deleted blocks only
                blockConsistency = RseBlockService.CheckIfBlocksAreDeleted(m_RseIecplFacade, this.m_CpuCoreObject, m_SettingsProxy);
            }

            // Unsaved changes in the settings proxy always make the result false, whatever the
            // block check returned.
            return !this.m_SettingsProxy.IsModified && blockConsistency;
        }

        /// <summary>
        /// Lets callers toggle graph caching after construction; it takes effect on the next
        /// GetSysDiagGraph call.
        /// </summary>
        public void SetStatusForWorkaroundHardwarechangedFlag(bool ignoreHardwareChanges)
        {
            this.m_WorkaroundFastMode = ignoreHardwareChanges;
        }

        #region IRseInstanceData Members

        /// <summary>
        /// Exposes the core object encapsulated by this BLInstanceDataImpl.
        /// </summary>
        /// <value>The core object.</value>
        public ICoreObject CoreObject
        {
            get
            {
                // Returns the object behind the settings proxy's CPU settings, not
                // m_CpuCoreObject, and null when the proxy has none.
                if (m_SettingsProxy.RseCpuSettingsCoreObject == null)
                    return null;

                return (ICoreObject)((IRSECoreObject)m_SettingsProxy.RseCpuSettingsCoreObject).TheObject;
            }
            set
            {
                //We must not change the core object => throw an exception
                throw new InvalidOperationException("It's not allow to change the CoreObject");
            }
        }

        public int ServiceCookie
        {

            get
            {
                return m_ServiceCookie;
            }
            set
            {
                m_ServiceCookie = value;
            }
        }

        #endregion

        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            // Property containers are built here on every request, with this object as both
            // instance data and service provider; every other type is forwarded to the injected
            // provider.
            if (serviceType == typeof(IPropertyContainer))
            {
                // since the RSE dialog data is not directly represented by data in the Hardware Configuration
                // or the DIB, we need a special property container, which handles the data conversion between 
                // HWCN data, DIB data and the dialog data.
                return new RsePropertyContainer(this, this.CpuCoreObject, this);
            }
            else
                return m_RseServiceProvider.GetService(serviceType);
        }
        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Use C# destructor syntax for finalization code.
        /// </summary>
        ~RseInstanceData()
        {
            Dispose(false);
        }

        /// <summary>
        /// Managed cleanup runs only when userTriggered is true; a finalizer call just raises the
        /// assertion and marks the object disposed.
        /// </summary>
        protected virtual void Dispose(bool userTriggered)
        {
            if (!m_IsDisposed)
            {
                if (userTriggered)
                {
                    if (m_UserBlockDataCollection != null)
                    {
                        // The lazily created collection is disposed only if it was ever accessed.
                        m_UserBlockDataCollection.Dispose();
                        m_UserBlockDataCollection = null;
                    }

                    if (m_AddedCookie != null)
                    {
                        // Unregistering may itself resolve the block service lazily through the
                        // provider if it was never used before.
                        this.RseBlockService.UnRegisterFromBlockAddedEvents(this.m_AddedCookie);
                        this.m_AddedCookie = null;
                    }

                    if (m_DeletedCookie != null)
                    {
                        this.RseBlockService.UnRegisterFromBlockDeletedEvents(this.m_DeletedCookie);
                        this.m_DeletedCookie = null;
                    }

                    // Removing a newly built delegate works because delegates compare equal when
                    // they share target and method.
                    m_CpuCoreObject.ICoreObjectEvents.ObjectDeletedEvent -= new CoreObjectEventHandler(events_ObjectDeletedEvent);

                    // After this, facade members such as GetBusinessLogicBlock can no longer
                    // forward calls.
                    this.m_RseIecplFacade = null;
                }

                // Fires only on the finalizer path, flagging that Dispose was never called
                // explicitly.
                RseHelper.Assert(userTriggered, "Missing call to Dispose. May result in unnecessary memory consumption!");

                m_IsDisposed = true;
            }
        }

        #endregion
        #region EventHandlers

        void events_ObjectDeletedEvent(object sender, CoreObjectEventArgs e)
        {
            // Tearing down here unsubscribes this very handler, so later deletions of the CPU
            // object do not reach this instance.
            this.Dispose();
        }

        void BlockChangedEventHandler(object sender, EventArgs args)
        {
            if (this.CoreObject != null && !this.CoreObject.IsDeleting)
            {
                bool deleted = this.CoreObject.IsDeleted;
            }
        }
        void OBBlockDeletedEventHandler(object sender, EventArgs args)
        {
            // Events that arrive while the CPU object is being deleted, is deleted, or has no
            // settings object are ignored.
            if (this.CoreObject != null && !this.CoreObject.IsDeleting && !this.CoreObject.IsDeleted)
            {
                BlockChangedEventArgs eventArgs = args as BlockChangedEventArgs;

                if (eventArgs != null)
                {
                    int blockNumber = eventArgs.BlockNumber;
                    // A temporary proxy with default settings tells which OBs would be created by
                    // default for this CPU's supported OB numbers.
                    IRseSettingsProxy tmpSettingsProxy = (IRseSettingsProxy)Siemens.Welrator.Rse.Interfaces.InstanceFactory.CreateInstance(typeof(IRseSettingsProxy));
                    tmpSettingsProxy.InitAsDefaultSettings(this.ReadPlcSupportedObNumbers());
                    // A deleted OB is queued for recreation only if it is a default OB, is not
                    // already queued, and generation has not run yet; e.g. deleting OB82 before
                    // the first generation re-adds 82.
                    if (!this.SettingsProxy.OBsToCreate.Contains(blockNumber) && !this.SettingsProxy.WasAllreadyGenerated && tmpSettingsProxy.OBsToCreate.Contains(blockNumber))
                    {
                        List<int> obsToCreateList = this.SettingsProxy.OBsToCreate;
                        obsToCreateList.Add(blockNumber);
                        // The edited list is handed back through Replace so the proxy records the
                        // change.
                        this.SettingsProxy.ReplaceOBsToCreate(obsToCreateList);
                    }
                    // After generation, a deleted OB can no longer take an inserted or removed
                    // call, so its number is dropped from both call lists.
                    if (this.SettingsProxy.OBNumbersToInsertRSECall.Contains(blockNumber) && this.SettingsProxy.WasAllreadyGenerated)
                    {
                        List<int> tmpOBNumbersToInsertCallList = this.SettingsProxy.OBNumbersToInsertRSECall;
                        tmpOBNumbersToInsertCallList.Remove(blockNumber);
                        this.SettingsProxy.ReplaceOBNumbersToInsertRSECall(tmpOBNumbersToInsertCallList);
                    }

                    if (this.SettingsProxy.OBNumbersToDeleteRSECall.Contains(blockNumber) && this.SettingsProxy.WasAllreadyGenerated)
                    {
                        List<int> tmpOBNumbersToDeleteCallList = this.SettingsProxy.OBNumbersToDeleteRSECall;
                        tmpOBNumbersToDeleteCallList.Remove(blockNumber);
                        this.SettingsProxy.ReplaceOBNumbersToDeleteRSECall(tmpOBNumbersToDeleteCallList);
                    }
                }
            }
        }

        void OBBlockAddedEventHandler(object sender, EventArgs args)
        {
            if (this.CoreObject != null && !this.CoreObject.IsDeleting && !this.CoreObject.IsDeleted)
            {
                BlockChangedEventArgs eventArgs = args as BlockChangedEventArgs;

                if (eventArgs != null)
                {
                    // An OB added by the user no longer needs creating and has no call to remove;
                    // List.Remove just returns false when the number is absent.
                    int blockNumber = eventArgs.BlockNumber;
                    List<int> obsToCreateList = this.SettingsProxy.OBsToCreate;
                    obsToCreateList.Remove(blockNumber);
                    this.SettingsProxy.ReplaceOBsToCreate(obsToCreateList);

                    List<int> tmpOBNumbersToDeleteCallList = this.SettingsProxy.OBNumbersToDeleteRSECall;
                    tmpOBNumbersToDeleteCallList.Remove(blockNumber);
                    this.SettingsProxy.ReplaceOBNumbersToDeleteRSECall(tmpOBNumbersToDeleteCallList);
                }
            }
        }
        #endregion EventHandlers

        #region IBrowsableExtender
        public IBrowsableCollection GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            // Only this relation name is served; any other name yields null rather than an empty
            // collection.
            if (relationName == "Siemens.Welrator.Rse.UserBlockArguments")
            {
                // Reading UserBlockDataCollection here creates and initializes the collection on
                // first browse.
                return new UserBlockArgumentBrowsableCollection(this.UserBlockDataCollection);
            }
            return null;
        }

        #endregion

        #region IRSEIecplFacade
        public IBusinessLogicObject GetBusinessLogicBlock(ICoreObject block)
        {
            // Forwards to the injected facade, which is null after disposal.
            return m_RseIecplFacade.GetBusinessLogicBlock(block);
        }

        public ICoreObject GetControllerTarget(IBrowsable browsableObject)
        {
            return m_RseIecplFacade.GetControllerTarget(browsableObject);
        }

        public IIECPLObject GetIecplBlObject(IRSECoreObject iecplCoreObject)
        {
            if (iecplCoreObject == null)
                return null;

            // Passes this object as the facade, so the block object reaches the other facade
            // members through this instance.
            return iecplCoreObject.GetIecplBlObject(this);

        }

        #endregion IRSEIecplFacade
    }
}
