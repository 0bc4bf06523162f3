/*
 * Base for resolvers that find, from an old source object, the object a transform targets.
 * Subclasses must implement the old-model lookup. The new-model lookup throws unless a subclass
 * overrides it, and HasNewModelResolver defaults to false. The protected helpers walk a chain of
 * relations.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Meta;
    using Interfaces;
    using Interface.Utilities;

    internal abstract class SourceToTargetResolverBase : ISourceToTargetResolver
    {
        public abstract bool TryResolveTargetObjectOnOldModel(ICoreObject sourceObject, out ICoreObject targetObject);

        public virtual bool HasNewModelResolver => false;

        public virtual bool TryResolveTargetObjectOnNewModel(ICoreObject sourceObject, out ICoreObject targetObject)
        {
            throw new InvalidOperationException("Have to be overidden from newmodelresolver implementation.");
        }

        protected bool HasRelation(ICoreObject sourceObject, RelationId relation)
        {
            return ModelUtilities.HasRelation(sourceObject, relation);
        }

        protected ICoreObject GetLinkedObject(ICoreObject sourceObject, IEnumerable<RelationId> relationIds)
        {
            return GetLinkedObject(sourceObject, relationIds.ToArray());
        }

        /// <summary>
        /// Walks the relations in order, and a relation the current object lacks or whose link is
        /// null leaves the walk where it is. For example, with FInfo then FailsafeProgramSettings,
        /// a missing FInfo means the second relation is checked on the source object itself.
        /// </summary>
        protected ICoreObject GetLinkedObject(ICoreObject sourceObject, params RelationId[] relationIds)
        {
            foreach (var relationId in relationIds)
            {
                if (HasRelation(sourceObject, relationId))
                {
                    sourceObject = sourceObject.GetLinkedObject(relationId) ?? sourceObject;
                }
            }

            return sourceObject;
        }
    }
}
