// Stands in for the host framework's object frame: the persistence of the open project, with its
// context and the services on it (e.g. the notification service).
namespace Siemens.Automation.ObjectFrame
{
    public interface ICorePersistence : System.IServiceProvider
    {
        /// <summary>The folder the project is stored in.</summary>
        string ProjectPath { get; }

        ICoreContext ProjectContext { get; }

        /// <summary>The id of the persistence (its project context's).</summary>
        System.Guid Id { get; }

        /// <summary>The service of type <typeparamref name="T"/> the persistence offers; false (and null) if none.</summary>
        bool TryGetService<T>(out T service) where T : class;

        Meta.IMetaInfo Meta { get; }

        bool IsReadOnly { get; }

        /// <summary>Whether the project is open.</summary>
        bool IsOpen { get; }

        /// <summary>A new, empty list of objects.</summary>
        ICoreObjectCollection CreateCoreObjectCollection();

        Filter.IQueryExpression CreateObjectQuery(Filter.ObjectReferenceExpression select, Filter.Iterator[] iterators, Filter.FilterCondition filter, Filter.SortCondition sort);

        /// <summary>Whether a transaction begun on this persistence is still open.</summary>
        bool IsTransactionActive { get; }

        /// <summary>Opens a transaction; it stays active until its Commit.</summary>
        CommonServices.Transactions.Transaction BeginTransaction();

        /// <summary>The root objects of the persistence, by name.</summary>
        RootObjectCollection RootObjects { get; }

        /// <summary>The context of the project's library.</summary>
        ICoreContext LibraryContext { get; }

        Siemens.Automation.Basics.IWorkingContext WorkingContext { get; }

        /// <summary>Whether the project is being converted from an older version.</summary>
        bool IsProjectConversionActive { get; }

        /// <summary>The name of the persistence (its project's).</summary>
        string Name { get; }

        /// <summary>The time of the last change made in the persistence: unchanged as long as nothing changes.</summary>
        System.DateTime GetTimestamp();
    }
}
