// Stands in for the host framework's object frame: how one object changed.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Notification
{
    public interface IObjectChanges
    {
        bool IsCreated { get; }

        bool IsDeleted { get; }

        bool IsAttributesChanged { get; }

        bool IsLinksChanged { get; }

        bool IsLinkSequenceChanged { get; }

        /// <summary>Whether anything of the object changed.</summary>
        bool IsChanged { get; }

        bool IsFixedIndexLinksPositionChanged { get; }

        IEnumerable<IAttributeChange> GetChangedAttributes();

        IEnumerable<ILinkChange> GetChangedLinks();

        IEnumerable<IFixedIndexLinkChange> GetChangedFixedIndexLinks();

        IEnumerable<ILinkSequenceChange> GetLinkSequenceChanges();
    }
}
