// Stands in for the host framework's Siemens.Automation.DomainServices class DomainGridObjectCollectionEventArgs, as the PLC languages name it: a row added to or removed from a grid's object collection, at its position (-1: the whole collection), and whether more changes are pending.
using System;

namespace Siemens.Automation.DomainServices
{
    public class DomainGridObjectCollectionEventArgs : EventArgs
    {
        public DomainGridObjectCollectionEventArgs(int position)
            : this(position, false)
        {
        }

        public DomainGridObjectCollectionEventArgs(int position, bool pendingChanges)
        {
            Position = position;
            PendingChanges = pendingChanges;
        }

        public int Position { get; }

        public bool PendingChanges { get; }
    }
}
