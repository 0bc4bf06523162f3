// Stands in for the host framework's object frame: the core context service
// ("Siemens.Automation.ObjectFrame.CoreContext"). The objects it creates hold their attributes and links
// in memory; a child created with a ChildRelationId is linked from its parent through that relation.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public sealed class CoreContext : ICoreContext, System.IServiceProvider, Siemens.Automation.Basics.IDlc
    {
        readonly System.Collections.Generic.List<CoreObjectInMemory> m_Objects = new System.Collections.Generic.List<CoreObjectInMemory>();

        public ICoreObject CreateObject(TypeId typeId, ICoreObject parent, ICreateParams createParams)
        {
            return Link(new CoreObjectInMemory(this, typeId, (createParams as CreateParams)?.Transient ?? false), parent, createParams);
        }

        internal ICoreText CreateText(TypeId typeId, ICoreObject parent, ICreateParams createParams)
        {
            return Link(new CoreTextInMemory(this, typeId), parent, createParams);
        }

        T Link<T>(T child, ICoreObject parent, ICreateParams createParams) where T : CoreObjectInMemory
        {
            RelationId? relation = (createParams as CreateParams)?.ChildRelationId;
            child.Parent = parent;
            child.Id = new ObjectId(m_Objects.Count + 1);
            m_Objects.Add(child);
            foreach (var factory in BusinessLogicFactories)
            {
                factory.Value.CreateBusinessLogicObject(child, factory.Key);
            }
            (NotificationService as Notification.NotificationService)?.Notify(Notification.ModelChangeTypes.ObjectAdded, child, child.Id);
            if (parent != null && relation.HasValue)
            {
                (NotificationService as Notification.NotificationService)?.Notify(Notification.ModelChangeTypes.LinkAdded, parent, ((CoreObjectInMemory)parent).Id,
                    link: new Notification.LinkChange(relation.Value, child.Id, true));
            }
            if (parent != null && relation.HasValue)
            {
                ((CoreObjectInMemory)parent).AddLink(relation.Value, child);
            }
            return child;
        }

        /// <summary>Every object created in the context, in order.</summary>
        internal System.Collections.Generic.IReadOnlyList<CoreObjectInMemory> Objects => m_Objects;

        public Meta.IMetaInfo Meta => Siemens.Automation.ObjectFrame.Meta.MetaInfo.Instance;

        public ICoreContext Persistence => this;

        public System.Globalization.CultureInfo DefaultLanguage { get; set; } = System.Globalization.CultureInfo.GetCultureInfo("en-US");

        public ICoreObject EnvironmentRootObject => m_Objects.Find(o => o.Parent == null);

        public bool IsReadOnly { get; set; }

        /// <summary>The working context the context's objects belong to.</summary>
        public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; set; }

        /// <summary>Marks the object as a device (target), the object GetTarget gives for it and the objects below it.</summary>
        public void SetTarget(ICoreObject coreObject)
        {
            ((CoreObjectInMemory)coreObject).IsTarget = true;
        }

        /// <summary>The context's services: the notification service.</summary>
        public Notification.INotificationService NotificationService { get; set; }

        public object GetService(System.Type serviceType) => serviceType.IsInstanceOfType(NotificationService) ? NotificationService : serviceType.IsInstanceOfType(this) ? this : null;

        public ICoreObject LookupInstance(ObjectId objectId, LoadParams loadParams)
        {
            var found = m_Objects.Find(o => o.Id.Id == objectId.Id);
            return found == null || (found.IsDeleted && loadParams?.ReturnDeletedObjects != true) ? null : found;
        }

        public Filter.IQueryExpression CreateObjectQuery(Filter.ObjectReferenceExpression select, Filter.Iterator iterator, Filter.FilterCondition filter, Filter.SortCondition sort)
        {
            return new Filter.QueryExpression(select, filter);
        }

        public Filter.IQueryExpression CreateObjectQuery(Filter.ObjectReferenceExpression select, Filter.Iterator[] iterators, Filter.FilterCondition filter, Filter.SortCondition sort)
        {
            return new Filter.QueryExpression(select, filter);
        }

        public ICoreObjectCollection GetCoreObjectCollection(Filter.IQueryExpression query, ICoreObject[] startObjects, Filter.CollectionFlag flags)
        {
            return new CoreObjectCollection(((Filter.QueryExpression)query).Evaluate(this, startObjects));
        }

        public Filter.IQueryEnumerator GetQueryEnumerator(Filter.IQueryExpression query, params ICoreObject[] startObjects)
        {
            return new Filter.QueryEnumerator(((Filter.QueryExpression)query).Evaluate(this, startObjects).GetEnumerator());
        }

        /// <summary>The cookie of a business logic service: a hash of its id that does not change between runs.</summary>
        public static int BusinessLogicCookie(string serviceId) => System.Linq.Enumerable.Aggregate(serviceId, 17, (h, c) => unchecked(h * 31 + c));

        /// <summary>The business logic factories (a DLC per service) whose objects every object created gets, by service cookie.</summary>
        public System.Collections.Generic.IDictionary<int, BusinessLogic.IBusinessLogicObjectFactory> BusinessLogicFactories { get; } =
            new System.Collections.Generic.Dictionary<int, BusinessLogic.IBusinessLogicObjectFactory>();

        /// <summary>Ends the transaction: its changes are notified.</summary>
        public void Commit()
        {
            (NotificationService as Notification.NotificationService)?.DeliverPending();
        }

        /// <summary>Deletes the object: it stays found by id only when deleted objects are asked for.</summary>
        public void Delete(ICoreObject coreObject)
        {
            var deleted = (CoreObjectInMemory)coreObject;
            deleted.IsDeleted = true;
            (NotificationService as Notification.NotificationService)?.Notify(Notification.ModelChangeTypes.ObjectRemoved, deleted, deleted.Id);
        }

        /// <summary>Reports a link added to an object.</summary>
        internal void LinkAdded(CoreObjectInMemory coreObject, RelationId relation, ICoreObject target)
        {
            (NotificationService as Notification.NotificationService)?.Notify(Notification.ModelChangeTypes.LinkAdded, coreObject, coreObject.Id,
                link: new Notification.LinkChange(relation, ((CoreObjectInMemory)target).Id, true));
        }

        /// <summary>Reports a changed attribute of an object.</summary>
        internal void AttributeChanged(CoreObjectInMemory coreObject, object key)
        {
            if (key is System.ValueTuple<System.Type, string> attribute)
            {
                (NotificationService as Notification.NotificationService)?.Notify(Notification.ModelChangeTypes.AttributeChanged, coreObject, coreObject.Id,
                    new Notification.AttributeChange(attribute.Item1.FullName, attribute.Item2));
            }
        }

        Siemens.Automation.Basics.IWorkingContext Siemens.Automation.Basics.IDlc.WorkingContext => WorkingContext;
        Siemens.Automation.Basics.PreDetachResults Siemens.Automation.Basics.IDlc.CanUnload => Siemens.Automation.Basics.PreDetachResults.OK;
        string Siemens.Automation.Basics.IDlc.ClassName => GetType().FullName;
        bool Siemens.Automation.Basics.IDlc.Attach(Siemens.Automation.Basics.IWorkingContext workingContext) { WorkingContext = workingContext; return true; }
        void Siemens.Automation.Basics.IDlc.PostAttach() { }
        void Siemens.Automation.Basics.IDlc.PreDetach() { }
        void Siemens.Automation.Basics.IDlc.Detach() { }
        Siemens.Automation.Basics.IDlc Siemens.Automation.Basics.IDlc.Clone(Siemens.Automation.Basics.IWorkingContext workingContext) => new CoreContext { WorkingContext = workingContext };
    }
}
