// Stands in for the host framework's Siemens.Automation.ObjectFrame.Events event data LinkCreatedEventArgs, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Events
{
    public class LinkCreatedEventArgs : CoreObjectEventArgs
    {
        public LinkCreatedEventArgs()
        {
        }

        public LinkCreatedEventArgs(ICoreObject addedObject)
        {
            AddedObject = addedObject;
        }

        public LinkCreatedEventArgs(ICoreObject addedObject, Meta.IRelationInfo relation)
        {
            AddedObject = addedObject;
            Relation = relation;
        }

        /// <summary>The object the new link leads to.</summary>
        public ICoreObject AddedObject { get; }

        /// <summary>The relation of the new link.</summary>
        public Meta.IRelationInfo Relation { get; }
    }
}
