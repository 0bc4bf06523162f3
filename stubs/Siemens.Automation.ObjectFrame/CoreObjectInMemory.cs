// Stands in for the host framework's object frame: an object of the model as the core context keeps it,
// its attribute values held in memory by attribute set and slot, its links by relation; a service provider, as the
// framework's objects are, and a property container of its attributes, as the framework's browsing reads it. Its events
// (ICoreObjectEvents) are raised as its context reports its changes: an attribute written, a link added or removed, its deletion.
// An object of a model type is, as the framework's, of the class made for that type, named after it (see Create).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Private;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Siemens.Automation.ObjectFrame.Implementations")]

namespace Siemens.Automation.ObjectFrame
{
    internal class CoreObjectInMemory : ICoreObject, IServiceProvider, Siemens.Automation.Basics.IWorkingContextProvider, BusinessLogic.IBusinessLogicConnector,
        Siemens.Automation.Basics.DataBinding.IPropertyContainer, Events.ICoreObjectEvents, BusinessLogic.IBusinessLogicFlush
    {
        // The attribute values: by attribute set and slot, or by expando set and name.
        readonly Dictionary<object, object> m_Values = new Dictionary<object, object>();
        readonly Dictionary<RelationId, List<ICoreObject>> m_Links = new Dictionary<RelationId, List<ICoreObject>>();
        readonly TypeId m_TypeId;
        // The flush flags the services set, by their cookie.
        readonly HashSet<int> m_FlushFlags = new HashSet<int>();

        internal CoreObjectInMemory(ICoreContext context, TypeId typeId, bool transient)
        {
            Context = context;
            m_TypeId = typeId;
            IsTransient = transient;
        }

        /// <summary>
        /// A new object of the type. The framework gives an object of a model type a class of its own, named after the type (the model
        /// class's name and "Implementation"), and its callers read that name (069's content extractor parts a FailsafeInfoImplementation):
        /// so an object of a loaded model type is of such a class, made once per type, derived from this one; any other is of this class.
        /// </summary>
        internal static CoreObjectInMemory Create(ICoreContext context, TypeId typeId, bool transient)
        {
            ConstructorInfo constructor = ImplementationOf(typeId);
            return constructor == null ? new CoreObjectInMemory(context, typeId, transient) : (CoreObjectInMemory)constructor.Invoke(new object[] { context, typeId, transient });
        }

        static readonly Dictionary<TypeId, ConstructorInfo> s_Implementations = new Dictionary<TypeId, ConstructorInfo>();
        // The ids with no model type among the assemblies loaded, by how many were loaded.
        static readonly Dictionary<TypeId, int> s_NoModelType = new Dictionary<TypeId, int>();
        static ModuleBuilder s_ImplementationsModule;

        static ConstructorInfo ImplementationOf(TypeId typeId)
        {
            if (typeId == TypeId.InvalidId)
            {
                return null;
            }
            lock (s_Implementations)
            {
                if (s_Implementations.TryGetValue(typeId, out ConstructorInfo known))
                {
                    return known;
                }
                int loaded = AppDomain.CurrentDomain.GetAssemblies().Length;
                Type modelType = s_NoModelType.TryGetValue(typeId, out int count) && count == loaded ? null : MetaInfo.FindModelType(typeId);
                if (modelType == null)
                {
                    s_NoModelType[typeId] = loaded;
                    return null;
                }
                const string assembly = "Siemens.Automation.ObjectFrame.Implementations";
                ModuleBuilder module = s_ImplementationsModule ?? (s_ImplementationsModule =
                    AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(assembly), AssemblyBuilderAccess.Run).DefineDynamicModule(assembly));
                string name = (modelType.Namespace == null ? "" : modelType.Namespace + ".") + modelType.Name + "Implementation";
                Type[] parameters = { typeof(ICoreContext), typeof(TypeId), typeof(bool) };
                Type implementation = module.GetType(name);
                if (implementation == null)
                {
                    TypeBuilder builder = module.DefineType(name, TypeAttributes.Public | TypeAttributes.Class, typeof(CoreObjectInMemory));
                    ILGenerator il = builder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, parameters).GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(OpCodes.Ldarg_1);
                    il.Emit(OpCodes.Ldarg_2);
                    il.Emit(OpCodes.Ldarg_3);
                    il.Emit(OpCodes.Call, typeof(CoreObjectInMemory).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, parameters, null));
                    il.Emit(OpCodes.Ret);
                    implementation = builder.CreateType();
                }
                return s_Implementations[typeId] = implementation.GetConstructor(parameters);
            }
        }

        public ICoreContext Context { get; }

        /// <summary>Given by the context when it adds the object (null for an object outside any context).</summary>
        public ObjectId Id { get; internal set; }

        /// <summary>Whether the object is a textual reference (made by <see cref="ICoreContext.CreateTextualReference"/>).</summary>
        public bool IsTRef { get; internal set; }

        public void Delete()
        {
            (Context as CoreContext)?.Delete(this);
        }

        public bool IsTransient { get; private set; }

        /// <summary>The object it was created below, or null.</summary>
        internal ICoreObject Parent { get; set; }

        /// <summary>
        /// Every attribute set is offered, so nothing has to be created: a set with a registered factory
        /// as that factory creates it, any other as an expando set (one declared as an interface of
        /// properties is served as that interface too).
        /// </summary>
        public IAttributeSet GetAttributeSet(Type attributeSetType, bool create)
        {
            if (attributeSetType == typeof(ICoreAttributes))
            {
                return new CoreAttributesInMemory(this);
            }
            return AttributeSetRegistry.Create(attributeSetType, this) ?? InterfaceAttributeSetInMemory.Create(this, attributeSetType);
        }

        public IAttributeSet GetAttributeSet(Type attributeSetType)
        {
            return GetAttributeSet(attributeSetType, true);
        }

        public IObjectTypeInfo GetObjectType()
        {
            return new ObjectTypeInfo(m_TypeId);
        }

        public ICoreObject GetLinkedObject(RelationId relation)
        {
            return GetLinkedObject(relation, GetLinkedObjectsFlags.GetDestObjects);
        }

        public ICoreObject GetLinkedObject(RelationId relation, GetLinkedObjectsFlags flags)
        {
            if (relation == CoreObject.Parent)
                return GetParent();
            if (relation == CoreObject.Environment)
                return GetEnvironment();
            if (relation == CoreObject.Target)
                return GetTarget();
            return m_Links.TryGetValue(relation, out List<ICoreObject> linked) ? linked.FirstOrDefault() : null;
        }

        /// <summary>The objects linked by the relation; for the children relation also the objects created below this one.</summary>
        public ICoreObjectCollection GetLinkedObjects(RelationId relation, GetLinkedObjectsFlags flags)
        {
            if ((flags & GetLinkedObjectsFlags.GetReferencingObjects) != 0)
            {
                // The other way round: the objects of the context that link to this one through the relation
                // (through Parent: the objects created under it).
                IEnumerable<CoreObjectInMemory> objects = (Context as CoreContext)?.Objects ?? Enumerable.Empty<CoreObjectInMemory>();
                return new CoreObjectCollection(objects.Where(o => relation == CoreObject.Parent ? o.Parent == this
                    : o.m_Links.TryGetValue(relation, out List<ICoreObject> targets) && targets.Contains(this)).ToList<ICoreObject>());
            }
            // A live collection of the relation's links: what it inserts or removes is linked or unlinked.
            if (flags.HasFlag(GetLinkedObjectsFlags.AddToCollection) && relation != CoreObject.Children)
            {
                if (!m_Links.TryGetValue(relation, out List<ICoreObject> own))
                {
                    m_Links[relation] = own = new List<ICoreObject>();
                }
                return new CoreObjectCollection(own) { Links = own };
            }
            IEnumerable<ICoreObject> linked = m_Links.TryGetValue(relation, out List<ICoreObject> links) ? links : Enumerable.Empty<ICoreObject>();
            if (relation == CoreObject.Children && Context is CoreContext context)
            {
                linked = linked.Concat(context.Objects.Where(o => o.Parent == this)).Distinct();
            }
            // The software objects of a target: the objects below it whose target it is.
            if (relation == Siemens.Automation.DomainModel.TargetData.SWObjectsBelongingToMe && IsTarget && Context is CoreContext owner)
            {
                linked = linked.Concat(owner.Objects.Where(o => o != this && o.GetTarget() == this)).Distinct();
            }
            return new CoreObjectCollection(linked);
        }

        /// <summary>A new object of this one's type (and class) in the context, with this one's attribute values and links.</summary>
        internal CoreObjectInMemory CreateCopy(ICoreContext context)
        {
            var copy = Create(context, m_TypeId, IsTransient);
            foreach (KeyValuePair<object, object> value in m_Values)
            {
                copy.m_Values[value.Key] = value.Value;
            }
            foreach (KeyValuePair<RelationId, List<ICoreObject>> links in m_Links)
            {
                copy.m_Links[links.Key] = new List<ICoreObject>(links.Value);
            }
            return copy;
        }

        /// <summary>Points the links at objects copied along at their copies.</summary>
        internal void Relink(IDictionary<ICoreObject, ICoreObject> copies)
        {
            foreach (List<ICoreObject> links in m_Links.Values)
            {
                for (int i = 0; i < links.Count; i++)
                {
                    if (copies.TryGetValue(links[i], out ICoreObject copy))
                    {
                        links[i] = copy;
                    }
                }
            }
        }

        /// <summary>Drops the links to the object (it moves elsewhere).</summary>
        internal void Unlink(ICoreObject target)
        {
            foreach (List<ICoreObject> links in m_Links.Values)
            {
                links.Remove(target);
            }
        }

        internal void AddLink(RelationId relation, ICoreObject target)
        {
            if (!m_Links.TryGetValue(relation, out List<ICoreObject> linked))
            {
                m_Links[relation] = linked = new List<ICoreObject>();
            }
            linked.Add(target);
            (Context as CoreContext)?.Changed(this, ObjectChanges.Link(new LinkChange(relation, target, true)));
        }

        /// <summary>Adds the link at the position among the relation's links (at the end for a position past them).</summary>
        internal void InsertLink(RelationId relation, ICoreObject target, int index)
        {
            if (!m_Links.TryGetValue(relation, out List<ICoreObject> linked))
            {
                m_Links[relation] = linked = new List<ICoreObject>();
            }
            linked.Insert(Math.Max(0, Math.Min(index, linked.Count)), target);
            (Context as CoreContext)?.Changed(this, ObjectChanges.Link(new LinkChange(relation, target, true)));
        }

        /// <summary>Removes the links to <paramref name="target"/> (deleted), reporting each.</summary>
        internal void RemoveLinks(ICoreObject target)
        {
            foreach (KeyValuePair<RelationId, List<ICoreObject>> links in m_Links)
            {
                while (links.Value.Remove(target))
                {
                    (Context as CoreContext)?.Changed(this, ObjectChanges.Link(new LinkChange(links.Key, target, false)));
                }
            }
        }

        /// <summary>
        /// Reads a slot. A generated array is kept as its shared buffer and handed out as a new array over
        /// it; a value that can be cloned (blobs, the framework's own arrays, maps) is kept and handed out
        /// as a copy. So changing a value read does not change the stored one until it is set again.
        /// </summary>
        internal object GetValue(object key)
        {
            m_Values.TryGetValue(key, out object value);
            return value is CoreArrayBuffer buffer ? buffer.CreateCoreArray() : value is ICloneable copyable ? copyable.Clone() : value;
        }

        /// <summary>The names of the attributes the object holds in the expando set of the type, in the order they were set.</summary>
        internal List<string> NamesOf(Type attributeSetType)
        {
            return m_Values.Keys.OfType<ValueTuple<Type, string>>().Where(key => key.Item1 == attributeSetType).Select(key => key.Item2).ToList();
        }

        /// <summary>Sets a slot; null empties it. A value that differs from the one held is reported as <paramref name="change"/>.</summary>
        internal void SetValue(object key, object value, IAttributeChange change)
        {
            bool held = m_Values.TryGetValue(key, out object old);
            if (held && old is CoreArrayBuffer oldBuffer)
            {
                oldBuffer.RemoveFromMemory();
            }
            if (value == null)
            {
                m_Values.Remove(key);
            }
            else
            {
                m_Values[key] = value is ICoreArrayInternal array ? array.Buffer.Clone() : value is ICloneable copyable ? copyable.Clone() : value;
            }
            if (change is AttributeChange attributeChange)
            {
                attributeChange.OldValue = old;
            }
            if (!Equals(old, value))
            {
                (Context as CoreContext)?.Changed(this, ObjectChanges.Attribute(change));
                ObjectChangedEvent?.Invoke(this, new Events.ObjectChangedEventArgs(this, old, change?.AttributeName, value));
            }
        }

        public ICoreObjectCollection GetLinkedObjects(RelationId relation) => GetLinkedObjects(relation, GetLinkedObjectsFlags.GetDestObjects);

        /// <summary>The object is itself, never a link to another.</summary>
        public bool IsLink => false;

        public bool SupportsMultiRelationQuery => true;

        /// <summary>An object of a model type is browsed as that type (its class's full name, with its subtype after a dot where it has one); one created without a type (InvalidId) gives no browsing information.</summary>
        public Siemens.Automation.Basics.Browsing.IBrowsableTypeInfo GetBrowsableType() =>
            m_TypeId == TypeId.InvalidId ? null : new CoreBrowsableTypeInfo(m_TypeId, (GetAttributeSet(typeof(ICoreAttributes), false) as ICoreAttributes)?.Subtype);

        /// <summary>The objects linked through the relations of the names, in the order of the names.</summary>
        public Siemens.Automation.Basics.Browsing.IBrowsableCollection GetRelatedObjects(string[] relationNames, Siemens.Automation.Basics.Browsing.IBrowsingFilter filter,
            Siemens.Automation.Basics.Browsing.IBrowsingSorter sorter, string[] preloadAttributes = null,
            Siemens.Automation.Basics.Browsing.BrowsableCollectionBehavior collectionBehavior = Siemens.Automation.Basics.Browsing.BrowsableCollectionBehavior.None)
        {
            var related = relationNames.SelectMany(name => CoreObjectRelationNameExtensions.GetLinkedObjects(this, name).Cast<ICoreObject>()).ToList();
            return new Siemens.Automation.Basics.Browsing.BrowsableCollection(related, sorter, filter, collectionBehavior);
        }

        /// <summary>As the framework reads an object's property: an attribute by its set's name (as browsing filters name it), else
        /// its business logic's forwarder first, then its attributes.</summary>
        Siemens.Automation.Basics.DataBinding.IPropertyAdapter Siemens.Automation.Basics.DataBinding.IPropertyContainer.this[string name] =>
            (name.Contains('.') ? AttributePropertyAdapter.Of(this, name) : null)
            ?? m_BusinessLogic.Values.OfType<Siemens.Automation.Basics.DataBinding.IPropertyContainerForwarder>().Select(forwarder => forwarder[name]).FirstOrDefault(adapter => adapter != null)
            ?? AttributePropertyAdapter.Of(this, name);

        IList<string> Siemens.Automation.Basics.DataBinding.IPropertyContainer.Properties => typeof(ICoreAttributes).GetProperties().Select(p => p.Name).ToList();

        event EventHandler Siemens.Automation.Basics.DataBinding.IPropertyContainer.ObjectChanged
        {
            add { }
            remove { }
        }

        public event Events.ObjectChangedEventHandler ObjectChangedEvent;

        public event Events.CoreObjectEventHandler ObjectDeletedEvent;

        public event Events.CoreObjectEventHandler LinkCreatedEvent;

        public event Events.CoreObjectEventHandler LinkDeletedEvent;

        [Obsolete("Obsolete", true)]
        public void SuspendEvents()
        {
        }

        [Obsolete("Obsolete", true)]
        public void ResumeEvents()
        {
        }

        /// <summary>Raises the object's events for a deletion or a link change its context reports (an attribute written raises its
        /// own, with the value, as it is written).</summary>
        internal void OnChanged(ObjectChanges changes)
        {
            if (changes.IsDeleted)
            {
                ObjectDeletedEvent?.Invoke(this, new Events.CoreObjectEventArgs(this));
            }
            foreach (ILinkChange change in changes.GetChangedLinks())
            {
                if (change.IsAdded)
                {
                    LinkCreatedEvent?.Invoke(this, new Events.LinkCreatedEventArgs(change.LinkDestination, change.Relation));
                }
                else
                {
                    LinkDeletedEvent?.Invoke(this, new Events.LinkDeletedEventArgs(change.LinkDestination, change.Relation));
                }
            }
        }

        /// <summary>Whether the object counts as a device (target) for GetTarget.</summary>
        internal bool IsTarget { get; set; }

        public bool IsDeleted { get; internal set; }

        /// <summary>Objects in memory are saved nowhere: one created or changed in its context stays modified.</summary>
        public bool IsModified { get; internal set; }

        public bool IsDeleting => false;

        /// <summary>An object in memory is created completely when it is constructed.</summary>
        public bool IsCreated => true;

        public bool IsCreating => false;

        public bool IsValid => !IsDeleted;

        public ICoreObject GetParent() => Parent;

        public ICoreObject GetEnvironment()
        {
            ICoreObject current = this;
            while (current.GetParent() != null)
            {
                current = current.GetParent();
            }
            return current;
        }

        public ICoreObject GetTarget()
        {
            for (ICoreObject current = this; current != null; current = current.GetParent())
            {
                if ((current as CoreObjectInMemory)?.IsTarget == true)
                {
                    return current;
                }
            }
            return null;
        }

        public bool IsTypeOf(Type modelClass) => GetObjectType().IsTypeOf(modelClass);

        public bool IsTypeOf(string modelClassName) => GetObjectType().IsTypeOf(modelClassName);

        int ICoreObject.AddLink(RelationId relation, ICoreObject target)
        {
            AddLink(relation, target);
            return m_Links[relation].Count - 1;
        }

        public void RemoveLink(RelationId relation, ICoreObject target)
        {
            if (m_Links.TryGetValue(relation, out List<ICoreObject> linked) && linked.Remove(target))
            {
                (Context as CoreContext)?.Changed(this, ObjectChanges.Link(new LinkChange(relation, target, false)));
            }
        }

        public void RemoveLinks(RelationId relation)
        {
            if (m_Links.TryGetValue(relation, out List<ICoreObject> linked))
            {
                foreach (ICoreObject target in linked.ToList())
                {
                    RemoveLink(relation, target);
                }
            }
        }

        public ICoreObjectCollection TryGetLinkedObjects(RelationId relation) => GetLinkedObjects(relation);

        public ICoreObjectCollection TryGetLinkedObjects(RelationId relation, GetLinkedObjectsFlags flags) => GetLinkedObjects(relation, flags);

        public IAttributeSet TryGetAttributeSet(Type attributeSetType) => GetAttributeSet(attributeSetType, false);

        /// <summary>The context holds all its objects in memory: there is no cluster to load.</summary>
        public ICoreCluster LoadCluster(ILoadParams loadParams) => null;

        public string GetName() => new CoreAttributesInMemory(this).Name;

        public Guid Guid { get; } = Guid.NewGuid();

        public bool IsReadOnly => Context?.IsReadOnly ?? false;

        public ICorePersistence Persistence => (Context as CoreContext)?.CorePersistence;

        /// <summary>The object itself (also as the property container of its attributes), else a business logic set on it of the type (as a tag's
        /// business logic serves IBLTag), else, for the context's root object, the context's culture manager (and its read events), else the context's service.</summary>
        public object GetCoreService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this
            : m_BusinessLogic.Values.FirstOrDefault(serviceType.IsInstanceOfType)
              ?? (Parent == null && Context is CoreContext context && serviceType.IsInstanceOfType(context.CultureManager) ? context.CultureManager : null)
              ?? (Context as IServiceProvider)?.GetService(serviceType);

        /// <summary>The core service, else a service a business logic serves (as the fingerprint business logic serves the object's fingerprint
        /// container); a logic that asks its object for the same service meanwhile gets the core service alone.</summary>
        public object GetService(Type serviceType)
        {
            object service = GetCoreService(serviceType);
            HashSet<(CoreObjectInMemory, Type)> asking = s_Asking ?? (s_Asking = new HashSet<(CoreObjectInMemory, Type)>());
            if (service != null || !asking.Add((this, serviceType)))
            {
                return service;
            }
            try
            {
                return m_BusinessLogic.Values.OfType<IServiceProvider>().Select(logic => logic.GetService(serviceType)).FirstOrDefault(logicService => logicService != null);
            }
            finally
            {
                asking.Remove((this, serviceType));
            }
        }

        [ThreadStatic]
        static HashSet<(CoreObjectInMemory, Type)> s_Asking;

        /// <summary>The objects this object links to, through every relation.</summary>
        internal IEnumerable<ICoreObject> LinkedObjects => m_Links.Values.SelectMany(l => l);

        public Siemens.Automation.Basics.IWorkingContext WorkingContext => (Context as CoreContext)?.WorkingContext;

        readonly Dictionary<int, BusinessLogic.IBusinessLogicObject> m_BusinessLogic = new Dictionary<int, BusinessLogic.IBusinessLogicObject>();

        /// <summary>The business logic of the service (found by the service's cookie, CoreContext.BusinessLogicCookie).</summary>
        public BusinessLogic.IBusinessLogicObject GetBusinessLogic() => m_BusinessLogic.Values.FirstOrDefault();

        public BusinessLogic.IBusinessLogicObject GetBusinessLogic(string serviceId) => m_BusinessLogic.TryGetValue(CoreContext.BusinessLogicCookie(serviceId), out var logic) ? logic : null;

        public void SetBusinessLogic(int serviceCookie, BusinessLogic.IBusinessLogicObject businessLogic) => m_BusinessLogic[serviceCookie] = businessLogic;

        public BusinessLogic.IBusinessLogicObject GetBusinessLogic(int serviceCookie) => m_BusinessLogic.TryGetValue(serviceCookie, out var logic) ? logic : null;

        /// <summary>Objects in memory are no library types and no parts of one (as they are no type references).</summary>
        public bool IsType => false;

        public bool IsTypePart => false;

        /// <summary>Makes a transient object one that is stored with the project.</summary>
        internal void SetPersistent() => IsTransient = false;

        bool BusinessLogic.IBusinessLogicFlush.IsFlushFlagSet(int serviceCookie) => m_FlushFlags.Contains(serviceCookie);

        void BusinessLogic.IBusinessLogicFlush.SetFlushFlag(int serviceCookie) => m_FlushFlags.Add(serviceCookie);

        void BusinessLogic.IBusinessLogicFlush.ResetFlushFlag(int serviceCookie) => m_FlushFlags.Remove(serviceCookie);

        /// <summary>Writes the object to the store: an object in memory is kept nowhere else, so there is nothing to write.</summary>
        void BusinessLogic.IBusinessLogicFlush.Flush()
        {
        }
    }
}
