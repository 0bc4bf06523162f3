// Stands in for the host framework's Siemens.Automation.ObjectFrame.Events event data LinkDeletedEventArgs, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Events
{
    public class LinkDeletedEventArgs : CoreObjectEventArgs
    {
        public LinkDeletedEventArgs()
        {
        }

        public LinkDeletedEventArgs(ICoreObject removedObject, Meta.IRelationInfo relation)
        {
            RemovedObject = removedObject;
            Relation = relation;
        }

        /// <summary>The object the deleted link led to.</summary>
        public ICoreObject RemovedObject { get; }

        /// <summary>The relation of the deleted link.</summary>
        public Meta.IRelationInfo Relation { get; }
    }
}
