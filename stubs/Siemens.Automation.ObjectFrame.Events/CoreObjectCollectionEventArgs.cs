// Stands in for the host framework's Siemens.Automation.ObjectFrame.Events event data CoreObjectCollectionEventArgs, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Events
{
    public class CoreObjectCollectionEventArgs : System.EventArgs
    {
        public CoreObjectCollectionEventArgs()
        {
        }

        /// <summary>A change of a list of objects: the object, how the list changed, and its position before and after.</summary>
        public CoreObjectCollectionEventArgs(CoreObjectEventArgs objectEventArgs, CollectionEventReason reason, int oldIndex, int newIndex)
        {
            Object = objectEventArgs?.CoreObject;
            Reason = reason;
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public CoreObjectCollectionEventArgs(ICoreObject coreObject, CollectionEventReason reason, int oldIndex, int newIndex)
        {
            Object = coreObject;
            Reason = reason;
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public ICoreObject Object { get; }

        /// <summary>How many objects the event is about.</summary>
        public int Count => Object == null ? 0 : 1;

        /// <summary>Whether an undo made the change.</summary>
        public bool CreatedDuringUndo { get; set; }

        public CollectionEventReason Reason { get; }

        public int OldIndex { get; }

        public int NewIndex { get; }
    }
}
