/*
 * Gathers each old FailsafeVersion record into the FailsafeVersions list of the linked
 * FailsafeCompilationInfo object. For each source and target pair supplied by the base class,
 * ConvertData builds one FailsafeVersionElement from the build time, description, id, name and
 * type, and appends it.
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

internal class FailsafeVersionConvertTask : ModelRelocatorBusinessLogicBaseTask
{
    protected override Type OldSourceType => typeof(FailsafeVersion);

    protected override Type OldTargetType => typeof(Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeCompilationInfo);

    protected override ISourceToTargetResolver SourceToTargetResolver => new SourceToTargetRelationResolver(GeneratedCodeHelper.CreateRelationId(6301699));

    protected override void ConvertData(ICoreObject sourceObject, ICoreObject targetObject)
    {
        var sourceVersion = sourceObject.GetAttributeSet<Siemens.Welrator.FPlus.FEngine.Interface.Model.IFailsafeVersion>();
        var targetVersion = targetObject.GetAttributeSet<Siemens.Welrator.Safety.Model.IFailsafeVersion>();

        // Appending to the existing list lets several versions linked to one compilation info
        // accumulate, and a fresh list is used only when none is stored.
        var versions = targetVersion.FailsafeVersions ?? new ArrayOfFailsafeVersions();

        var newVersion = new FailsafeVersionElement(sourceVersion.BuildTime, sourceVersion.Description, GetVersionId(sourceVersion), sourceVersion.Name, sourceVersion.Type);
        versions.Add(newVersion);

        targetVersion.FailsafeVersions = versions;
    }

    internal static int GetVersionId(Siemens.Welrator.FPlus.FEngine.Interface.Model.IFailsafeVersion failsafeVersion)
    {
        // An ID of 0 falls back to Value, so ID 0 with Value 7 gives 7, while ID 3 gives 3
        // whatever Value holds.
        return failsafeVersion.ID == 0 ? failsafeVersion.Value : failsafeVersion.ID;
    }
}
