// Job of the safety program on two F-CPUs: a flexible F-link (070's FlexibleF_LinkService behind 054's
// F-communication command target) made between a sending and a receiving F-CPU as the safety administration makes it
// (075's FCommunicationCommandExecution: the commands' arguments, a new GUID for each communication, the receiver given
// the sender's GUID), and the link's checks. Controllers and F-CPUs are made as SafetyFCpu.cs makes them, in the project's
// context. The link service's actions need 049's block generation service, which stays behind the assemblies' signature
// check: the communications are not made from the start, and the job says so.
extern alias SafetyGroup;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using SafetyGroup::Siemens.Welrator.Safety.Interface.FOM;
using SafetyGroup::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Start.Entries;

namespace Start.Jobs
{
    static class SafetyFLink
    {
        const string Target = "Siemens.Welrator.Safety.Core.CommandTarget.FCommunicationCommandTarget";
        const string BlockGeneration = "Siemens.Welrator.Safety.Common.BlockGeneration.BlockGenerationService";

        [Job("safety-flink", "SENDER=on|off RECEIVER=on|off LINK:UDT:TIMEOUT - makes the controllers SENDER and RECEIVER (F-capable or not) and their F-CPUs as the FOM makes them, "
            + "then the flexible F-link LINK between them through 054's F-communication command target and 070's FlexibleF_LinkService as the safety administration makes it: "
            + "S7FP.CreateCommunication sending on SENDER and receiving on RECEIVER, each with a new GUID, S7FP.Communication.ChangeGuid giving the receiver the sender's; "
            + "then its checks: the GUIDs match, S7FP.Communication.CreateNewGuid on the receiver is refused. A controller that is not F-capable gets no F-CPU and no link")]
        static string FLink(string[] args)
        {
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            string[] link = args[2].Split(':');
            int timeout = int.Parse(link[2], CultureInfo.InvariantCulture);
            var lines = new List<string>();
            var controllers = new ICoreObject[2];
            var cpus = new IFCpu[2];
            for (int i = 0; i < 2; i++)
            {
                string[] f = args[i].Split('=');
                controllers[i] = SafetyFCpu.Controller(context, f[0], f[1] == "on");
                lines.Add(SafetyFCpu.Step($"{f[0]} F-CPU", () => (cpus[i] = SafetyFCpu.FCpu(controllers[i])).Name));
            }
            if (cpus[0] == null || cpus[1] == null)
            {
                lines.Add($"{link[0]}: no link, it needs two F-CPUs");
                return string.Join(Environment.NewLine, lines);
            }
            string sender = cpus[0].Name, receiver = cpus[1].Name;
            lines.Add(SafetyFCpu.Step($"{sender} sends {link[0]}", () => Create(controllers[0], cpus[0], link[0], link[1], timeout, Direction.Send)));
            lines.Add(SafetyFCpu.Step($"{receiver} receives {link[0]}", () => Create(controllers[1], cpus[1], link[0], link[1], timeout, Direction.Receive)));
            if (!cpus[0].FCommunications.Any(c => c.Name == link[0]) || !cpus[1].FCommunications.Any(c => c.Name == link[0]))
            {
                lines.Add($"{link[0]}: no link to check, its communications were not made");
                return string.Join(Environment.NewLine, lines);
            }
            lines.Add(SafetyFCpu.Step($"{receiver} takes the GUID of {sender}", () => SafetyFCpu.Run(Target, "S7FP.Communication.ChangeGuid", controllers[1], Arguments(cpus[1], link[0],
                "CommunicationGuid", SafetyFCpu.Communication(cpus[0], link[0]).CommunicationGuid))));
            lines.Add(SafetyFCpu.Step("check: GUIDs", () =>
                SafetyFCpu.Communication(cpus[0], link[0]).CommunicationGuid == SafetyFCpu.Communication(cpus[1], link[0]).CommunicationGuid ? "match" : "differ"));
            lines.Add(SafetyFCpu.Step($"check: {receiver} S7FP.Communication.CreateNewGuid",
                () => SafetyFCpu.Run(Target, "S7FP.Communication.CreateNewGuid", controllers[1], Arguments(cpus[1], link[0], null, null))));
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>S7FP.CreateCommunication with the arguments 075's ExecuteCreateFCommunication gives it; the UDT by its name.</summary>
        static string Create(ICoreObject controller, IFCpu fCpu, string name, string udt, int timeout, Direction direction)
        {
            try
            {
                return SafetyFCpu.Run(Target, "S7FP.CreateCommunication", controller, new NameObjectCollection
                {
                    ["FCpu"] = fCpu, ["CommunicationName"] = name, ["CommunicationDirection"] = direction, ["CommunicationTimeout"] = timeout,
                    ["CommunicationUdtName"] = udt, ["CommunicationGuid"] = Guid.NewGuid(),
                });
            }
            catch (InvalidOperationException) when (Dlc.Failed.TryGetValue(BlockGeneration, out Exception refusal))
            {
                throw new InvalidOperationException($"the F-link's block generation service does not attach: its assemblies' signature check stays in force ({refusal.GetType().Name}: {refusal.Message})");
            }
        }

        /// <summary>The arguments of 075's change commands: the F-CPU, the communication NAME on it, and the changed value under KEY.</summary>
        static NameObjectCollection Arguments(IFCpu fCpu, string name, string key, object value)
        {
            var arguments = new NameObjectCollection { ["FCpu"] = fCpu, ["Communication"] = SafetyFCpu.Communication(fCpu, name) };
            if (key != null)
            {
                arguments[key] = value;
            }
            return arguments;
        }
    }
}
