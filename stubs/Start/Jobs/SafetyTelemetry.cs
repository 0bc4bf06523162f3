// Jobs of the safety telemetry (part 072): the telemetry id that a project gets, and the safety
// telemetry events with their data, recorded as a trace session would record them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.Telemetry.Dto;
using Start.Entries;
using FrameworkIdProvider = Siemens.Automation.ProjectManager.ProjectTelemetryIdProvider;
using SafetyIdProvider = Siemens.Welrator.Safety.Telemetry.Dlc.IProjectTelemetryIdProvider;

namespace Start.Jobs
{
    static class SafetyTelemetry
    {
        [Job("safety-project-id", "PROJECT - opens the project PROJECT and prints the telemetry id that the safety telemetry gives it")]
        static string ProjectId(string[] args)
        {
            return OpenProject(args[0]);
        }

        [Job("safety-telemetry", "PROJECT EVENT ARGS - sends one safety telemetry event of the project PROJECT and prints its data and the events recorded; EVENT ARGS is one of: "
            + "FProgramPasswordRemovedByUmac FAMILY [MESSAGE] | FlexibleFLinkParametersChanged FAMILY GUID ORDERNUMBER send|receive FMONITORINGTIME UDTSIZE | "
            + "FastCommissioningHardwareConfigurationChanged FAMILY [MESSAGE] | GroupsWithGroupSignaturesWrittenToSystemInfoDb FAMILY DEPTH:COUNT,... | "
            + "ManagementOfFailsafeInSoftwareUnitsEnvironment ORDERNUMBER FAMILY true|false FIRMWARE [MESSAGE] | "
            + "OpcUaConfigurationChangedV2 NAME,FAMILY,TYPE,FIRMWARE [GROUP:CYCLE,...] [PROVIDER:CONNECTIONTYPE,...] [CONSUMER:TIMEOUT:UDTSIZE:SECURITYPOLICY,...] | "
            + "RestartDeactivateTimerExecuted FAMILY [MESSAGE]")]
        static string Event(string[] args)
        {
            string projectId = OpenProject(args[0]);
            string[] a = args.Skip(2).ToArray();
            object[] data;
            using (var listener = new SafetyEventListener())
            {
                switch (args[1])
                {
                    case nameof(IAccessControlTelemetry.FProgramPasswordRemovedByUmac):
                        IAccessControlTelemetry access = Dlc.Load<IAccessControlTelemetry>();
                        data = Send(p => access.FProgramPasswordRemovedByUmac(p), access.FProgramPasswordRemovedByUmac, new PlcInformation(a[0]), a);
                        break;
                    case nameof(IAccessControlTelemetry.FlexibleFLinkParametersChanged):
                        data = new object[] { new PlcInformation(a[0]), new FlexibleFLinkInformation(Guid.Parse(a[1]), a[2], a[3] == "send", int.Parse(a[4]), int.Parse(a[5])) };
                        Dlc.Load<IAccessControlTelemetry>().FlexibleFLinkParametersChanged((PlcInformation)data[0], (FlexibleFLinkInformation)data[1]);
                        break;
                    case nameof(ICompileTelemetry.FastCommissioningHardwareConfigurationChanged):
                        ICompileTelemetry compile = Dlc.Load<ICompileTelemetry>();
                        data = Send(p => compile.FastCommissioningHardwareConfigurationChanged(p), compile.FastCommissioningHardwareConfigurationChanged, new PlcInformation(a[0]), a);
                        break;
                    case nameof(ICompileTelemetry.GroupsWithGroupSignaturesWrittenToSystemInfoDb):
                        data = new object[] { new PlcInformation(a[0]), new GroupInformation(List(a, 1).ToDictionary(f => int.Parse(f[0]), f => int.Parse(f[1]))) };
                        Dlc.Load<ICompileTelemetry>().GroupsWithGroupSignaturesWrittenToSystemInfoDb((PlcInformation)data[0], (GroupInformation)data[1]);
                        break;
                    case nameof(ICompileTelemetry.ManagementOfFailsafeInSoftwareUnitsEnvironment):
                        ICompileTelemetry units = Dlc.Load<ICompileTelemetry>();
                        data = Send(u => units.ManagementOfFailsafeInSoftwareUnitsEnvironment(u), units.ManagementOfFailsafeInSoftwareUnitsEnvironment,
                            new FailsafeSoftwareUnitsInformation(a[0], a[1], bool.Parse(a[2]), a[3]), a.Skip(3).ToArray());
                        break;
                    case nameof(IDownloadTelemetry.OpcUaConfigurationChangedV2):
                        string[] plc = a[0].Split(',');
                        data = new object[] { new OpcUaInformation(new OpcUaPlcInformation(plc[0], plc[1], plc[2], plc[3]),
                            List(a, 1).Select(f => new RuntimegroupInformation(f[0], int.Parse(f[1]))).ToList(),
                            List(a, 2).Select(f => new OpcUaProviderInformation(f[0], short.Parse(f[1]))).ToList(),
                            List(a, 3).Select(f => new OpcUaConsumerInformation(f[0], int.Parse(f[1]), int.Parse(f[2]), int.Parse(f[3]))).ToList()) };
                        Dlc.Load<IDownloadTelemetry>().OpcUaConfigurationChangedV2((OpcUaInformation)data[0]);
                        break;
                    case nameof(ISafetyModeServiceTelemetry.RestartDeactivateTimerExecuted):
                        ISafetyModeServiceTelemetry mode = Dlc.Load<ISafetyModeServiceTelemetry>();
                        data = Send(p => mode.RestartDeactivateTimerExecuted(p), mode.RestartDeactivateTimerExecuted, new PlcInformation(a[0]), a);
                        break;
                    default:
                        throw new ArgumentException($"no safety telemetry event '{args[1]}'");
                }
                return string.Join(Environment.NewLine, new[] { $"{args[1]} of project {projectId}" }
                    .Concat(data.Select(d => "  " + Describe(d)))
                    .Concat(new[] { $"recorded: {listener.Events.Count}" + (listener.Sources == 0 ? " (no safety event source reached the trace session: this runtime's EventSource writes to none)" : "") })
                    .Concat(listener.Events.Select(e => "  " + e)));
            }
        }

        /// <summary>Opens the project in the framework's project manager and gives back the id that the safety telemetry reads for it.</summary>
        static string OpenProject(string project)
        {
            ((FrameworkIdProvider)Dlc.Load<Siemens.Automation.ProjectManager.IProjectTelemetryIdProvider>()).ProjectPath = project;
            return Dlc.Load<SafetyIdProvider>().ProjectInformation.Id;
        }

        /// <summary>Sends an event of one information and an optional message (the argument after <paramref name="info"/>'s own); without one the interface's default applies.</summary>
        static object[] Send<TInfo>(Action<TInfo> withDefault, Action<TInfo, string> withMessage, TInfo info, string[] args)
        {
            if (args.Length > 1)
            {
                withMessage(info, args[1]);
                return new object[] { info, "Message=" + args[1] };
            }
            withDefault(info);
            return new object[] { info };
        }

        static IEnumerable<string[]> List(string[] args, int index)
        {
            return args.Length > index ? args[index].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split(':')) : Enumerable.Empty<string[]>();
        }

        static string Describe(object value)
        {
            if (value == null || value is string || value.GetType().IsPrimitive)
            {
                return value?.ToString() ?? "null";
            }
            if (value is IEnumerable items)
            {
                return "[" + string.Join("; ", items.Cast<object>().Select(Describe)) + "]";
            }
            return value.GetType().Name + " { " + string.Join(", ", value.GetType().GetProperties().Select(p => $"{p.Name}={Describe(p.GetValue(value))}")) + " }";
        }

        /// <summary>A trace session on the safety telemetry's event sources.</summary>
        sealed class SafetyEventListener : EventListener
        {
            List<string> m_Events;

            public List<string> Events => m_Events ?? (m_Events = new List<string>());

            /// <summary>The safety event sources that the session listens to.</summary>
            public int Sources { get; private set; }

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name.StartsWith("Siemens-Welrator-Safety-", StringComparison.Ordinal))
                {
                    EnableEvents(source, EventLevel.LogAlways);
                    Sources++;
                }
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                Events.Add($"{e.EventSource.Name}/{e.EventName}: " + string.Join(", ", e.PayloadNames.Select((n, i) => $"{n}={Describe(e.Payload[i])}")));
            }
        }
    }
}
