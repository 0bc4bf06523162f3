// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableCollectionEventArgs:
// one element of a browsable collection that moved from one index to another (-1: not in it).
namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableCollectionEventArgs : System.EventArgs
    {
        /// <summary>The element, the index it was found at (filter index) and the one it was put at (insert index).</summary>
        public BrowsableCollectionEventArgs(IBrowsable browsable, int filterIndex, int insertIndex)
        {
            Browsable = browsable;
            OldIndex = filterIndex;
            NewIndex = insertIndex;
        }

        public IBrowsable Browsable { get; }
        public int OldIndex { get; }
        public int NewIndex { get; }
        public IBrowsable Object => Browsable;
        public BrowsableCollectionEventReason Reason => OldIndex < 0 ? BrowsableCollectionEventReason.ObjectAdded : NewIndex < 0 ? BrowsableCollectionEventReason.ObjectRemoved : BrowsableCollectionEventReason.ObjectMoved;
    }
}
