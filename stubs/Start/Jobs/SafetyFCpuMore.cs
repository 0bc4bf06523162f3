// Jobs of the safety program on a controller (issue 100): the file-load signature commands of 054's
// F-file-load command target, as the file load sends them with the controller as its target.
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.ObjectFrame;
using Start.Entries;

namespace Start.Jobs
{
    static class SafetyFCpuMore
    {
        const string SignatureService = "Siemens.Welrator.Safety.Core.SignatureService.FailsafeSignatureService";

        [Job("safety-fileload-signature", "COMMAND - sends S7FP.COMMAND (GetFailsafeFccConfigSignature or GetCollectiveFailsafeSignature) with the controller PLC_1 as ControllerTarget "
            + "to the F-file-load command target and prints its result; another COMMAND finds no target. Both signatures come from the safety signature service, which stays behind the assemblies' signature check")]
        static string FileLoadSignature(string[] args)
        {
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject plc = LangBlocks.Controller(context);
            var target = (ICommandTarget)Dlc.Load("Siemens.Simatic.Safety.Core.CommandTarget.FileLoad.FailsafeFileLoadCommandTarget");
            var command = new Command("S7FP." + args[0]) { Arguments = new NameObjectCollection { ["ControllerTarget"] = plc }, WorkingContext = Dlc.WorkingContext };
            if (!target.IsResponsible(command))
            {
                return $"{command.CommandID}: no target";
            }
            try
            {
                CommandResult result = target.Execute(command);
                return $"{command.CommandID}: {result.ReturnCode} {result.ReturnValue}";
            }
            catch (InvalidOperationException) when (Dlc.Failed.TryGetValue(SignatureService, out Exception refusal))
            {
                return $"{command.CommandID}: refused, the safety signature service does not attach: its assemblies' signature check stays in force ({refusal.GetType().Name}: {refusal.Message})";
            }
        }

        [Job("safety-print", "[COMMAND] - sends Common.DocumentSelectionRequest (or Common.COMMAND) with the controller PLC_1 as FCpu to the safety printing's document selection target, as the editor's print does, "
            + "and prints its result and the documentation object it hands the printing")]
        static string Print(string[] args)
        {
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject plc = SafetyFCpu.Controller(context, "PLC_1", true);
            var target = (ICommandTarget)Dlc.Load("Siemens.Welrator.Safety.Printing.DocumentSelectionCommandTarget");
            var command = new Command("Common." + (args.Length > 0 ? args[0] : "DocumentSelectionRequest")) { Arguments = new NameObjectCollection { ["FCpu"] = plc }, WorkingContext = Dlc.WorkingContext };
            if (!target.IsResponsible(command))
            {
                return $"{command.CommandID}: no target";
            }
            CommandResult result;
            try
            {
                result = target.Execute(command);
            }
            catch (InvalidOperationException e) when (e.Message.StartsWith("Cannot load dlc: ", StringComparison.Ordinal) || e.Message.StartsWith("no DLC ", StringComparison.Ordinal))
            {
                // The printing's content extractor attaches to the primary project's context, which the framework's project
                // manager gives (its stand-in opens no project).
                return $"{command.CommandID}: stops, a DLC the printing needs does not attach ({e.Message})";
            }
            return $"{command.CommandID}: {result.ReturnCode}" + (result.ReturnValue is DocumentationObjectParameter parameter
                ? $" {parameter.DocumentationObjectName} {parameter.SupportedDocumentationOptions} by {parameter.DocumentationServiceProvider?.GetType().Name}" : "");
        }
    }
}
