/*
 * Groups the attribute descriptions that apply to one old expando set type on one host object
 * type. ExpandoTransformer walks these groups, collecting hosts by OldExpandoHostType and reading
 * the set named by OldExpandoType.
 */
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
  internal class ExpandoTransformDesc<T> : IExpandoTransformDesc<T> where T : IAttributeTransformDesc
  {
    public Type OldExpandoHostType { get; }

    public Type OldExpandoType { get; }

    public IEnumerable<T> AttributeTransformDescs { get; }

    public ExpandoTransformDesc(
      Type oldExpandoHostType,
      Type oldExpandoType,
      IEnumerable<T> attributeTransformDescs)
    {
      OldExpandoHostType = oldExpandoHostType;
      OldExpandoType = oldExpandoType;
      AttributeTransformDescs = attributeTransformDescs;
    }
  }
}
