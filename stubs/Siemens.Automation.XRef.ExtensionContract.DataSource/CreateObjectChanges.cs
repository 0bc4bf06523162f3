// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.DataSource class CreateObjectChanges:
// the changes of an object that was just created (all its links count as added).
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Automation.XRef.ExtensionContract.DataSource
{
    public class CreateObjectChanges : IObjectChanges
    {
        public bool IsCreated => true;

        public bool IsDeleted => false;

        public bool IsAttributesChanged => false;

        public bool IsLinksChanged => false;

        public bool IsLinkSequenceChanged => false;

        public bool IsChanged => true;

        public bool IsFixedIndexLinksPositionChanged => false;

        public IEnumerable<IAttributeChange> GetChangedAttributes() => Enumerable.Empty<IAttributeChange>();

        public IEnumerable<ILinkChange> GetChangedLinks() => Enumerable.Empty<ILinkChange>();

        public IEnumerable<IFixedIndexLinkChange> GetChangedFixedIndexLinks() => Enumerable.Empty<IFixedIndexLinkChange>();

        public IEnumerable<ILinkSequenceChange> GetLinkSequenceChanges() => Enumerable.Empty<ILinkSequenceChange>();
    }
}
