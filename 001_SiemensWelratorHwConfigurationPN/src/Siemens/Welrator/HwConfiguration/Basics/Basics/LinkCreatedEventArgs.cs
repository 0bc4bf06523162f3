using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A link of a configuration object was created: through which relation, to which object.</summary>
    public class LinkCreatedEventArgs : ConfigObjectEventArgs
    {
        public LinkCreatedEventArgs(IConfigObject configObject, IRelationInfo relation, IConfigObject addedObject, bool createdDuringUndo)
            : base(configObject, null, createdDuringUndo)
        {
            Relation = relation;
            AddedObject = addedObject;
        }

        public IRelationInfo Relation { get; }

        public IConfigObject AddedObject { get; }
    }
}
