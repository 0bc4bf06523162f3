/*
 * Extends the expando attribute description with conversion settings: the type the written value
 * must have, the function that converts a value of another type, and whether the source name is a
 * prefix matching several attributes. Only the name-based base constructor is used, so the target
 * relation id is invalid.
 */
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using System;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
  internal class ConvertExpandoAttributeTransformDesc : ExpandoAttributeTransformDesc, IConvertExpandoAttributeTransformDesc, IExpandoAttributeTransformDesc, IAttributeTransformDesc, IHasSourceToTargetResolver
  {
    public Type TargetAttributeType { get; }

    public Func<object, object> ConvertFunction { get; }

    public bool SourceIsPatternBased { get; }

    protected ConvertExpandoAttributeTransformDesc(
      Type targetAttributeSetType,
      string sourceAttributeName,
      string targetAttributeName,
      Type targetAttributeType,
      Func<object, object> convertFunction,
      bool sourceIsPatternBased)
      : base(targetAttributeSetType, sourceAttributeName, targetAttributeName)
    {
      // The target type is checked for null, but the convert function is not.
      if (targetAttributeType == (Type) null)
        throw new ArgumentNullException(nameof (targetAttributeType));
      TargetAttributeType = targetAttributeType;
      ConvertFunction = convertFunction;
      SourceIsPatternBased = sourceIsPatternBased;
    }
  }
}
