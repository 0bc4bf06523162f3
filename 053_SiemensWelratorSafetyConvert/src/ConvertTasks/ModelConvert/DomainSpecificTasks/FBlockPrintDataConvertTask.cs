/*
 * Copies the print data of each old FBlockPrintData into the StartvalSignature attribute of the
 * FBlockInfo it is linked to by the generated relation id. The base class finds the source and
 * target pairs and calls ConvertData once per pair.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Canonical;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Welrator.FPlus.FEngine.Interface.Model;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Private;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks;

internal class FBlockPrintDataConvertTask : ModelRelocatorBusinessLogicBaseTask
{
    protected override ISourceToTargetResolver SourceToTargetResolver => new SourceToTargetRelationResolver(GeneratedCodeHelper.CreateRelationId(6299665));

    protected override Type OldSourceType => typeof(FBlockPrintData);

    protected override Type OldTargetType => typeof(Siemens.Welrator.FPlus.FEngine.Interface.Model.FBlockInfo);

    protected override void ConvertData(ICoreObject printDataV13, ICoreObject fBlockInfoV14)
    {
        var printData = printDataV13.GetAttributeSet<IFBlockPrintData>();
        var fBlockPrintData = fBlockInfoV14.GetAttributeSet<IFBlockClassicPrintData>();
        // This is a plain assignment: if several print-data objects resolve to one block info, the
        // last one converted wins.
        fBlockPrintData.StartvalSignature = printData.PrintData;
    }
}
