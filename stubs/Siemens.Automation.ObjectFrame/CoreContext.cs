// Stands in for the host framework's object frame: the core context service
// ("Siemens.Automation.ObjectFrame.CoreContext"). The objects it creates hold their attributes and links
// in memory; a child created with a ChildRelationId is linked from its parent through that relation, one created
// without through the aggregation relation both model classes name.
// It gives each object an id (unique among all contexts of the process: they all stand for the open project, whose ids
// are unique, as the program's object caches read them), finds it by that id, and reports each change of its objects (created,
// deleted, attribute written, link added or removed) to its notification service as it is made; an
// object gets the business logic of each factory registered before its creation is reported. It is a
// DLC of the project's working context, and offers its notification service as a service, and that working
// context (as IWorkingContextProvider, which the persistence's services give too).
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Automation.ObjectFrame
{
    [DlcServiceId("Siemens.Automation.ObjectFrame.CoreContext")]
    public sealed class CoreContext : ICoreContext, IServiceProvider, IDlc, IQuerySerializerExceptionControlProvider, IWorkingContextProvider
    {
        readonly Dictionary<ObjectId, CoreObjectInMemory> m_Objects = new Dictionary<ObjectId, CoreObjectInMemory>();
        // Every object created, in order.
        readonly List<CoreObjectInMemory> m_Created = new List<CoreObjectInMemory>();
        readonly Dictionary<ObjectId, CoreObjectInMemory> m_Deleted = new Dictionary<ObjectId, CoreObjectInMemory>();
        // Object ids are unique across the process's contexts, as the framework's are across a project's: what caches by an
        // object's id (073's FOM) tells objects of two contexts apart.
        static long s_LastId;
        // How deep operations that change several things (creating with a link, deleting) are nested.
        int m_Operations;

        readonly NotificationService m_NotificationService = new NotificationService();

        /// <summary>The context's notification service.</summary>
        public INotificationService NotificationService => m_NotificationService;

        public ICoreObject CreateObject(TypeId typeId, ICoreObject parent, ICreateParams createParams)
        {
            return Created(Operation(() => Initialized(Link(Add(CoreObjectInMemory.Create(this, typeId, (createParams as CreateParams)?.Transient ?? false)), parent, createParams), createParams)));
        }

        /// <summary>Writes the initial values the create's parameters give (Initializer: per attribute set type, the values by
        /// attribute name; a set by its type or its type's full name), as the framework's create does (021's ident container is made so, with its context provider GUID).</summary>
        static CoreObjectInMemory Initialized(CoreObjectInMemory created, ICreateParams createParams)
        {
            if ((createParams as CreateParams)?.Initializer is System.Collections.IDictionary sets)
            {
                foreach (System.Collections.DictionaryEntry set in sets)
                {
                    // A set is given by its type, or by its type's full name (as CreateParamsInitializer and scripts give it).
                    Type type = set.Key as Type ?? (set.Key is string name ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null) : null);
                    if (type != null && set.Value is System.Collections.IDictionary values)
                    {
                        IAttributeSet attributes = created.GetAttributeSet(type, true);
                        foreach (System.Collections.DictionaryEntry value in values)
                        {
                            System.Reflection.PropertyInfo property = new[] { type }.Concat(type.GetInterfaces()).Select(t => t.GetProperty((string)value.Key)).FirstOrDefault(p => p != null && p.CanWrite);
                            property?.SetValue(attributes, value.Value);
                        }
                    }
                }
            }
            return created;
        }

        internal ICoreText CreateText(TypeId typeId, ICoreObject parent, ICreateParams createParams, ICoreObject category = null)
        {
            return Created(Operation(() => Link(Add(new CoreTextInMemory(this, typeId, category)), parent, createParams)));
        }

        readonly List<ObjectManagerEvents> m_ManagerEvents = new List<ObjectManagerEvents>();

        public Events.ICoreObjectManagerEvents GetObjectManagerEvents(IObjectTypeInfo objectType)
        {
            ObjectManagerEvents events = m_ManagerEvents.FirstOrDefault(e => e.ObjectType == objectType);
            if (events == null)
            {
                m_ManagerEvents.Add(events = new ObjectManagerEvents(objectType));
            }
            return events;
        }

        T Created<T>(T coreObject) where T : ICoreObject
        {
            foreach (ObjectManagerEvents events in m_ManagerEvents.Where(e => coreObject.GetObjectType().IsTypeOf(e.ObjectType)).ToArray())
            {
                events.Raise(events.Created, coreObject);
            }
            return coreObject;
        }

        /// <summary>The events of the objects of one type.</summary>
        sealed class ObjectManagerEvents : Events.ICoreObjectManagerEvents
        {
            internal ObjectManagerEvents(IObjectTypeInfo objectType) { ObjectType = objectType; }

            internal IObjectTypeInfo ObjectType { get; }

            internal Events.CoreObjectEventHandler Created;

            internal Events.CoreObjectEventHandler Deleted;

            public event Events.CoreObjectEventHandler ObjectCreatedEvent { add => Created += value; remove => Created -= value; }

            public event Events.CoreObjectEventHandler ObjectDeletedEvent { add => Deleted += value; remove => Deleted -= value; }

            internal void Raise(Events.CoreObjectEventHandler handler, ICoreObject coreObject) => handler?.Invoke(this, new Events.CoreObjectEventArgs(coreObject));
        }

        public ICoreObject LookupInstance(ObjectId id)
        {
            return m_Objects.TryGetValue(id, out CoreObjectInMemory coreObject) ? coreObject : null;
        }

        public IEnumerable<ICoreObject> LookupInstanceByGuid(Guid guid)
        {
            return m_Objects.Values.Where(o => o.Guid == guid).ToArray();
        }

        public ICoreObject LookupInstance(ObjectId id, ILoadParams loadParams)
        {
            return LookupInstance(id) ?? (loadParams?.ReturnDeletedObjects == true && m_Deleted.TryGetValue(id, out CoreObjectInMemory deleted) ? deleted : null);
        }

        /// <summary>Deletes the object: it stays found by id only when deleted objects are asked for.</summary>
        internal void Delete(CoreObjectInMemory coreObject)
        {
            if (!m_Objects.Remove(coreObject.Id))
            {
                return;
            }
            coreObject.IsDeleted = true;
            m_Deleted[coreObject.Id] = coreObject;
            Operation(() =>
            {
                foreach (CoreObjectInMemory linking in m_Objects.Values.ToArray())
                {
                    linking.RemoveLinks(coreObject);
                }
                Changed(coreObject, ObjectChanges.Deleted());
                foreach (ObjectManagerEvents events in m_ManagerEvents.Where(e => coreObject.GetObjectType().IsTypeOf(e.ObjectType)).ToArray())
                {
                    events.Raise(events.Deleted, coreObject);
                }
                return coreObject;
            });
        }

        public void DeleteObjects(params ICoreObject[] objects)
        {
            DeleteObjects((IEnumerable<ICoreObject>)objects);
        }

        public void DeleteObjects(IEnumerable<ICoreObject> objects)
        {
            Operation(() =>
            {
                foreach (CoreObjectInMemory coreObject in objects.OfType<CoreObjectInMemory>().ToArray())
                {
                    Delete(coreObject);
                }
                return (ICoreObject)null;
            });
        }

        public void PrepareQuery(Filter.IQueryExpression query)
        {
        }

        /// <summary>Reports a change of an object of this context (not of a transient one); outside an operation it is one.</summary>
        internal void Changed(CoreObjectInMemory coreObject, ObjectChanges changes)
        {
            if (!coreObject.IsTransient && (m_Objects.ContainsKey(coreObject.Id) || changes.IsDeleted))
            {
                coreObject.IsModified = true;
                LastChange = DateTime.UtcNow;
                coreObject.OnChanged(changes);
                Operation(() =>
                {
                    m_NotificationService.Raise(coreObject, changes);
                    return coreObject;
                });
            }
        }

        /// <summary>Runs an operation; when the outermost one is done, the updates it made are reported.</summary>
        T Operation<T>(Func<T> operation)
        {
            m_Operations++;
            try
            {
                return operation();
            }
            finally
            {
                if (--m_Operations == 0)
                {
                    m_NotificationService.DeliverUpdates();
                }
            }
        }

        public Guid Id { get; } = Guid.NewGuid();

        public ICoreObject CreateInstance(IObjectTypeInfo objectType, ICoreObject parent, ICreateParams createParams = null)
        {
            return CreateObject(objectType.Id, parent, createParams);
        }

        public ICoreObject CreateTextualReference(string name, ICoreObject parent, IObjectTypeInfo objectType, string subType = null)
        {
            return Operation(() =>
            {
                CoreObjectInMemory reference = (CoreObjectInMemory)CreateObject(objectType.Id, parent, null);
                reference.IsTRef = true;
                CoreAttributesInMemory attributes = new CoreAttributesInMemory(reference);
                attributes.Name = name;
                attributes.Subtype = subType;
                return reference;
            });
        }

        public ICoreObject CreateTextualReference(ICoreObject parent, IObjectTypeInfo objectType, ICreateParams createParams)
        {
            return Operation(() =>
            {
                CoreObjectInMemory reference = (CoreObjectInMemory)CreateObject(objectType.Id, parent, createParams);
                reference.IsTRef = true;
                return reference;
            });
        }

        public ICoreObjectCollection SearchTextualReferences(ICoreObject folder, IObjectTypeInfo objectType)
        {
            return new CoreObjectCollection(m_Objects.Values.Where(o => o.IsTRef && o.Parent == folder && o.GetObjectType().IsTypeOf(objectType)).ToArray());
        }

        /// <summary>Copies the objects, with the objects below them, under the target, each hung by its relation; links among
        /// the objects copied lead to the copies. The copies, in the order of the objects.</summary>
        public ICoreObject[] CopyObjects(ICopyParams copyParams)
        {
            return Operation(() =>
            {
                var copies = new Dictionary<ICoreObject, ICoreObject>();
                ICoreObject[] roots = copyParams.CopyObjectList.Select(source => (ICoreObject)Copy((CoreObjectInMemory)source, copyParams.Target, copyParams.GetRelation(source), copies)).ToArray();
                foreach (CoreObjectInMemory copy in copies.Values)
                {
                    copy.Relink(copies);
                }
                return roots;
            });
        }

        public ICoreObject[] CopyObjects(IEnumerable<ICoreObject> sources, ICoreObject target) => CopyObjects(sources, target, CoreObject.Children);

        public ICoreObject[] CopyObjects(IEnumerable<ICoreObject> sources, ICoreObject target, RelationId relation)
        {
            var copyParams = new CopyParams(target);
            copyParams.Add(sources, relation);
            return CopyObjects(copyParams);
        }

        CoreObjectInMemory Copy(CoreObjectInMemory source, ICoreObject parent, RelationId? relation, IDictionary<ICoreObject, ICoreObject> copies)
        {
            CoreObjectInMemory copy = Link(Add(source.CreateCopy(this)), parent, new CreateParams { ChildRelationId = relation });
            copies[source] = copy;
            foreach (CoreObjectInMemory child in ((source.Context as CoreContext)?.Objects ?? Enumerable.Empty<CoreObjectInMemory>()).Where(o => o.Parent == source).ToArray())
            {
                Copy(child, copy, null, copies);
            }
            return copy;
        }

        /// <summary>Moves the objects under the target (hung by the relation where one is given).</summary>
        public void MoveObjects(IEnumerable<ICoreObject> objects, ICoreObject target) => MoveObjects(objects, target, (RelationId?)null);

        public void MoveObjects(IEnumerable<ICoreObject> objects, ICoreObject target, RelationId? relation)
        {
            Operation(() =>
            {
                foreach (CoreObjectInMemory coreObject in objects.Cast<CoreObjectInMemory>().ToArray())
                {
                    (coreObject.Parent as CoreObjectInMemory)?.Unlink(coreObject);
                    Link(coreObject, target, new CreateParams { ChildRelationId = relation });
                }
                return true;
            });
        }

        public ICoreObject[] CopyObjects(IEnumerable<ICoreObject> sources, ICoreObject target, IRelationInfo relation) => CopyObjects(sources, target, relation.Id);

        public void MoveObjects(IEnumerable<ICoreObject> objects, ICoreObject target, IRelationInfo relation) => MoveObjects(objects, target, relation?.Id);

        public void StartSchedulingEvents() => StartTransaction();

        public void StopSchedulingEvents() => Commit();

        ICoreContext ICorePersistence.ProjectContext => CorePersistence.ProjectContext;

        string ICorePersistence.ProjectPath => CorePersistence.ProjectPath;

        bool ICorePersistence.TryGetService<T>(out T service) => CorePersistence.TryGetService(out service);

        bool ICorePersistence.IsOpen => CorePersistence.IsOpen;

        public ICoreObjectCollection CreateCoreObjectCollection() => CorePersistence.CreateCoreObjectCollection();

        bool ICorePersistence.IsTransactionActive => CorePersistence.IsTransactionActive;

        CommonServices.Transactions.Transaction ICorePersistence.BeginTransaction() => CorePersistence.BeginTransaction();

        public RootObjectCollection RootObjects => CorePersistence.RootObjects;

        public ICoreContext LibraryContext => CorePersistence.LibraryContext;

        public bool IsProjectConversionActive => CorePersistence.IsProjectConversionActive;

        /// <summary>When an object of this context last changed.</summary>
        internal DateTime LastChange { get; private set; } = DateTime.UtcNow;

        string ICorePersistence.Name => CorePersistence.Name;

        DateTime ICorePersistence.GetTimestamp() => CorePersistence.GetTimestamp();

        /// <summary>Opens a transaction: the updates of the operations in it are reported when it is committed.</summary>
        public void StartTransaction()
        {
            m_Operations++;
        }

        /// <summary>Ends the transaction opened: its updates are reported (outside one, nothing is held back).</summary>
        public void Commit()
        {
            if (m_Operations > 0 && --m_Operations == 0)
            {
                m_NotificationService.DeliverUpdates();
            }
        }

        T Add<T>(T coreObject) where T : CoreObjectInMemory
        {
            coreObject.Id = new ObjectId((ulong)System.Threading.Interlocked.Increment(ref s_LastId));
            m_Objects.Add(coreObject.Id, coreObject);
            m_Created.Add(coreObject);
            foreach (KeyValuePair<int, BusinessLogic.IBusinessLogicObjectFactory> factory in BusinessLogicFactories.ToArray())
            {
                factory.Value.CreateBusinessLogicObject(coreObject, factory.Key);
            }
            Changed(coreObject, ObjectChanges.Created());
            return coreObject;
        }

        T Link<T>(T child, ICoreObject parent, ICreateParams createParams) where T : CoreObjectInMemory
        {
            RelationId? relation = (createParams as CreateParams)?.ChildRelationId ?? AggregationOf(child, parent);
            child.Parent = parent;
            if (parent != null && relation.HasValue)
            {
                ((CoreObjectInMemory)parent).AddLink(relation.Value, child);
            }
            return child;
        }

        static readonly Dictionary<Tuple<TypeId, TypeId>, RelationId?> s_Aggregations = new Dictionary<Tuple<TypeId, TypeId>, RelationId?>();

        /// <summary>
        /// The relation through which a parent aggregates a child created under it without a ChildRelationId: an
        /// Aggregated... relation that the child's model class names among its inverse relations (a nested class) and the
        /// parent's model class declares with the same id (e.g. a watch table's AggregatedVarItemContainer); else the parent's
        /// relation ParentToChild where the child's class declares ChildToParent, both ways (the failsafe info's
        /// FailsafeInfoToSafetyOverOpcUaProvider beside SafetyOverOpcUaProviderToFailsafeInfo); null where none.
        /// </summary>
        static RelationId? AggregationOf(ICoreObject child, ICoreObject parent)
        {
            if (child == null || parent == null)
            {
                return null;
            }
            var key = Tuple.Create(parent.GetObjectType().Id, child.GetObjectType().Id);
            lock (s_Aggregations)
            {
                if (!s_Aggregations.TryGetValue(key, out RelationId? relation))
                {
                    Type parentClass = MetaInfo.FindModelType(key.Item1), childClass = MetaInfo.FindModelType(key.Item2);
                    Func<Type, IEnumerable<RelationId>> aggregations = t => t.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                        .Where(f => f.FieldType == typeof(RelationId) && f.Name.StartsWith("Aggregated", StringComparison.Ordinal)).Select(f => (RelationId)f.GetValue(null));
                    Func<Type, string, RelationId?> named = (t, name) => t.GetField(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)?.GetValue(null) as RelationId?;
                    relation = parentClass == null || childClass == null ? null
                        : childClass.GetNestedTypes().SelectMany(aggregations).Intersect(aggregations(parentClass)).Select(r => (RelationId?)r).FirstOrDefault()
                          ?? (named(childClass, childClass.Name + "To" + parentClass.Name).HasValue ? named(parentClass, parentClass.Name + "To" + childClass.Name) : null);
                    s_Aggregations[key] = relation;
                }
                return relation;
            }
        }

        /// <summary>The objects of the context not deleted, in the order they were created.</summary>
        internal IEnumerable<CoreObjectInMemory> Objects => m_Created.Where(o => !o.IsDeleted);

        public IMetaInfo Meta => MetaInfo.Instance;

        public ICoreContext Persistence => this;

        CorePersistence m_CorePersistence;

        /// <summary>The persistence of the project this context holds (the objects' <see cref="ICoreObject.Persistence"/>).</summary>
        internal CorePersistence CorePersistence => m_CorePersistence ?? (m_CorePersistence = new CorePersistence(this));

        /// <summary>The persistence made for the context (the DLC the working context loads) is the one its objects report,
        /// where they report none yet: a service that checks an object's persistence against the DLC finds it the same.</summary>
        internal void UsePersistence(CorePersistence persistence) => m_CorePersistence = m_CorePersistence ?? persistence;

        public System.Globalization.CultureInfo DefaultLanguage { get; set; } = System.Globalization.CultureInfo.GetCultureInfo("en-US");

        public ICoreObject EnvironmentRootObject => Objects.FirstOrDefault(o => o.Parent == null);

        /// <summary>The culture manager of the project's languages, which the context's root object serves (none where it is not set).</summary>
        public CultureManager CultureManager { get; set; }

        public bool IsReadOnly { get; set; }

        public string ProjectPath { get; set; }

        public EnvironmentType EnvironmentType { get; set; } = EnvironmentType.Project;

        /// <summary>The working context the context's objects belong to (the one it is attached to).</summary>
        public IWorkingContext WorkingContext { get; set; }

        /// <summary>Marks the object as a device (target), the object GetTarget gives for it and the objects below it.</summary>
        public void SetTarget(ICoreObject coreObject)
        {
            ((CoreObjectInMemory)coreObject).IsTarget = true;
        }

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(m_NotificationService) ? m_NotificationService : serviceType.IsInstanceOfType(this) ? this : null;

        public Filter.IQueryExpression CreateObjectQuery(Filter.ObjectReferenceExpression select, Filter.Iterator iterator, Filter.FilterCondition filter, Filter.SortCondition sort)
        {
            return new Filter.QueryExpression(select, filter, sort);
        }

        public Filter.IQueryExpression CreateObjectQuery(Filter.ObjectReferenceExpression select, Filter.Iterator[] iterators, Filter.FilterCondition filter, Filter.SortCondition sort)
        {
            return new Filter.QueryExpression(select, filter, sort);
        }

        public ICoreObjectCollectionContainer GetCoreObjectCollectionContainer()
        {
            return new CoreObjectCollection();
        }

        public ICoreObjectCollection GetCoreObjectCollection(Filter.IQueryExpression query, ICoreObject[] startObjects, CollectionFlag flags)
        {
            return new CoreObjectCollection(((Filter.QueryExpression)query).Evaluate(this, startObjects));
        }

        public ICoreObjectCollection GetCoreObjectCollection(Filter.IQueryExpression query, ICoreObject[] startObjects, CollectionFlag flags, bool useCache)
        {
            return GetCoreObjectCollection(query, startObjects, flags);
        }

        /// <summary>The objects the query selects in the whole context; the stand-in's queries raise no serializer exception.</summary>
        public ICoreObjectCollection GetCoreObjectCollectionWithoutQuerySerializerException(Filter.IQueryExpression query, CollectionFlag flags)
        {
            return GetCoreObjectCollection(query, new ICoreObject[0], flags);
        }

        public Filter.IQueryEnumerator GetQueryEnumerator(Filter.IQueryExpression query, params ICoreObject[] startObjects)
        {
            return new Filter.QueryEnumerator(((Filter.QueryExpression)query).Evaluate(this, startObjects).ToList());
        }

        public Filter.IQueryExpression CreateQuery(string queryText) => CoreContextQueryExtensions.CreateQuery((ICorePersistence)this, queryText);

        public Filter.IResultReader ExecuteValueQuery(Filter.IQueryExpression query, IEnumerable<ICoreObject> startObjects,
            GenericAccessMode accessMode = GenericAccessMode.Default, ReaderBehavior behavior = ReaderBehavior.Default)
        {
            var expression = (Filter.QueryExpression)query;
            return new Filter.ValueResultReader(expression.Evaluate(this, startObjects.ToArray()), expression.Columns, expression.ColumnNames);
        }

        /// <summary>The cookie of a business logic service: a hash of its id that does not change between runs.</summary>
        public static int BusinessLogicCookie(string serviceId) => serviceId.Aggregate(17, (h, c) => unchecked(h * 31 + c));

        /// <summary>The business logic factories (a DLC per service) whose objects every object created gets, by service cookie.</summary>
        public IDictionary<int, BusinessLogic.IBusinessLogicObjectFactory> BusinessLogicFactories { get; } = new Dictionary<int, BusinessLogic.IBusinessLogicObjectFactory>();

        PreDetachResults IDlc.CanUnload => PreDetachResults.Allow;

        string IDlc.ClassName => GetType().FullName;

        bool IDlc.Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return true;
        }

        void IDlc.PostAttach() { }

        void IDlc.PreDetach() { }

        void IDlc.Detach() { }

        IDlc IDlc.Clone(IWorkingContext workingContext) => new CoreContext { WorkingContext = workingContext };
    }
}
