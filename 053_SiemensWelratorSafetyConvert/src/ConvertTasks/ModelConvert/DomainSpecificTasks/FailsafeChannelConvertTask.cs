/*
 * Supplies one local expando transform for FChannelInfo objects. The ChannelToQAnalogConvertSchema
 * entry of IFChannelInfoExpando is mapped to the FChannelInfo.FChannelInfoToQAnalogConvertSchema
 * member on IFChannelInfo. Targets are resolved by a FailsafePlusBlockInfoSourceToTargetResolver.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks
{
  class FailsafeChannelConvertTask : ModelRelocatorBaseTask
  {
    /// <summary>
    /// Only the local expando override is given here. In contrast with the other tasks in this
    /// folder, it supplies no foreign expando or object-type descriptions.
    /// </summary>
    protected override IEnumerable<IExpandoTransformDesc<IExpandoAttributeTransformDesc>> GetLocalExpandoTransformDescriptions()
    {
      return new List<IExpandoTransformDesc<IExpandoAttributeTransformDesc>>
      { 
        new ExpandoTransformDesc<IExpandoAttributeTransformDesc>(
          typeof(Model.FChannelInfo),
          typeof(Model.IFChannelInfoExpando),
          new List<IExpandoAttributeTransformDesc>
          {
            new ExpandoAttributeTransformDesc(
              typeof(Model.IFChannelInfo),
              "ChannelToQAnalogConvertSchema",
              Model.FChannelInfo.FChannelInfoToQAnalogConvertSchema,
              new FailsafePlusBlockInfoSourceToTargetResolver()),
          }
         )
      };
    }
  }
}
