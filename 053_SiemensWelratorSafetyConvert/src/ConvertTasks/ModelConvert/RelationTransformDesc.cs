/*
 * Holds one relation transform. It names the relation to read on the source object, the resolver
 * and old object type used to find the new target object, and the relation to create on that
 * target. Resolver and old type must not be null; the two relation ids are not checked.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    using System;
    using Automation.ObjectFrame.Meta;
    using Interfaces;

    internal class RelationTransformDesc : IRelationTransformDesc
    {
        public RelationId SourceRelationId { get; }

        /// <summary>
        /// Used together with OldTargetObjectType by IObjectCollector.TryGetNewTargetObject to find
        /// the object that receives the new links.
        /// </summary>
        public ISourceToTargetResolver SourceToTargetResolver { get; }

        public Type OldTargetObjectType { get; }

        public RelationId TargetRelationId { get; }

        public RelationTransformDesc(ISourceToTargetResolver sourceToTargetResolver, Type oldTargetObjectType,
                                     RelationId sourceRelationId, RelationId targetRelationId)
        {
            if (sourceToTargetResolver == null)
            {
                throw new ArgumentNullException(nameof(sourceToTargetResolver));
            }

            if (oldTargetObjectType == null)
            {
                throw new ArgumentNullException(nameof(oldTargetObjectType));
            }

            SourceToTargetResolver = sourceToTargetResolver;
            OldTargetObjectType = oldTargetObjectType;
            SourceRelationId = sourceRelationId;
            TargetRelationId = targetRelationId;
        }
    }
}
