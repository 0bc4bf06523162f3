// Stands in for the host framework's object frame: one change of an object in memory, as its context
// reports it (created, deleted, an attribute written, a link added or removed).
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame.Notification
{
    internal sealed class ObjectChanges : IObjectChanges
    {
        readonly IAttributeChange[] m_Attributes;
        readonly ILinkChange[] m_Links;

        internal ObjectChanges(ModelChangeTypes kinds, IAttributeChange[] attributes, ILinkChange[] links)
        {
            Kinds = kinds;
            m_Attributes = attributes;
            m_Links = links;
        }

        internal static ObjectChanges Created() => new ObjectChanges(ModelChangeTypes.Created, new IAttributeChange[0], new ILinkChange[0]);

        internal static ObjectChanges Deleted() => new ObjectChanges(ModelChangeTypes.Deleted, new IAttributeChange[0], new ILinkChange[0]);

        internal static ObjectChanges Attribute(IAttributeChange change) => new ObjectChanges(ModelChangeTypes.AttributesChanged | ModelChangeTypes.Changed, new[] { change }, new ILinkChange[0]);

        internal static ObjectChanges Link(ILinkChange change) => new ObjectChanges(ModelChangeTypes.LinksChanged | ModelChangeTypes.Changed, new IAttributeChange[0], new[] { change });

        internal ModelChangeTypes Kinds { get; }

        public bool IsCreated => Kinds.HasFlag(ModelChangeTypes.Created);

        public bool IsDeleted => Kinds.HasFlag(ModelChangeTypes.Deleted);

        public bool IsAttributesChanged => Kinds.HasFlag(ModelChangeTypes.AttributesChanged);

        public bool IsLinksChanged => Kinds.HasFlag(ModelChangeTypes.LinksChanged);

        public bool IsLinkSequenceChanged => Kinds.HasFlag(ModelChangeTypes.LinkSequenceChanged);

        public bool IsChanged => Kinds.HasFlag(ModelChangeTypes.Changed);

        public bool IsFixedIndexLinksPositionChanged => Kinds.HasFlag(ModelChangeTypes.FixedIndexLinksPositionChanged);

        public IEnumerable<IAttributeChange> GetChangedAttributes() => m_Attributes;

        public IEnumerable<ILinkChange> GetChangedLinks() => m_Links;

        public IEnumerable<IFixedIndexLinkChange> GetChangedFixedIndexLinks() => Enumerable.Empty<IFixedIndexLinkChange>();

        public IEnumerable<ILinkSequenceChange> GetLinkSequenceChanges() => Enumerable.Empty<ILinkSequenceChange>();
    }
}
