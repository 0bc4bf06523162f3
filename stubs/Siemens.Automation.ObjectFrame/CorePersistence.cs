// Stands in for the host framework's object frame: the DLC "Siemens.Automation.ObjectFrame.CorePersistence"
// of a working context, the persistence of the open project: a context in memory (the core context DLC
// of the working context) and its notification service, which reports the changes made in that context.
using Siemens.Automation.Basics;

namespace Siemens.Automation.ObjectFrame
{
    [DlcServiceId("Siemens.Automation.ObjectFrame.CorePersistence")]
    public sealed class CorePersistence : ICorePersistence, IDlc
    {
        readonly CoreContext m_ProjectContext;

        public CorePersistence() : this(new CoreContext())
        {
        }

        /// <summary>The persistence of the context the working context loaded as its core context DLC.</summary>
        public CorePersistence(CoreContext projectContext)
        {
            m_ProjectContext = projectContext;
            projectContext.UsePersistence(this);
        }

        public ICoreContext ProjectContext => m_ProjectContext;

        public System.Guid Id => m_ProjectContext.Id;

        public bool TryGetService<T>(out T service) where T : class
        {
            service = m_ProjectContext.NotificationService as T;
            return service != null;
        }

        public Meta.IMetaInfo Meta => m_ProjectContext.Meta;

        public bool IsReadOnly => m_ProjectContext.IsReadOnly;

        public string ProjectPath => m_ProjectContext.ProjectPath;

        /// <summary>The project is open as long as its context is.</summary>
        public bool IsOpen => true;

        public ICoreObjectCollection CreateCoreObjectCollection() => new CoreObjectCollection { CorePersistence = this };

        public Filter.IQueryExpression CreateObjectQuery(Filter.ObjectReferenceExpression select, Filter.Iterator[] iterators, Filter.FilterCondition filter, Filter.SortCondition sort)
            => m_ProjectContext.CreateObjectQuery(select, iterators, filter, sort);

        public RootObjectCollection RootObjects { get; } = new RootObjectCollection();

        /// <summary>The library's context: the stand-in keeps the library in the project's context.</summary>
        public ICoreContext LibraryContext => m_ProjectContext;

        public IWorkingContext WorkingContext => m_ProjectContext.WorkingContext;

        /// <summary>Whether the project is being converted (set by who converts it).</summary>
        public bool IsProjectConversionActive { get; set; }

        /// <summary>The project's name: its folder's, or the context's id while it has none.</summary>
        public string Name => string.IsNullOrEmpty(ProjectPath) ? Id.ToString() : System.IO.Path.GetFileName(ProjectPath.TrimEnd('/', '\\'));

        public System.DateTime GetTimestamp() => m_ProjectContext.LastChange;

        public object GetService(System.Type serviceType) => m_ProjectContext.GetService(serviceType);

        CommonServices.Transactions.Transaction m_ActiveTransaction;

        public bool IsTransactionActive => m_ActiveTransaction != null;

        public CommonServices.Transactions.Transaction BeginTransaction()
        {
            CommonServices.Transactions.Transaction transaction = null;
            transaction = new CommonServices.Transactions.Transaction(() =>
            {
                if (m_ActiveTransaction == transaction)
                    m_ActiveTransaction = null;
            });
            m_ActiveTransaction = transaction;
            return transaction;
        }

        /// <summary>As a DLC (the program loads it through the DLC manager and checks that it is one): it stays with
        /// the project's context it was made for.</summary>
        PreDetachResults IDlc.CanUnload => PreDetachResults.Allow;

        string IDlc.ClassName => GetType().FullName;

        IWorkingContext IDlc.WorkingContext => m_ProjectContext.WorkingContext;

        bool IDlc.Attach(IWorkingContext workingContext) => true;

        void IDlc.PostAttach() { }

        void IDlc.PreDetach() { }

        void IDlc.Detach() { }

        IDlc IDlc.Clone(IWorkingContext workingContext) => new CorePersistence(m_ProjectContext);
    }
}
