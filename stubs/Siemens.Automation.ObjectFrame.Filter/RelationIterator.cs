// Stands in for the host framework's object frame queries: the objects that the objects of another iterator link to
// through a relation.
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

        internal override IEnumerable<ICoreObject> Evaluate(CoreContext context, ICoreObject[] startObjects)
        {
            return m_From.Evaluate(context, startObjects).SelectMany(o => o.GetLinkedObjects(m_Relation.Id, GetLinkedObjectsFlags.GetDestObjects));
        }
    }
}
