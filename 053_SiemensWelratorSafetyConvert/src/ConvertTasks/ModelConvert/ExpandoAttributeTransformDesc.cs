/*
 * Base description of one expando attribute move: a source attribute name on the old expando set,
 * and where the value goes. That destination is either a relation id for links or a target
 * attribute name for plain values.
 */
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using System;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
  internal class ExpandoAttributeTransformDesc : AttributeTransformDesc, IExpandoAttributeTransformDesc, IAttributeTransformDesc, IHasSourceToTargetResolver
  {
    public RelationId TargetRelationId { get; }

    public ISourceToTargetResolver SourceToTargetResolver { get; protected set; }

    public ExpandoAttributeTransformDesc(
      Type targetAttributeSetType,
      string sourceAttributeName,
      RelationId targetRelationId,
      ISourceToTargetResolver sourceToTargetResolver)
      : base(targetAttributeSetType, sourceAttributeName)
    {
      TargetRelationId = targetRelationId;
      SourceToTargetResolver = sourceToTargetResolver;
    }

    public ExpandoAttributeTransformDesc(
      Type targetAttributeSetType,
      string sourceAttributeName,
      string targetAttributeName)
      : base(targetAttributeSetType, sourceAttributeName)
    {
      TargetAttributeName = targetAttributeName;
      // This name-based form marks the relation as RelationId.InvalidId and leaves
      // SourceToTargetResolver unset, so subclasses assign it.
      TargetRelationId = RelationId.InvalidId;
    }
  }
}
