using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Describes one observed relation: whether it holds many links, which link events to report,
    /// which linked types count, and the converter that handles the linked objects.
    /// </summary>
    internal class RelationDescriptor
    {
        public bool IsMulti { get; private set; }

        public int ObservedRelation { get; private set; }

        public IObjectTypeInfo[] ValidTypeInfos { get; private set; }

        public NotificationConverter Converter { get; private set; }

        public GetLinkedObjectsFlags LinkedObjectFlags { get; private set; }

        public bool NotifyLinkAdded { get; private set; }

        public bool NotifyLinkRemoved { get; private set; }

        public bool IsTref { get; private set; }

        /// <summary>
        /// relationId is stored as ObservedRelation; all values are fixed after construction
        /// because the setters are private. A relation to texts names no linked types and no flags.
        /// </summary>
        public RelationDescriptor(int relationId, bool isMulti, bool notifyLinkAdded, bool notifyLinkRemoved, bool isTref,
            NotificationConverter converter, IObjectTypeInfo[] typeInfos = null, GetLinkedObjectsFlags linkedObjectsFlags = 0)
        {
            ObservedRelation = relationId;
            IsMulti = isMulti;
            NotifyLinkAdded = notifyLinkAdded;
            NotifyLinkRemoved = notifyLinkRemoved;
            IsTref = isTref;
            Converter = converter;
            ValidTypeInfos = typeInfos;
            LinkedObjectFlags = linkedObjectsFlags;
        }
    }
}
