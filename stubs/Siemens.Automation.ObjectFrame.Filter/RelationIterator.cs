// Stands in for the host framework's object frame queries: the objects that the objects of another iterator link to
// through a relation (of the types given, where some are).
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Filter
{
    public class RelationIterator : Iterator
    {
        readonly Iterator m_From;
        readonly IRelationInfo m_Relation;

        public RelationIterator(Iterator from, IRelationInfo relation)
        {
            m_From = from;
            m_Relation = relation;
        }

        readonly IObjectTypeInfo[] m_Types;

        /// <summary>Those of the objects linked that are of one of the types, or derive from one.</summary>
        internal RelationIterator(Iterator from, IRelationInfo relation, IObjectTypeInfo[] types) : this(from, relation)
        {
            m_Types = types;
        }

        internal override IEnumerable<ICoreObject> Evaluate(CoreContext context, ICoreObject[] startObjects)
        {
            IEnumerable<ICoreObject> linked = m_From.Evaluate(context, startObjects).SelectMany(o => o.GetLinkedObjects(m_Relation.Id, GetLinkedObjectsFlags.GetDestObjects));
            if (m_Types == null)
            {
                return linked;
            }
            var ids = new HashSet<TypeId>(m_Types.SelectMany(t => MetaInfo.DerivedModelTypeIds(MetaInfo.FindModelType(t.Id)).Concat(new[] { t.Id })));
            return linked.Where(o => ids.Contains(o.GetObjectType().Id));
        }
    }
}
