// Jobs of the S7-1500 trace (076): the events of the technology objects read from the stand-in controller's TO
// diagnostics job, as the part's event job logic (DeviceEventJobLogic) reads them: the job installed, reading
// started, each buffer announced by the job taken and made into entries by the part's TODiagnosticsResultBufferHandler.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using LangGroup::Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Tech.TODiagnostics;
using Siemens.Welrator.Tech.TODiagnostics.BusinessLogic;
using Start.Devices;

namespace Start.Jobs
{
    static class Trace1500
    {
        [Job("trace-events-read", "[--cut N] ENTRY... - the events the stand-in S7-1500 controller's TO diagnostics job holds, read as the trace's event logic reads them, each entry as the part's "
            + "buffer handler makes it; ENTRY is alarm@NS:NAME:TYPE:OBJECT:OBJECTTYPE:in|out:TEXT or command@NS:BLOCK:OBJECT:STATE (STATE an FBTypeEnum name, e.g. eJEB); "
            + "--cut N lets the controller's buffer end after N bytes, which the handler refuses")]
        static string EventsRead(string[] args)
        {
            int cut = -1;
            if (args.Length > 1 && args[0] == "--cut")
            {
                cut = int.Parse(args[1]);
                args = args.Skip(2).ToArray();
            }
            var controller = new S71500TODiagnosticsJob();
            foreach (string entry in args)
            {
                string[] kind = entry.Split(new[] { '@' }, 2);
                string[] fields = kind.Length == 2 ? kind[1].Split(new[] { ':' }, kind[0] == "alarm" ? 7 : 4) : new string[0];
                if (kind[0] == "alarm" && fields.Length == 7)
                {
                    controller.AddAlarm(ulong.Parse(fields[0]), fields[1], fields[2], fields[6], fields[5] == "in", fields[3], fields[4]);
                }
                else if (kind[0] == "command" && fields.Length == 4)
                {
                    controller.AddCommand(ulong.Parse(fields[0]), fields[1], fields[2], (byte)(FBTypeEnum)Enum.Parse(typeof(FBTypeEnum), fields[3]));
                }
                else
                {
                    throw new ArgumentException($"not an entry: {entry}; usage: trace-events-read [--cut N] ENTRY...");
                }
            }
            var log = new List<string>();
            // As DeviceEventJobLogic: the TO diagnostics job installed, its results handled, reading started.
            IDebugTODiagnosticsJob job = controller;
            job.JobResultAsync += (sender, result) =>
            {
                log.Add($"job result: {result.Result}, {result.Changes} changes");
                if (result.Result != JobResult.Ok || result.Changes == 0)
                {
                    return;
                }
                IDebugProfilingResultBuffer buffer = job.GetNextBuffer();
                if (buffer != null && cut >= 0)
                {
                    buffer = new CutBuffer(buffer, cut);
                }
                log.Add($"buffer: {(buffer == null ? 0 : buffer.Buffer.Length)} bytes");
                ITODiagnosticsResultBufferHandler handler = new TODiagnosticsResultBufferHandler(null);
                if (buffer == null || !handler.CreateTODiagnosticsResultBuffer(buffer, out ITODiagnosticsResultBuffer entries))
                {
                    log.Add("refused by the buffer handler: no entries read");
                    return;
                }
                log.Add($"entries: {entries.UIEntries.Count}");
                foreach (ITODiagnosticsEntry entry in entries.UIEntries)
                {
                    switch (entry)
                    {
                        case ITODiagnosticsAlarmEntry alarm:
                            log.Add($"  {alarm.Timestamp} {alarm.EntryType}: alarm {alarm.Name} ({alarm.AlarmType}) {alarm.Status} on {alarm.TO} ({alarm.TOType}) '{alarm.EventText}', object {alarm.TOStructure?.Data.Name} ({alarm.TOStructure?.Data.DataType})");
                            break;
                        case ITODiagnosticsFBEntry command:
                            log.Add($"  {command.Timestamp} {command.EntryType}: {command.BlockName} {command.FBType} on {command.MainTO}, parameters {command.InputParameter.Count}/{command.OutputParameter.Count}, object {command.TOStructure?.Data.Name} ({command.TOStructure?.Data.DataType})");
                            break;
                    }
                }
            };
            job.Install();
            log.Add($"job installed, active: {job.JobState.HasFlag(JobState.Active)}");
            job.StartReading(false, out ulong _);
            job.StopReading();
            job.Dispose();
            return string.Join(Environment.NewLine, log);
        }

        /// <summary>A buffer that ends after its first bytes, as one whose transfer broke off.</summary>
        sealed class CutBuffer : IDebugProfilingResultBuffer
        {
            internal CutBuffer(IDebugProfilingResultBuffer buffer, int length)
            {
                Buffer = buffer.Buffer.Slice(0, Math.Min(length, buffer.Buffer.Length));
                TimeInfo = buffer.TimeInfo;
            }

            public ReadOnlyMemory<byte> Buffer { get; }

            public ITimeInfo TimeInfo { get; }
        }
    }
}
