// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableCollectionChangedEventArgs:
// the changes of a browsable collection (none: rebuild all).
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableCollectionChangedEventArgs : System.EventArgs
    {
        public BrowsableCollectionChangedEventArgs(IList<BrowsableCollectionEventArgs> hints)
        {
            Hints = hints;
        }

        /// <summary>No change told: the listeners rebuild all.</summary>
        public BrowsableCollectionChangedEventArgs()
            : this(new BrowsableCollectionEventArgs[0])
        {
        }

        /// <summary>The change of one element.</summary>
        public BrowsableCollectionChangedEventArgs(BrowsableCollectionEventArgs hint)
            : this(new[] { hint })
        {
        }

        public IList<BrowsableCollectionEventArgs> Hints { get; }
        public bool HasHints => Hints != null && Hints.Count > 0;
    }
}
