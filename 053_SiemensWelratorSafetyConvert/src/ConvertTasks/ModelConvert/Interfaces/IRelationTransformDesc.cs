using System;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Describes how a relation from the old model is re-established in the new model.
    /// </summary>
    internal interface IRelationTransformDesc
    {
        /// <summary>
        /// Returns the old target object type in relation.
        /// </summary>
        Type OldTargetObjectType { get; }

        /// <summary>
        /// Returns the resolver to resolve a source object to a target object
        /// </summary>
        ISourceToTargetResolver SourceToTargetResolver { get; }

        /// <summary>
        /// Returns the source relation id on the old model for resolving the target object
        /// </summary>
        RelationId SourceRelationId { get; }

        /// <summary>
        /// Returns the target relation id to set it deligered
        /// </summary>
        RelationId TargetRelationId { get; }
    }
}
