/*
 * A monitored value as a string, together with its monitoring state and job result; subscribers to
 * Changed are notified of changes.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    internal interface IMonitorItem
    {
        event EventHandler<EventArgs> Changed;
        bool IsMonitoring { get; }
        string Value { get; }
        AppendJobResult JobResult { get; }
    }
}
