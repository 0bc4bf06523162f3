/*
 * Gathers technology object counts for each PLC while a project is closing, and writes one
 * ProjectClose event per PLC. It first queries every controller target and builds a PlcInfo for
 * each, keyed by the PLC object. It then queries all technology data blocks and their proxies and
 * adds each one to the PlcInfo of the PLC it belongs to. The whole pass is skipped when the event
 * source has no listener.
 */
namespace Siemens.Welrator.Tech.Telemetry.DOL
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Filter;
    using Siemens.Automation.ProjectManager;
    using Siemens.Welrator.Common.Toolbox;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.Lang.Model.Blocks;
    using System.Collections.Generic;

    internal class TOProjectEventTelemetry
    {
        public static void LogProjectInformation(ITiaProject tiaProject)
        {
            TOCommonTelemetryEventSource eventSource = TOCommonTelemetryEventSource.Instance;
            // Checked before querying, because both queries walk the whole project.
            if (!eventSource.IsEnabled())
            {
                return;
            }
            if ((tiaProject.RootObject as ICoreObject) is ICoreObject projectRoot)
            {
                ICoreContext context = projectRoot.Context;
                var plcInfoLookup = new Dictionary<ICoreObject, PlcInfo>();
                ICoreObjectCollection plcs = GetAllObjects(context, new string[] { nameof(S7ControllerTargetData) });
                string projectId = tiaProject.WorkingContext.DlcResolver.Get<IProjectTelemetryIdProvider>().ProjectId;
                foreach (ICoreObject plc in plcs)
                {
                    var plcType = plc.TryGetAttributeSet<HwConfiguration.Model.IDeviceItemData>()?.InvariantTypeName ?? "Undefined";
                    // Every PLC gets an entry even when it has no technology objects, so it still
                    // produces an event with an empty list.
                    plcInfoLookup[plc] = new PlcInfo { PlcId = plc.Id.ToString(), ProjectId = projectId, PlcType = plcType };
                }

                var types = new string[] { nameof(TechnologicalDataBlockProxyData), nameof(TechnologicalDataBlockData) };
                ICoreObjectCollection tos = GetAllObjects(context, types);
                foreach (ICoreObject to in tos)
                {
                    // Objects whose target is not one of the queried PLCs are dropped.
                    if (plcInfoLookup.TryGetValue(to.GetTarget(), out PlcInfo plcInfo))
                    {
                        plcInfo.AddTOInfo(to);
                    }
                }

                foreach (KeyValuePair<ICoreObject, PlcInfo> kvp in plcInfoLookup)
                {
                    eventSource.ProjectClose(kvp.Value);
                }
            }
        }

        private static ICoreObjectCollection GetAllObjects(ICoreContext context, string[] types)
        {
            // Builds a query over all objects of the given type names, joined with commas, using
            // the namespaces those types live in.
            string queryExpression = $"USING Siemens.Automation.ObjectFrame USING Siemens.Welrator.Lang.Model.Blocks USING Siemens.Welrator.HwConfiguration.Model SELECT elements.OBJECTS FROM TYPES({string.Join(",", types)}) elements";
            IQueryExpression query = context.CreateQuery(queryExpression);
            return context.GetCoreObjectCollection(query, CollectionFlag.None);
        }
    }
}
