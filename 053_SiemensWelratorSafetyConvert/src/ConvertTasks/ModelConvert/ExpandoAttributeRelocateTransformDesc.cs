/*
 * Describes an expando attribute copied from an old host onto a related target object without any
 * value conversion. It records the old target core type and the resolver that finds the target.
 * Two constructors write a link through a relation id, and the third writes a named attribute.
 */
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using System;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
  internal class ExpandoAttributeRelocateTransformDesc : ExpandoAttributeTransformDesc, IExpandoAttributeRelocateTransformDesc, IAttributeRelocateTransformDesc, IAttributeTransformDesc, IHasSourceToTargetResolver, IExpandoAttributeTransformDesc
  {
    public Type OldTargetCoreType { get; }

    /// <summary>
    /// Chains to the next constructor and passes a relation resolver built from an empty relation
    /// list.
    /// </summary>
    public ExpandoAttributeRelocateTransformDesc(
      Type oldTargetCoreType,
      ISourceToTargetResolver oldModelResolver,
      Type targetAttributeSetType,
      string sourceAttributeName,
      RelationId targetRelationId)
      : this(oldTargetCoreType, oldModelResolver, targetAttributeSetType, sourceAttributeName, targetRelationId, (ISourceToTargetResolver) new SourceToTargetRelationResolver(Array.Empty<RelationId>()))
    {
    }

    public ExpandoAttributeRelocateTransformDesc(
      Type oldTargetCoreType,
      ISourceToTargetResolver oldModelResolver,
      Type targetAttributeSetType,
      string sourceAttributeName,
      RelationId targetRelationId,
      ISourceToTargetResolver sourceToTargetResolver)
      : base(targetAttributeSetType, sourceAttributeName, targetRelationId, sourceToTargetResolver)
    {
      OldTargetCoreType = oldTargetCoreType;
      // The resolver given to the base constructor is replaced by oldModelResolver here, so
      // afterwards SourceToTargetResolver exposes oldModelResolver.
      SourceToTargetResolver = oldModelResolver;
    }

    public ExpandoAttributeRelocateTransformDesc(
      Type oldTargetCoreType,
      ISourceToTargetResolver sourceToTargetResolver,
      Type targetAttributeSetType,
      string sourceAttributeName,
      string targetAttributeName)
      : base(targetAttributeSetType, sourceAttributeName, targetAttributeName)
    {
      OldTargetCoreType = oldTargetCoreType;
      SourceToTargetResolver = sourceToTargetResolver;
    }
  }
}
