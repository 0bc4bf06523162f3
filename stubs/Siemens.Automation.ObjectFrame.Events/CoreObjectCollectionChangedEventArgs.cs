// Stands in for the host framework's object frame: the data of a change of a list of objects, the single
// changes (objects added or removed) it is made of.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Events
{
    public class CoreObjectCollectionChangedEventArgs : EventArgs
    {
        public CoreObjectCollectionChangedEventArgs(IList<CoreObjectCollectionEventArgs> changes)
        {
            Changes = changes;
        }

        public IList<CoreObjectCollectionEventArgs> Changes { get; }
    }
}
