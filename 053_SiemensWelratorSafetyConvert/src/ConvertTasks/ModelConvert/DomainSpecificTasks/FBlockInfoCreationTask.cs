/*
 * Makes sure each upgraded block has an FBlockInfo. Every FailsafePlusBlockInfo on the CPU is
 * resolved to its block in the old model, and that block is mapped to its upgrade object. A new
 * FBlockInfo is created on the upgrade object when none exists there. Run replaces the base
 * pipeline, so no transform descriptors are applied by this task.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.FPlus.FEngine.Interface.Model;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Private;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks;

internal class FBlockInfoCreationTask : ModelRelocatorBaseTask
{
    public override void Run()
    {
        var sourceToTargetResolver = new SourceToTargetRelationResolver(FailsafePlusBlockInfo.CodeBlockData, FailsafePlusBlockInfo.DataBlockData);
        var objects = Context.ObjectCollector.GetObjectsToUpgrade(Context.Cpu, typeof(FailsafePlusBlockInfo));
        foreach (var failsafePlusBlockInfo in objects)
        {
            ICoreObject oldtargetObject;
            // A block info with no resolvable block aborts the whole task with an exception, so
            // the objects not yet visited are left unprocessed.
            if (!sourceToTargetResolver.TryResolveTargetObjectOnOldModel(failsafePlusBlockInfo, out oldtargetObject))
            {
                throw new System.InvalidOperationException("No block found for FailsafePlusBlockInfo");
            }

            var toUpgradeObject = Context.SplClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(oldtargetObject);
            if (!ReferenceEquals(toUpgradeObject, oldtargetObject))
                if(toUpgradeObject.GetBlockInfo()==null)
                Siemens.Welrator.Safety.Model.FBlockInfo.CreateInstance(toUpgradeObject.Context, toUpgradeObject);
        }
    }
}
