/*
 * Registers one local expando transformation for FBlockInfo objects: values held in the
 * IFBlockInfoExpando attribute set are moved into the IFBlockInfo attribute set when the inherited
 * Run hands these descriptors to the context's expando transformer for the CPU.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Private;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks;

internal class FBlockInfoConvertTask : ModelRelocatorBaseTask
{
    protected override IEnumerable<IExpandoTransformDesc<IExpandoAttributeTransformDesc>> GetLocalExpandoTransformDescriptions()
    {
        return new List<IExpandoTransformDesc<IExpandoAttributeTransformDesc>>
               {
                   new ExpandoTransformDesc<IExpandoAttributeTransformDesc>(typeof(FBlockInfo), typeof(IFBlockInfoExpando), new List<IExpandoAttributeTransformDesc>
                                                                                                                             {
                                                                                                                                 new ExpandoAttributeTransformDesc(typeof(IFBlockInfo), "InterfaceTimestamp", "InterfaceTimestamp"),
                                                                                                                                 new ExpandoAttributeTransformDesc(typeof(IFBlockInfo), "UsedInRuntimegroup", "UsedInRuntimeGroup"),
                                                                                                                             })
               };
    }
}
