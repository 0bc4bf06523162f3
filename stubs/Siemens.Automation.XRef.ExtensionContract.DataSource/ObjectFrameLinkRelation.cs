// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.DataSource class
// ObjectFrameLinkRelation: a relation between two object types whose link changes a model analyzer hands to a handler.
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Automation.XRef.ExtensionContract.DataSource
{
    public class ObjectFrameLinkRelation
    {
        public ObjectFrameLinkRelation(Type sourceType, Type destinationType, RelationId relation, Func<ICoreObject, ILinkChange, bool> handler)
        {
            SourceType = sourceType;
            DestinationType = destinationType;
            Relation = relation;
            Handler = handler;
        }

        public Type SourceType { get; }

        public Type DestinationType { get; }

        public RelationId Relation { get; }

        /// <summary>Called with the changed object and the link change; true where it handled the change.</summary>
        public Func<ICoreObject, ILinkChange, bool> Handler { get; }
    }
}
