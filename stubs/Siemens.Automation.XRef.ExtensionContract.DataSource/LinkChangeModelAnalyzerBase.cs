// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.DataSource class
// LinkChangeModelAnalyzerBase: a model analyzer of the cross-reference that hands the link changes of the objects of
// its relevant types to the handlers of its relations.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Automation.XRef.ExtensionContract.DataSource
{
    public abstract class LinkChangeModelAnalyzerBase
    {
        protected readonly List<ObjectFrameLinkRelation> m_HandableLinkRelations = new List<ObjectFrameLinkRelation>();

        /// <summary>The names of the object types whose changes the analyzer is given.</summary>
        public abstract IEnumerable<string> RelevantTypes { get; }

        protected abstract bool IsModifiedObjectCreated(ICoreObject modifiedObject, IModelChanges modelChanges);

        protected virtual void CreateData(ICoreObject modifiedObject, IXRefDataCollector dataCollector)
        {
        }

        protected virtual void AnalyzeModification(ICoreObject modifiedObject, IObjectChanges changes, IXRefDataCollector dataCollector, IModelChanges modelChanges)
        {
            ProcessLinkChanges(modifiedObject, changes, m_HandableLinkRelations, modelChanges);
        }

        /// <summary>
        /// Hands each link change of the object (for a created object: each link it has) to the handler of the relation
        /// it belongs to, where the object and the link's destination are of the relation's types.
        /// </summary>
        protected void ProcessLinkChanges(ICoreObject modifiedObject, IObjectChanges changes, IEnumerable<ObjectFrameLinkRelation> relations, IModelChanges modelChanges)
        {
            foreach (ObjectFrameLinkRelation relation in relations)
            {
                if (!modifiedObject.IsTypeOf(relation.SourceType))
                {
                    continue;
                }
                IEnumerable<ILinkChange> linkChanges = changes.IsCreated
                    ? modifiedObject.GetLinkedObjects(relation.Relation).Cast<ICoreObject>().Select(destination => (ILinkChange)new AddedLink(relation, destination))
                    : changes.GetChangedLinks().Where(link => link.Relation != null && link.Relation.Id == relation.Relation);
                foreach (ILinkChange linkChange in linkChanges.ToList())
                {
                    if (linkChange.LinkDestination == null || linkChange.LinkDestination.IsTypeOf(relation.DestinationType))
                    {
                        relation.Handler(modifiedObject, linkChange);
                    }
                }
            }
        }

        private sealed class AddedLink : ILinkChange
        {
            public AddedLink(ObjectFrameLinkRelation relation, ICoreObject destination)
            {
                LinkDestination = destination;
            }

            public Siemens.Automation.ObjectFrame.Meta.IRelationInfo Relation => null;

            public ICoreObject LinkDestination { get; }

            public bool IsAdded => true;

            public bool IsRemoved => false;
        }
    }
}
