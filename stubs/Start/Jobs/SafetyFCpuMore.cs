// Jobs of the safety program on a controller: the file-load signature commands of 054's
// F-file-load command target, as the file load sends them with the controller as its target.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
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
            + "and prints its result, then the tree the documentation service prints of the documentation object it hands the printing: each part's content and parts as the object's content extractor gives them; "
            + "PLC_1 holds its program blocks with Main (OB1), as a new controller does; at the summary part, the F-hardware print tree that 001's F-hardware print client gives the extraction")]
        static string Print(string[] args)
        {
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject plc = SafetyFCpu.Controller(context, "PLC_1", true);
            // Its program blocks with the main OB, as a new controller has them.
            LangBlocks.Blocks(context, plc, "OB1=Main");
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
                // manager gives.
                return $"{command.CommandID}: stops, a DLC the printing needs does not attach ({e.Message})";
            }
            var parameter = result.ReturnValue as DocumentationObjectParameter;
            var lines = new List<string> { $"{command.CommandID}: {result.ReturnCode}" + (parameter != null
                ? $" {parameter.DocumentationObjectName} {parameter.SupportedDocumentationOptions} by {parameter.DocumentationServiceProvider?.GetType().Name}" : "") };
            if (parameter?.DocumentationServiceProvider?.GetService(typeof(IDocumentationContentExtractor)) is IDocumentationContentExtractor extractor)
            {
                // The framework's documentation service: the options offered, all selected; the object's content and parts as
                // its extractor gives them, each part's content in a document of its own; the renderer (a plain stand-in) prints
                // the tree of the documents' items.
                var attributes = new DocumentationAttributes();
                attributes.Add("SelectedOptions", parameter.SupportedDocumentationOptions);
                lines.Add($"printed tree ({parameter.SupportedDocumentationOptions}):");
                PrintTree(extractor, parameter.DocumentationObject, $"{parameter.DocumentationObjectName} of {((ICoreAttributes)plc.GetAttributeSet(typeof(ICoreAttributes))).Name}", attributes, "  ", lines, plc);
            }
            return string.Join(Environment.NewLine, lines);
        }

        const string FHwcnPrintLogic = "Siemens.Welrator.Hwcn.FHwcn.FEngineItf.Printing.FHwcnPrintLogic";

        static void PrintTree(IDocumentationContentExtractor extractor, object docObject, string title, IDocumentationAttributes attributes, string indent, List<string> lines, ICoreObject plc)
        {
            var document = new ClientContentDocument(attributes);
            var log = new EventLog();
            lines.Add(indent + title);
            try
            {
                extractor.GetContent(docObject, document, log);
            }
            catch (InvalidOperationException e) when (e.Message.Contains(SignatureService) && Dlc.Failed.TryGetValue(SignatureService, out Exception refusal))
            {
                // The summary's print data engine asks the safety signature service of the F-CPU's compile.
                lines.Add($"{indent}  content: stops, the safety signature service does not attach: its assemblies' signature check stays in force ({Innermost(refusal).GetType().Name})");
            }
            catch (Exception e)
            {
                lines.Add($"{indent}  content: stops at {e.GetType().Name}: {e.Message}");
            }
            lines.AddRange(document.Items.Select(item => indent + "  " + Describe(item)).Concat(log.Warnings.Select(w => $"{indent}  warning: {w}")));
            if (document.Items.Count == 0)
            {
                lines.Add(indent + "  content: none");
            }
            if (docObject?.GetType().Name == "PrintingSummaryContent" && Dlc.Load(FHwcnPrintLogic) is IFailsafePrintClient hwcn)
            {
                // The F-hardware configuration's print tree, as the summary's extraction asks it of the F-hardware print client.
                lines.Add($"{indent}  F-hardware print tree: {Describe(hwcn.GetPrintData(plc) as IPrintNode)}");
            }
            object[] parts;
            try
            {
                parts = extractor.GetSubstructure(docObject, attributes);
            }
            catch (Exception e)
            {
                lines.Add($"{indent}  parts: stops at {e.GetType().Name}: {e.Message}");
                return;
            }
            if (parts == null)
            {
                lines.Add($"{indent}  parts: none given for an object of the class {docObject?.GetType().Name}");
                return;
            }
            foreach (object part in parts)
            {
                var descriptor = part as DocObjectDescriptor;
                // A part's title is a text of 069's Resources.Master: its .resx is not in the tree, the empty one embedded gives none.
                PrintTree(extractor, descriptor != null ? descriptor.DocObject : part, descriptor != null ? descriptor.Title ?? $"{descriptor.DocObject?.GetType().Name} (title: no text)" : part?.GetType().Name, attributes, indent + "  ", lines, plc);
            }
        }

        static string Describe(object item)
        {
            switch (item)
            {
                case ClientSubsection subsection:
                    return $"heading {subsection.Level}: {subsection.Text}";
                case SingleFragmentTable table:
                    return $"table {table.Title}: {table.RootColumns.Count} columns, {table.Rows.Count} rows";
                case KeyValuePair<string, string> xml:
                    return $"{xml.Key}: {xml.Value}";
                case IPrintNode node:
                    return $"{node.Type}" + string.Concat(node.List.Select(e => $" {e.PrintId}={e.Value}")) + (node.Children?.Length > 0 ? $" ({node.Children.Length} nodes below)" : "");
                case null:
                    return "none";
                default:
                    return item.GetType().Name;
            }
        }

        static Exception Innermost(Exception e) => e.InnerException == null ? e : Innermost(e.InnerException);

        /// <summary>The documentation service's log of what a printing client could not put into its document.</summary>
        sealed class EventLog : IDocumentationEventLogger
        {
            public List<string> Warnings { get; } = new List<string>();

            public void LogWarning(string text) => Warnings.Add(text);
        }
    }
}
