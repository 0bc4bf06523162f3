using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A link of a configuration object was removed: through which relation, to which object.</summary>
    public class LinkDeletedEventArgs : ConfigObjectEventArgs
    {
        public LinkDeletedEventArgs(IConfigObject configObject, IRelationInfo relation, IConfigObject removedObject, bool createdDuringUndo)
            : base(configObject, null, createdDuringUndo)
        {
            Relation = relation;
            RemovedObject = removedObject;
        }

        public IRelationInfo Relation { get; }

        public IConfigObject RemovedObject { get; }
    }
}
