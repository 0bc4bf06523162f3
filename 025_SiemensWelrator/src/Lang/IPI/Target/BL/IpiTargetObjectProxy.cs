/*
 * Abstract base for business-logic proxies that wrap a core object. It holds the core object, its
 * working context and lazily built helpers, and answers service lookups for browsing and structure
 * features. Subclasses decide how the co-persistence object is found and how to update from it.
 * IpiObjectProxy fetches that object on first use and again whenever its working context is
 * detached, and InterfaceView caches the member view derived from it. GetService hands out this
 * proxy, the member view, or an origin info built from the co-persistence core object, falling
 * back to the proxy's own core object.
 */
using System;
using System.Diagnostics.Contracts;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.IPI.BL;
using Siemens.Welrator.Lang.IPI.Multiplex;
using Siemens.Welrator.Lang.IPI.Target.Model;
using Siemens.Welrator.Lang.IPI.Target.OL.IPI;
using Siemens.Welrator.Lang.IPI.Utilities.IpiModelView;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.ClientApi;
using Siemens.Welrator.Lang.IPI.Utilities.DeviceModelView;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.IPI.Step7;
using Siemens.Welrator.Lang.IPI.Utilities.Multiplex;
using Siemens.Automation.CommonServices.Attributes;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    /// <summary>
    /// The suppression covers the protected readonly m_CoreObject field.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here.")]
    internal abstract class IpiTargetObjectProxy : IModelAccess, IStructureItemFeature, IIpiTargetObjectProxy, ILimitedIpiTargetObjectProxy, IIpiBusinessLogicObject, IServiceProvider, IWorkingContextProvider, IBusinessLogicObject
    {
        /// <summary>
        /// Object to which this in an Ipi proxy object. It can be a container or a noncontainer.
        /// </summary>
        /// <remarks>
        /// <para> The coPersistenceFileTarget may be null. And that can happen
        /// for the following reasons:
        /// 1. The Interface view is not current so that the IpiMemberView is not created
        /// for the IpiObjectProxy. (IpiObjectProxy.InterfaceView == null)
        /// 2. The container (DB) is statically defined.
        /// </para>
        /// <para> Obviously, if the files/objects don't exist, this should not
        /// create them.</para>
        /// </remarks>
        private IIpiObject m_IpiObjectProxy;
        /// <summary>
        /// Cached member view; once set, it is kept even if IpiObjectProxy later fetches a new
        /// object.
        /// </summary>
        private IIpiMemberView m_IpiMemberView;
        private readonly IWorkingContext m_WorkingContext;
        protected readonly ICoreObject m_CoreObject;
        private readonly ICoreObjectAdapterFactory m_AdapterFactory;
        /// <summary>
        /// Built from m_AdapterFactory on the first access to CoreObjectAdapter.
        /// </summary>
        private ICoreObjectAdapter m_CoreObjectAdapter;

        #region Abstract members

        internal abstract IIpiObject GetCoPersistenceObject();

        internal abstract void Update(IIpiObject ipiObject);

        internal abstract void UpdateBusinessLogic();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for IPI proxy objects.
        /// </summary>
        /// <param name="coreObject">The new Core Object</param>
        /// <param name="adapterFactory">Valid.</param>
        public IpiTargetObjectProxy(ICoreObject coreObject, ICoreObjectAdapterFactory adapterFactory)
        {
            m_CoreObject = coreObject ?? throw new ArgumentNullException(nameof(coreObject));
            m_AdapterFactory = adapterFactory ?? throw new ArgumentNullException(nameof(adapterFactory));

            // The context is cast to IDlc, so a core object whose context is not IDlc fails here
            // with InvalidCastException.
            m_WorkingContext = ((IDlc)coreObject.Context).WorkingContext;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reads the name from the core attributes reached through the adapter, which builds the
        /// adapter if it does not exist yet.
        /// </summary>
        public string Name => CoreObjectAdapter.As<ICoreAttributes>().Name;

        public IIpiObject IpiObjectProxy
        {
            get
            {
                // A cached object whose working context is detached counts as stale and is
                // replaced by a fresh GetCoPersistenceObject result, which may be null.
                if (m_IpiObjectProxy == null || ((IPlatformServiceContainer)((IWorkingContextProvider)m_IpiObjectProxy).WorkingContext).IsDetached)
                {
                    m_IpiObjectProxy = GetCoPersistenceObject();
                }

                return m_IpiObjectProxy;
            }
        }

        protected IIpeStructureNotificationInvoker NotificationInvoker
        {
            get
            {
                // Loaded by name from the DLC manager on every access; no instance is cached here.
                return (IIpeStructureNotificationInvoker)m_WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.IPE.BlockInterface.NotificationManager");
            }
        }

        #endregion
        /// <summary>
        /// A null IpiObjectProxy leaves the view null and uncached, so the next access tries again.
        /// </summary>
        public IIpiMemberView InterfaceView => m_IpiMemberView ?? (m_IpiMemberView = IpiObjectProxy?.GetMemberView());

        internal void ForwardUpdateEvents(IObjectChanges changes)
        {
            if (changes.IsCreated)
            {
                // A created object is reported as Redefine and a change of attributes as All; both
                // are sent when both flags are set.
                NotificationInvoker.RootChanged(NotificationType.StructureChange, BlockInterfaceNotificationChangeTypes.Redefine, CoreObject);
            }

            if (changes.IsAttributesChanged)
            {
                NotificationInvoker.RootChanged(NotificationType.StructureChange, BlockInterfaceNotificationChangeTypes.All, CoreObject);
            }
        }

        public ICoreObject ProvideCoreObject(IBrowsable browsable)
        {
            return m_CoreObject;
        }

        public IBrowsable ProvideBrowsable(ICoreObject value)
        {
            // Ignores its argument and asks this proxy's own core object for its IBrowsable
            // service.
            return (IBrowsable)((IServiceProvider)m_CoreObject).GetService(typeof(IBrowsable));
        }

        public virtual bool HasFeature(string feature) => false;

        #region Properties (IPI.BL.IBusinessLogicObject)

        public IWorkingContext WorkingContext => m_WorkingContext;

        public ICoreObject CoreObject
        {
            get
            {
                return m_CoreObject;
            }

            set
            {
                // The core object is fixed in the constructor, so any assignment throws.
                throw new InvalidOperationException("A CoreObject setter is not allowed.");
            }
        }
        #endregion

        #region IServiceProvider members

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IModelAccess) || serviceType == typeof(IStructureItemFeature))
            {
                return this;
            }

            if (serviceType == typeof(IBrowsableExtender))
            {
                // May be null when no co-persistence object exists.
                return InterfaceView;
            }

            if (serviceType == typeof(IStructureRoot) || serviceType == typeof(IStructureItem))
            {
                // Returns null when the interface view is null.
                return ((IServiceProvider)InterfaceView)?.GetService(serviceType);
            }

            if (serviceType == typeof(IOriginInfo))
            {
                var mySource = ((IBusinessLogicObject)IpiObjectProxy)?.CoreObject;

                // Example: with no co-persistence object, or one whose core object is null, the
                // origin info describes this proxy's own core object.
                return mySource is null ? OriginInfoAccess.CreateInstance(CoreObject) : OriginInfoAccess.CreateInstance(mySource);
            }

            return null;
        }
        #endregion

        public ICoreObjectAdapter CoreObjectAdapter
        {
            get
            {
                if (m_CoreObjectAdapter is null)
                {
                    m_CoreObjectAdapter = m_AdapterFactory.Create(m_CoreObject);
                }

                return m_CoreObjectAdapter;
            }
        }
    }
}
