using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// An attribute transform whose target is an expando, reached through TargetRelationId when
    /// that relation exists.
    /// </summary>
    internal interface IExpandoAttributeTransformDesc : IAttributeTransformDesc, IHasSourceToTargetResolver
    {
        /// <summary>
        /// Returns te id of the relation from the target object to the expando, when there is one.
        /// </summary>
        RelationId TargetRelationId { get; }
    }
}
