/*
 * Describes an attribute transform that also relocates the attribute. Besides the target attribute
 * set type and the source and target attribute names kept by the base class, it carries the old
 * target core type and a source-to-target resolver, both fixed at construction.
 */
using System;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    class AttributeRelocateTransformDesc: AttributeTransformDesc, IAttributeRelocateTransformDesc
    {
        public Type OldTargetCoreType { get; }
        public ISourceToTargetResolver SourceToTargetResolver { get; }

        public AttributeRelocateTransformDesc(Type oldTargetCoreType, ISourceToTargetResolver sourceToTargetResolver,
            Type targetAttributeSetType, string sourceAttributeName, string targetAttributeName)
            : base(targetAttributeSetType, sourceAttributeName, targetAttributeName)
        {
            OldTargetCoreType = oldTargetCoreType;
            SourceToTargetResolver = sourceToTargetResolver;
        }
    }
}
