using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Describes how an object type from the old model is transformed, covering its attributes and
    /// its relations.
    /// </summary>
    internal interface IObjectTypeTransformDesc
    {
        /// <summary>
        /// Returns The old source object type to transform
        /// </summary>
        Type SourceObjectType { get; }

        /// <summary>
        /// Returns he old attribute set type to transform
        /// Might be the same type as returned from <see cref="IObjectTypeTransformDesc.SourceObjectType"/>
        /// </summary>
        Type SourceAttributeSetType { get; }

        /// <summary>
        /// Returns All attribute transform descriptions which occur within this object
        /// </summary>
        IEnumerable<IAttributeRelocateTransformDesc> AttributeTransformDescs { get; }

        /// <summary>
        /// Returns all relation transform descriptions which the source object may have for link resolver.
        /// </summary>
        IEnumerable<IRelationTransformDesc> RelationTransformDescs { get; }
    }
}
