// Stands in for the host framework's object frame: the context (project store) that creates and holds
// the model's objects.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreContext : ICorePersistence
    {
        ICoreObject CreateObject(TypeId typeId, ICoreObject parent, ICreateParams createParams);

        /// <summary>The events of the objects of the type (or one derived from it) this context creates and deletes.</summary>
        Events.ICoreObjectManagerEvents GetObjectManagerEvents(IObjectTypeInfo objectType);

        Meta.IMetaInfo Meta { get; }

        /// <summary>The store behind the context; it offers the context's services (e.g. notifications).</summary>
        ICoreContext Persistence { get; }

        System.Globalization.CultureInfo DefaultLanguage { get; }

        /// <summary>The first object created without a parent (the project).</summary>
        ICoreObject EnvironmentRootObject { get; }

        bool IsReadOnly { get; }

        /// <summary>What kind of store the context is (a project, a portable project being migrated ...).</summary>
        EnvironmentType EnvironmentType { get; }

        /// <summary>The working context the context's objects belong to (the one it is attached to).</summary>
        Siemens.Automation.Basics.IWorkingContext WorkingContext { get; }

        /// <summary>The object of the id, or null when the context holds none (or it was deleted).</summary>
        ICoreObject LookupInstance(ObjectId id);

        /// <summary>Deletes the objects (in one operation: their deletions are reported together).</summary>
        void DeleteObjects(System.Collections.Generic.IEnumerable<ICoreObject> objects);

        /// <summary>Deletes the objects given, as <see cref="DeleteObjects(System.Collections.Generic.IEnumerable{ICoreObject})"/>.</summary>
        void DeleteObjects(params ICoreObject[] objects);

        ICoreObject LookupInstance(ObjectId id, ILoadParams loadParams);

        Filter.IQueryExpression CreateObjectQuery(Filter.ObjectReferenceExpression select, Filter.Iterator iterator, Filter.FilterCondition filter, Filter.SortCondition sort);

        Filter.IQueryExpression CreateObjectQuery(Filter.ObjectReferenceExpression select, Filter.Iterator[] iterators, Filter.FilterCondition filter, Filter.SortCondition sort);

        /// <summary>An empty list that collects the objects of the lists added to it.</summary>
        ICoreObjectCollectionContainer GetCoreObjectCollectionContainer();

        ICoreObjectCollection GetCoreObjectCollection(Filter.IQueryExpression query, ICoreObject[] startObjects, CollectionFlag flags);

        /// <summary>As the overload above; the flag whether the query may be answered from cached results changes nothing here.</summary>
        ICoreObjectCollection GetCoreObjectCollection(Filter.IQueryExpression query, ICoreObject[] startObjects, CollectionFlag flags, bool useCache);

        Filter.IQueryEnumerator GetQueryEnumerator(Filter.IQueryExpression query, params ICoreObject[] startObjects);

        /// <summary>The query of the text (see <see cref="CoreContextQueryExtensions"/>).</summary>
        Filter.IQueryExpression CreateQuery(string queryText);

        /// <summary>Runs a value query: a row for each object it selects, with the values its SELECT list names.</summary>
        Filter.IResultReader ExecuteValueQuery(Filter.IQueryExpression query, System.Collections.Generic.IEnumerable<ICoreObject> startObjects,
            GenericAccessMode accessMode = GenericAccessMode.Default, ReaderBehavior behavior = ReaderBehavior.Default);
    
        /// <summary>Readies a query for running; queries over the objects in memory need nothing readied.</summary>
        void PrepareQuery(Filter.IQueryExpression query);

        /// <summary>The id of the context.</summary>
        new System.Guid Id { get; }

        /// <summary>The objects of the context whose Guid that is.</summary>
        System.Collections.Generic.IEnumerable<ICoreObject> LookupInstanceByGuid(System.Guid guid);

        /// <summary>A new object of the type under the parent.</summary>
        ICoreObject CreateInstance(IObjectTypeInfo objectType, ICoreObject parent, ICreateParams createParams = null);

        /// <summary>A new textual reference under the parent: an object of the type that stands, by its name and subtype, for one not yet resolved.</summary>
        ICoreObject CreateTextualReference(string name, ICoreObject parent, IObjectTypeInfo objectType, string subType = null);

        /// <summary>A textual reference under the parent, its attributes set from the create parameters.</summary>
        ICoreObject CreateTextualReference(ICoreObject parent, IObjectTypeInfo objectType, ICreateParams createParams);

        /// <summary>The textual references of the type (or one derived from it) directly under the folder.</summary>
        ICoreObjectCollection SearchTextualReferences(ICoreObject folder, IObjectTypeInfo objectType);

        /// <summary>Copies the objects (with the objects below them) under the copy's target; the copies of the objects.</summary>
        ICoreObject[] CopyObjects(ICopyParams copyParams);

        ICoreObject[] CopyObjects(System.Collections.Generic.IEnumerable<ICoreObject> sources, ICoreObject target);

        ICoreObject[] CopyObjects(System.Collections.Generic.IEnumerable<ICoreObject> sources, ICoreObject target, RelationId relation);

        /// <summary>Moves the objects under the target.</summary>
        void MoveObjects(System.Collections.Generic.IEnumerable<ICoreObject> objects, ICoreObject target);

        void MoveObjects(System.Collections.Generic.IEnumerable<ICoreObject> objects, ICoreObject target, RelationId? relation);

        ICoreObject[] CopyObjects(System.Collections.Generic.IEnumerable<ICoreObject> sources, ICoreObject target, IRelationInfo relation);

        void MoveObjects(System.Collections.Generic.IEnumerable<ICoreObject> objects, ICoreObject target, IRelationInfo relation);

        /// <summary>Holds back the context's notifications until <see cref="StopSchedulingEvents"/>.</summary>
        void StartSchedulingEvents();

        /// <summary>Delivers the notifications held back since <see cref="StartSchedulingEvents"/>.</summary>
        void StopSchedulingEvents();
    }
}
