/*
 * Counts, for one PLC, how many technology objects of each subtype a project holds, and serves the
 * counts as the payload of the project-close event. AddTOInfo is called once per object and bumps
 * a counter for that object's subtype. TOInfos takes a snapshot of the counters as new records
 * when the event is written.
 */
namespace Siemens.Welrator.Tech.Telemetry.DOL
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Common.Toolbox;
    using Siemens.Welrator.Lang.Model.Blocks;
    using System.Collections.Generic;
    using System.Diagnostics.Tracing;

    [EventData]
    internal sealed class PlcInfo
    {
        public PlcInfo()
        {
            TOTypeInformation = new Dictionary<string, TOInfo>();
        }

        public string ProjectId { get; set; }
        public string PlcId { get; set; }
        public string PlcType { get; set; }

        /// <summary>
        /// Left out of the event payload; only TOInfos is serialized.
        /// </summary>
        [EventIgnore]
        internal Dictionary<string, TOInfo> TOTypeInformation { get; }

        public IEnumerable<TOInfo> TOInfos
        {
            get
            {
                foreach (KeyValuePair<string, TOInfo> typeInfo in TOTypeInformation)
                {
                    // Yields copies, so the payload never shares the counters that keep changing.
                    yield return new TOInfo { SubType = string.Format("{0:G}", typeInfo.Key), Count = typeInfo.Value.Count };
                }
            }
        }

        public void AddTOInfo(ICoreObject to)
        {
            string subtype = to?.GetAttributeSet<ICoreAttributes>()?.Subtype;

            // Proxy objects get a "Multi." prefix, so a proxy and a plain block of the same
            // subtype X are counted separately, as X and Multi.X.
            if (to.IsTypeOf(typeof(TechnologicalDataBlockProxyData)))
            {
                subtype = "Multi." + subtype;
            }

            // The first object of a subtype creates its entry with Count 1 and each later one
            // increments it, so three objects of one subtype give Count 3.
            if (!TOTypeInformation.TryGetValue(subtype, out TOInfo toInfo))
            {
                toInfo = new TOInfo { SubType =  subtype, Count = 1 };
                TOTypeInformation[subtype] = toInfo;
            }
            else
            {
                toInfo.Count++;
            }
        }
    }
}
