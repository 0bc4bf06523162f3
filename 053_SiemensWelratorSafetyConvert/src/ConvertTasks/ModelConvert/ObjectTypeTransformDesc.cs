/*
 * Holds one transform for a source object type, read by ObjectTypeTransformer. It names which
 * objects to collect, which attribute set to read from them, and which attribute relocations and
 * relation transforms to apply to each object. The constructor rejects null for all four
 * arguments, so consumers can iterate both sequences without null checks. Empty sequences are
 * accepted, as in SafetySystemVersionConvertTask.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    using System;
    using System.Collections.Generic;
    using Interfaces;

    internal class ObjectTypeTransformDesc : IObjectTypeTransformDesc
    {
        public Type SourceObjectType { get; }

        public Type SourceAttributeSetType { get; }

        /// <summary>
        /// Stored as given, not copied. A lazy iterator passed in here is re-run every time it is
        /// enumerated, which ObjectTypeTransformer does once per source object.
        /// </summary>
        public IEnumerable<IAttributeRelocateTransformDesc> AttributeTransformDescs { get; }

        public IEnumerable<IRelationTransformDesc> RelationTransformDescs { get; }

        public ObjectTypeTransformDesc(Type sourceObjectType, Type sourceAttributeSetType,
                                       IEnumerable<IAttributeRelocateTransformDesc> attributeTransformDescs,
                                       IEnumerable<IRelationTransformDesc> relationTransformDescs)
        {
            if (sourceObjectType == null)
            {
                throw new ArgumentNullException(nameof(sourceObjectType));
            }

            if (sourceAttributeSetType == null)
            {
                throw new ArgumentNullException(nameof(sourceAttributeSetType));
            }

            if (attributeTransformDescs == null)
            {
                throw new ArgumentNullException(nameof(attributeTransformDescs));
            }

            if (relationTransformDescs == null)
            {
                throw new ArgumentNullException(nameof(relationTransformDescs));
            }

            SourceObjectType = sourceObjectType;
            SourceAttributeSetType = sourceAttributeSetType;
            AttributeTransformDescs = attributeTransformDescs;
            RelationTransformDescs = relationTransformDescs;
        }
    }
}
