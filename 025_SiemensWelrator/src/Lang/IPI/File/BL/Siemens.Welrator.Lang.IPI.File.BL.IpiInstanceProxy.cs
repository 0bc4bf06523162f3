namespace Siemens.Welrator.Lang.IPI.File.BL
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices.Browsing;
    using Siemens.Automation.DomainServices.StructureProvider;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.Lang.IPI.BL;
    using Siemens.Welrator.Lang.IPI.BL.MemberStructureData;
    using Siemens.Welrator.Lang.IPI.Common;
    using Siemens.Welrator.Lang.IPI.File.Model;
    using Siemens.Welrator.Lang.IPI.Target;
    using Siemens.Welrator.Lang.IPI.Target.BL;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
    using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
    using System;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;

    /// <summary>
    /// Implementation of a browsable IPI instance proxy.
    /// </summary>
    public class IpiInstanceProxy : IIpiInstanceProxy, IBrowsableExtender, IModelAccess, IIpiBusinessLogicObject
    {
        #region Fields

        private readonly IWorkingContext m_WorkingContext;
        private readonly IPropertyContainerExtender m_PropertyContainerExtender;
        private readonly ExternalServices m_ExternalServices;

        /// <summary>
        /// Held weakly so that a view nobody else references can be collected; GetMemberView
        /// rebuilds it on demand.
        /// </summary>
        private readonly WeakReference<IpiMemberView> m_WeakMemberView;

        // Store only temporarily, since one IpiInstanceProxy and an IpiTypeProxy lead to the same adapter, which leads to unexpected results since
        // the adapter updates the m_IpiInstanceFrame. 
        private IpiInstanceAdapter m_InstanceAdapter;

        /// <summary>
        /// Created on first use from TargetRoot, so building the proxy does not touch the target
        /// project.
        /// </summary>
        private TargetAdapter m_TargetAdapter;

        private readonly ICoreObject m_CoreObject;

        /// <summary>
        /// Resolved once through the parent working context and reused for the lifetime of this
        /// proxy.
        /// </summary>
        private ICoreObject m_TargetRoot;

        // DLC managing access to the IIpiTargetLookupService.
        private const string s_IpiLookupServiceDlcId = "Siemens.Welrator.Lang.IPI.File.BL.IIpiTargetLookupService";

        // Need to cache CultureManager because it could be used in some styles.
        private ICultureManager m_CultureManager;
        #endregion

        #region Private storage
        private IpiInstanceAdapter InstanceAdapter
        {
            get
            {
                // Created lazily and then kept in this field; later reads of instance details all
                // go through this one adapter.
                if (m_InstanceAdapter == null)
                {
                    // Both constructors accept whatever core object is passed, so a null one
                    // surfaces here on first member access instead of at construction.
                    if (m_CoreObject == null)
                    {
                        throw new InvalidOperationException("CoreObject not set.");
                    }

                    m_InstanceAdapter = m_ExternalServices.CreateInstanceAdapter(m_CoreObject);
                }


                return m_InstanceAdapter;
            }
        }

        private TargetAdapter TargetAdapterImpl
        {
            get
            {
                // Same lazy rule as InstanceAdapter; the null check guards the core object,
                // although the adapter is built from TargetRoot.
                if (m_TargetAdapter == null)
                {
                    if (m_CoreObject == null)
                    {
                        throw new InvalidOperationException("CoreObject not set.");
                    }

                    m_TargetAdapter = m_ExternalServices.CreateTargetAdapter(TargetRoot);
                }


                return m_TargetAdapter;
            }
        }
        #endregion

        #region IpiInstanceProxyImpl..ctor

        /// <summary>
        /// The adapter factories are injected through ExternalServices so that other adapter
        /// implementations can be supplied; the default comes from GetDefault.
        /// </summary>
        internal IpiInstanceProxy(IWorkingContext workingContext, ICoreObject coreObject, IPropertyContainerExtender propertyContainerExtender,
                                  ExternalServices externalServices)
        {
            m_WorkingContext = workingContext;
            m_CoreObject = coreObject;
            m_PropertyContainerExtender = propertyContainerExtender;
            m_ExternalServices = externalServices;
            // Starts with an empty target so the first GetMemberView call always creates the view.
            m_WeakMemberView = new WeakReference<IpiMemberView>(null);
        }

        internal IpiInstanceProxy(IWorkingContext workingContext, ICoreObject coreObject, IPropertyContainerExtender propertyContainerExtender)
            : this(workingContext, coreObject, propertyContainerExtender, GetDefault())
        {
        }
        #endregion

        #region Static methods

        /// <summary>
        /// Get the business logic object associated with a core object
        /// </summary>
        /// <param name="coreObject">The core object</param>
        public static IpiInstanceProxy GetBusinessLogic(ICoreObject coreObject)
        {
            // A null core object yields null; a core object that is not an
            // IBusinessLogicConnector, or whose business logic is not this type, throws an
            // InvalidCastException.
            return (IpiInstanceProxy)((IBusinessLogicConnector)coreObject)?.GetBusinessLogic("Siemens.Welrator.Lang.IPI.File.BL.BusinessLogicObjectFactory");
        }
        #endregion

        #region Default
        /// <summary>
        /// Returns an object implementing the external services.
        /// </summary>
        /// <returns>The external services default implementation.</returns>
        internal static ExternalServices GetDefault()
        {
            return new ExternalServices(IpiInstanceAdapter.Factory.Create, IpiTypeAdapter.Factory.Create, TargetAdapter.Factory.Create);
        }
        #endregion

        #region Interface IIpiInstanceProxy

        public bool IsBelowPlusTarget
        {
            get
            {
                return TargetAdapterImpl.IsPlusPlc;
            }
        }

        public bool IsBelowClassicTarget
        {
            get
            {
                return TargetAdapterImpl.IsClassicPlc;
            }

        }

        public int Number
        {
            get
            {
                return InstanceAdapter.As<IIpiInstance>().Number;
            }
        }

        public string Name
        {
            get
            {
                return InstanceAdapter.As<ICoreAttributes>().Name;
            }
        }

        public ICoreObject CoreObject
        {
            get
            {
                return m_CoreObject;
            }

            // The core object is fixed at construction; any attempt to set it throws.
            set
            {
                throw new InvalidOperationException("A CoreObject setter is not allowed.");
            }
        }

        public string InstanceType
        {
            get
            {
                return InstanceAdapter.As<IIpiInstance>().InstanceType;
            }
        }

        public Guid IpiInstanceId
        {
            get
            {
                return InstanceAdapter.As<IIpiInstance>().IpiInstanceId;
            }

        }

        public uint RId
        {
            get
            {
                return InstanceAdapter.As<IIpiInstance>().RId;
            }
        }

        public IIpiTypeProxy DerivedType
        {
            get
            {
                return IpiTypeProxy.GetBusinessLogic(InstanceAdapter.InstanciatedType);
            }
        }

        public IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        public ICultureManager CultureManager
        {
            get
            {
                // Looked up once and cached, because styles may read it repeatedly.
                if (m_CultureManager == null)
                {
                    m_CultureManager = IpiTargetLookupUtilities.Instance.GetTargetRootEnvironmentRootCultureManager(m_WorkingContext);

                }

                return m_CultureManager;
            }
        }

        public bool IsOptimized
        {
            get
            {
                IGenericAttributeSet ipiAttributes = InstanceAdapter.GetExpandoAttributes();

                // Defaults to None when the attribute is missing or does not parse, which drops
                // through to the derived type below.
                IpiBlockType blockType = IpiBlockType.None;
                string blockTypeStr = ipiAttributes.GetAttribute("BlockType") as string;

                // Only data blocks and instance data blocks carry their own optimized flag on the
                // instance.
                if (blockTypeStr != null && Enum.TryParse(blockTypeStr, out blockType))
                {
                    switch (blockType)
                    {
                        case IpiBlockType.DataBlock:
                        case IpiBlockType.InstanceDataBlock:

                            // A missing or non-boolean IsOptimized attribute counts as not
                            // optimized.
                            return ipiAttributes.GetAttribute("IsOptimized") as bool? ?? false;

                        default:

                            break;
                    }
                }

                // For every other block type, or when BlockType is absent or unparsable, the
                // derived type decides.
                return DerivedType.IsOptimized;
            }
        }

        public ICoreObject TargetRoot
        {
            get
            {
                if (m_TargetRoot == null)
                {
                    m_TargetRoot = IpiTargetLookupUtilities.Instance.GetTargetRoot(WorkingContext);
                }


                return m_TargetRoot;
            }
        }

        public CoreXmlBlob SerializedComment
        {
            get
            {
                return GetSerializedComment("SerializedComment", InstanceAdapter);
            }
        }

        public CoreXmlBlob SerializedInterfaceComments
        {
            get
            {
                return GetSerializedComment("SerializedInterfaceComments", InstanceAdapter);
            }
        }

        /// <summary>
        /// Returns null when the link attribute is absent or is not a CoreXmlBlob.
        /// </summary>
        private CoreXmlBlob GetSerializedComment(string attributeName, CoreObjectAdapter adapter)
        {
            var attribute = adapter.GetExpandoLinkAttributes().GetAttribute(attributeName);

            if(attribute != null)
            {
                var blob = attribute as CoreXmlBlob;
                if(blob != null)
                {
                    return blob;
                }
            }

            return null;
        }

        #endregion

        #region Implementation of ModelProvider

        /// <summary>
        /// Returns a collection of objects that are related with this object by the specified relation. 
        /// The resulting collection can be filtered and/or sorted if a filter/sorter is specified. 
        /// </summary>
        /// <param name="relationName">The name of the relation containing the related objects.</param>
        /// <param name="filter">Filter for the resulting collection. If there is no filter, you muss pass null.</param>
        /// <param name="sorter">Sorter for the resulting collection. If no sorting is required, you must pass null.</param>
        /// <param name="preloadAttributes">An array of persistent properties which are to be preloaded. If no preloading is required, an empty array has to be passed.</param>
        /// <param name="collectionBehavior">The intended behavior of the resulting collection.</param>
        public IBrowsableCollection GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter,
                                                      string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            // Browsing is delegated to the member view, which is created again if it has been
            // collected.
            return ((IBrowsableExtender)GetMemberView()).GetRelatedObjects(relationName, filter, sorter, preloadAttributes, collectionBehavior);
        }

        /// <summary>
        /// The ASIPI service provider. The object retrieves all services requested using this method from
        /// its application context.
        /// </summary>
        /// <param name="serviceType">Type of service to be retrieved.</param>
        /// <returns>Reference to the service instance or a null reference if the service is not available.</returns>
        public object GetService(Type serviceType)
        {
            // Browsing services.
            if (serviceType == typeof(IBrowsableExtender))
            {
                return this;
            }

            if (serviceType == typeof(IBusinessLogicObject))
            {
                return this;
            }

            if (serviceType == typeof(IWorkingContextProvider))
            {
                return this;
            }

            // Object model services.
            if (serviceType == typeof(IModelAccess))
            {
                return this;
            }

            // Structure Provider.
            if (serviceType == typeof(IStructureRoot) || serviceType == typeof(IStructureItem))
            {
                // A new structure root is built on every request, wrapping the current member
                // view.
                return new UnifiedStructureRoot(MemberStructureDataViewUsingIPIMember.Create((IpiMemberView)GetMemberView(), Siemens.Welrator.Lang.BlockInterface.MemberStructureData.MsdViewElements.StructureItem));

            }

            // DataBinding services.
            if (serviceType == typeof(IPropertyContainerExtender))
            {
                return m_PropertyContainerExtender;
            }

            // Unhandled service types go to the working context, which may return null.
            return WorkingContext.GetService(serviceType);
        }

        #endregion

        #region IpiMemberView provider

        /// <summary>
        /// Retrieves the IPI member view for this instance. 
        /// An IpiMemberView is created only once on each call to this method having previously garbage collected the associated view.
        /// </summary>
        /// <returns>IPI member view for this instance.</returns>
        public IIpiMemberView GetMemberView()
        {
            IpiMemberView ipiMemberView;
            // Reuses the view while something else still holds it alive.
            if (m_WeakMemberView.TryGetTarget(out ipiMemberView))
            {
                return ipiMemberView;
            }

            // A fresh view is stored weakly, so it lives only as long as callers keep it.
            ipiMemberView = IpiMemberView.CreateFromIpiInstanceProxy(this);

            m_WeakMemberView.SetTarget(ipiMemberView);

            return ipiMemberView;
        }
        #endregion

        #region ICoPersistenceInstanceAccess Implementation

        /// <summary>
        /// If there is no corresponding sync object for the IPI, creates a sync object in the target project 
        /// LB. Retrieves the corresponding IPI business logic object relevant for CO persistence
        /// </summary>
        /// <param name="createNew">You must pass true to create a new sync object if necessary.</param>
        /// <returns>IPI business logic object relevant for CO persistence</returns>
        public IIpiBusinessLogicObject GetCoPersistenceInstance(bool createNew)
        {
            // Returns null when no target object exists and createNew is false.
            ICoreObject ipiTargetInstance = GetTargetModelInstance(createNew);

            if (ipiTargetInstance == null)
            {
                return null;
            }

            return ipiTargetInstance.GetBusinessLogic<IIpiBusinessLogicObject>();
        }

        public ICoreObject GetCoPersistenceInstanceOrTRef()
        {
            // This path goes through the working context's service lookup, whereas
            // GetTargetModelInstance loads the lookup DLC directly.
            var lookupService = (IIpiTargetLookupService)WorkingContext.GetService(typeof(IIpiTargetLookupService));

            return lookupService.TryGetInstanceOrTRef(IpiInstanceId, Name);
        }

        /// <summary>
        /// Returns the Core Object associated with a given Browsable. (Currently trivial)
        /// </summary>
        /// <param name="browsable"> browsable whose associated Core Object is required</param>
        /// <returns> core object of the given browsable</returns>
        public ICoreObject ProvideCoreObject(IBrowsable browsable)
        {
            // Passing true means this call creates the target object if it does not exist yet.
            return GetTargetModelInstance(true);
        }

        /// <summary>
        /// Returns the browsable corresponding to a given core object. (Currently trivial)
        /// </summary>
        /// <param name="coreObject"> core object whose browsable is required</param>
        /// <returns> browsable of the given core object</returns>
        public IBrowsable ProvideBrowsable(ICoreObject coreObject)
        {
            return (IBrowsable)((IServiceProvider)CoreObject).GetService(typeof(IBrowsable));
        }

        private ICoreObject GetTargetModelInstance(bool createNew)
        {
            // Loads the lookup service by DLC id; the service keeps a cache keyed by instance id
            // and target root.
            var lookupService = (IIpiTargetLookupService)WorkingContext.DlcManager.Load(s_IpiLookupServiceDlcId);

            ICoreObject ipiTargetInstance = lookupService.GetInstance(IpiInstanceId);

            // create a new TargetObject if necessary
            if (createNew && ipiTargetInstance == null)
            {
                ipiTargetInstance = new IpiTargetObjectBuilder(TargetRoot).
                                        SetName(Name).
                                        SetNumber(Number).
                                        SetInstanceType(InstanceType).
                                        SetRid(RId).
                                        SetIpiInstanceId(IpiInstanceId).
                                        SetInterfaceModified(DerivedType.InterfaceModified).
                                        SetCommentModified(IpiTargetInstanceProxy.CreateHash(DerivedType, this)).                                    
                                        Create(IpiTargetObjectType.Instance);
            }

            return ipiTargetInstance;
        }

        /// <summary>
        /// External services for IpiInstanceProxy.
        /// </summary>
        internal readonly struct ExternalServices
        {
            private readonly Func<ICoreObject, IpiInstanceAdapter> m_CreateInstanceAdapter;
            private readonly Func<ICoreObject, IpiTypeAdapter> m_CreateTypeAdapter;
            private readonly Func<ICoreObject, TargetAdapter> m_CreateTargetAdapter;

            /// <summary>
            /// CTOR
            /// </summary>
            /// <param name="createInstanceAdapter">Stores injected function to create instance adapter.</param>
            /// <param name="createTypeAdapter">Stores injected function to create type adapter.</param>
            /// <param name="createTargetAdapter">Stores injected function to create target adapter.</param>            
            public ExternalServices(Func<ICoreObject, IpiInstanceAdapter> createInstanceAdapter,
                                    Func<ICoreObject, IpiTypeAdapter> createTypeAdapter,
                                    Func<ICoreObject, TargetAdapter> createTargetAdapter)
            {
                m_CreateInstanceAdapter = createInstanceAdapter;
                m_CreateTypeAdapter = createTypeAdapter;
                m_CreateTargetAdapter = createTargetAdapter;
            }

            /// <summary>
            /// Gets the create instance adapter function
            /// </summary>
            internal Func<ICoreObject, IpiInstanceAdapter> CreateInstanceAdapter => m_CreateInstanceAdapter;

            /// <summary>
            /// Gets the create type adapter function
            /// </summary>
            internal Func<ICoreObject, IpiTypeAdapter> CreateTypeAdapter => m_CreateTypeAdapter;

            /// <summary>
            /// Gets the create target adapter function
            /// </summary>
            internal Func<ICoreObject, TargetAdapter> CreateTargetAdapter => m_CreateTargetAdapter;
        }
        #endregion
    }
}
