/*
 * Holds two export contracts: a transition for one object, with error logs and exportable and
 * exported flags, and an exporter for the whole export, with its own validity flag and log
 * entries.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    internal interface IExportTransition
    {
        ICoreObject IpiObject { get; }

        IList<LogEntryData> ErrorLogs { get; }

        bool IsExportable { get; }

        bool IsExported { get; }

        bool Export();
    }

    internal interface IExporter
    {
        bool IsValidExport { get; }

        IEnumerable<LogEntryData> ErrorLogEntries { get; }

        bool Export();
    }
}
