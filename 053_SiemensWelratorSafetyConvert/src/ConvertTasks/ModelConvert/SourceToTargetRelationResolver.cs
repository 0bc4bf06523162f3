/*
 * Resolves a target on the old model by following the given relations in order from the source
 * object, using the walk in SourceToTargetResolverBase. The relation array is copied into a list
 * at construction, so later changes to the caller's array have no effect.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    using System.Collections.Generic;
    using System.Linq;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Meta;

    internal class SourceToTargetRelationResolver : SourceToTargetResolverBase
    {
        private readonly IEnumerable<RelationId> m_RelationIds;

        public SourceToTargetRelationResolver(params RelationId[] relationIds)
        {
            m_RelationIds = relationIds.ToList();
        }

        public override bool TryResolveTargetObjectOnOldModel(ICoreObject sourceObject, out ICoreObject targetObject)
        {
            targetObject = GetLinkedObject(sourceObject, m_RelationIds);

            // The base walk returns the source itself when no relation applies, so this reports
            // true for any non-null source.
            return targetObject != null;
        }
    }
}
