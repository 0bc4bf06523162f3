// Stands in for the host framework's object frame: the core context service
// ("Siemens.Automation.ObjectFrame.CoreContext"). The objects it creates hold their attributes and links
// in memory; a child created with a ChildRelationId is linked from its parent through that relation.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public sealed class CoreContext : ICoreContext, System.IServiceProvider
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
            child.Parent = parent;
            child.Id = new ObjectId(m_Objects.Count + 1);
            m_Objects.Add(child);
            RelationId? relation = (createParams as CreateParams)?.ChildRelationId;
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
    }
}
