/*
 * Describes one expando attribute that is moved onto another object and converted on the way. It
 * adds the old target core type and a resolver to the conversion settings inherited from
 * ConvertExpandoAttributeTransformDesc. The resolver is assigned here through the protected setter
 * because the name-based base constructor does not set it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using System;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
  internal class ConvertExpandoAttributeRelocateTransformDesc : ConvertExpandoAttributeTransformDesc, IExpandoAttributeRelocateTransformDesc, IAttributeRelocateTransformDesc, IAttributeTransformDesc, IHasSourceToTargetResolver, IExpandoAttributeTransformDesc
  {
    public Type OldTargetCoreType { get; }

    public ConvertExpandoAttributeRelocateTransformDesc(
      Type oldTargetCoreType,
      ISourceToTargetResolver sourceToTargetResolver,
      Type targetAttributeSetType,
      string sourceAttributeName,
      string targetAttributeName,
      Type targetAttributeType,
      Func<object, object> convertFunction,
      bool sourceIsPatternBased)
      : base(targetAttributeSetType, sourceAttributeName, targetAttributeName, targetAttributeType, convertFunction, sourceIsPatternBased)
    {
      OldTargetCoreType = oldTargetCoreType;
      SourceToTargetResolver = sourceToTargetResolver;
    }
  }
}
