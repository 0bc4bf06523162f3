/*
 * Provides the single event source through which technology-object telemetry is written. Both
 * methods are non-event helpers that first check IsEnabled and then write a self-describing event
 * named ProjectClose or Compile. As a result, no data is gathered when no listener is attached.
 */
namespace Siemens.Welrator.Tech.Telemetry.DOL
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ProjectManager;
    using Siemens.Welrator.Common.Toolbox;
    using Siemens.Welrator.Lang.Build.DOLExternal;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Tracing;

    [EventSource(Name = "Siemens-Welrator-Tech-Telemetry-TOCommon")]
    public sealed class TOCommonTelemetryEventSource : EventSource
    {
        /// <summary>
        /// Created once per process; all callers share this instance.
        /// </summary>
        private static readonly TOCommonTelemetryEventSource s_Instance = new TOCommonTelemetryEventSource();

        public static TOCommonTelemetryEventSource Instance
        {
            get { return s_Instance; }
        }

        [NonEvent]
        internal void ProjectClose(PlcInfo plcInfo)
        {
            if (!IsEnabled()) { return; }
            Write("ProjectClose", plcInfo);
        }

        [NonEvent]
        public void Compile<T>(ICoreObject target, MakeScope scope, MakeMode mode, IEnumerable<T> toInfos)
        {
            if (!IsEnabled() || target == null) { return; }
            // The project id comes from the target's working context, so the target must also be
            // an IWorkingContextProvider.
            string projectId = ((IWorkingContextProvider)target).WorkingContext.DlcResolver.Get<IProjectTelemetryIdProvider>().ProjectId;
            // A target without device item data is reported with the PLC type "Undefined".
            var plcType = target.TryGetAttributeSet<HwConfiguration.Model.IDeviceItemData>()?.InvariantTypeName ?? "Undefined";
            Write("Compile", new CompileInfo<T> { ProjectId = projectId, PlcId = target.Id.ToString(), PlcType = plcType, Action = mode.ToString(), Scope = scope.ToString(), TOInfos = toInfos });
        }
    }
}
