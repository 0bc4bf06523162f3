/*
 * An EventSource data payload describing a compile action: project and PLC identifiers, PLC type,
 * action, scope and a sequence of per-object details of type T.
 */
using System;
using System.Diagnostics.Tracing;
using System.Collections.Generic;

namespace Siemens.Welrator.Tech.Telemetry.DOL
{
    [EventData]
    sealed class CompileInfo<T>
    {
        public string ProjectId { get; set; }
        public string PlcId { get; set; }
        public string PlcType { get; set; }
        public string Action { get; set; }
        public string Scope { get; set; }
        public IEnumerable<T> TOInfos { get; set; }
    }
}
