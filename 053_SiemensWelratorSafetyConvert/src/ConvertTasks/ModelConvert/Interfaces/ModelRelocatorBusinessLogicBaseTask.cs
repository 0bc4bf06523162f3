/*
 * Base for tasks that convert data pair by pair: the object collector pairs old objects of
 * OldSourceType with targets of OldTargetType through SourceToTargetResolver, and ConvertData runs
 * once per pair.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Private;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;

internal abstract class ModelRelocatorBusinessLogicBaseTask : ModelRelocatorBaseTask
{
    protected abstract Type OldSourceType { get; }
    protected abstract Type OldTargetType { get; }
    protected abstract ISourceToTargetResolver SourceToTargetResolver { get; }

    protected abstract void ConvertData(ICoreObject sourceObject, ICoreObject targetObject);

    /// <summary>
    /// Replaces the descriptor pipeline of the base Run. Item1 is passed as the source and Item2 as
    /// the target.
    /// </summary>
    public override void Run()
    {
        var objectsToRelocate = Context.ObjectCollector.GetSourceAndTargetObjects(Context.SplClientModelUpgrade, Context.Cpu, OldSourceType, OldTargetType,
                                                                                   SourceToTargetResolver);
        foreach (var objects in objectsToRelocate)
        {
            ConvertData(objects.Item1, objects.Item2);
        }
    }
}
