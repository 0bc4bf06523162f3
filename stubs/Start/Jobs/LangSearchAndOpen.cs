// Job of the PLC languages' editors (part 006 of the group LangGroup): the editors' search-and-open command
// (SearchAndOpenCommandTargetDlc's IECPL.BlockEditorFrame.SearchAndOpen) over blocks made under a controller target: its
// UI state for a view id, the solutions its solution provider lists for a text, and its dialog shown under Xvfb.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen;
using Start.Entries;

namespace Start.Jobs
{
    static class LangSearchAndOpen
    {
        [Job("search-open", "KINDNUMBER=NAME,... VIEWID TEXT... - (under xvfb-run -a) makes the blocks as block-find does under a controller target (an S7 controller) and hands "
            + "the search-and-open command (IECPL.BlockEditorFrame.SearchAndOpen, SearchAndOpenCommandTargetDlc) with the target and the view id to its command target as the "
            + "command processor does: prints its UI state; where enabled, the solutions the command's solution provider lists for each TEXT (as the dialog's text box hands it "
            + "the text), then runs the command: its dialog is shown, its controls printed and closed again with no choice made; the target is deleted again at the end")]
        static string SearchOpen(string[] args)
        {
            if (args.Length < 3)
            {
                throw new ArgumentException("usage: search-open KINDNUMBER=NAME,... VIEWID TEXT...");
            }
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject target = LangEditors.NewTarget(context);
            // The command's setting, which the framework makes from the installation's setting templates (not here): made with no
            // value (whole-PLC support off).
            ((ISettingsService)Dlc.Load("Siemens.Automation.CommonServices.SettingsService")).CreateSetting("Welrator/Lang/Frame/SearchAndOpenSettings/SearchAndOpenWholePLCSupport", null);
            try
            {
                LangBlocks.Blocks(context, target, args[0]);
                var commandTarget = (ICommandTarget)Dlc.Load(typeof(SearchAndOpenCommandTargetDlc).FullName);
                var processor = (ICommandProcessor)Dlc.Load("Siemens.Automation.CommonServices.CommandProcessor");
                var objects = new List<ICoreObject> { target };
                ICommand command = processor.CreateCommand(SearchAndOpenCommand.CommandID, objects, new NameObjectCollection { ["ViewId"] = args[1] }, commandTarget);
                var ui = new CommandUIUpdate();
                commandTarget.UpdateCommandUI(command, ui);
                var lines = new List<string> { $"{SearchAndOpenCommand.CommandID} in {args[1]}: {(ui.Enabled ? "enabled" : "disabled")}{(ui.Visible ? "" : ", hidden")}" };
                if (!ui.Enabled)
                {
                    return string.Join(Environment.NewLine, lines);
                }
                // The solution provider as the command makes it for its dialog, handed each text as the dialog's text box hands it on.
                var searchAndOpen = new SearchAndOpenCommand(Dlc.WorkingContext);
                var provider = new SearchAndOpenSolutionProvider(SearchAndOpenContext.Create(searchAndOpen.GetContextObjects(objects).ToArray(),
                    new AutoCompletionServiceProvider(Dlc.WorkingContext), AutoCompletionListMode.MatchingOnly));
                foreach (string text in args.Skip(2))
                {
                    provider.SetFilter(new AutoCompletionFilterInfo { FilterReason = AutoCompletionFilterReason.UserInput, FilterText = text });
                    lines.Add(provider.Index < 0 ? $"'{text}': no solution"
                        : $"'{text}': " + string.Join(", ", Enumerable.Range(0, provider.Count).Select(i => (SearchAndOpenSolution)provider[i])
                            .Select((s, i) => $"{(i == provider.Index ? "*" : "")}{s.Name} {s.Extra}{(s.Namespace.Length == 0 ? "" : $" namespace {s.Namespace}")}{(s.Info.Length == 0 ? "" : $" in {s.Info}")}")));
                }
                WindowsFormsTools.OnUiThread(() => ShowDialog(processor, command, lines));
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                context.DeleteObjects(new[] { target });
            }
        }

        /// <summary>Runs the command, whose dialog is modal: a timer describes the dialog once shown and closes it.</summary>
        static string ShowDialog(ICommandProcessor processor, ICommand command, List<string> lines)
        {
            Exception failure = null;
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.OfType<SearchAndOpenDialogForm>().FirstOrDefault();
                if (dialog != null && dialog.Visible)
                {
                    timer.Stop();
                    lines.Add($"dialog '{dialog.Text}' {dialog.ClientSize.Width}x{dialog.ClientSize.Height}");
                    LangTechnology.Describe(dialog, 1, lines);
                    dialog.Close();
                }
            };
            ThreadExceptionEventHandler failed = (s, e) =>
            {
                failure = failure ?? e.Exception;
                Application.OpenForms.OfType<SearchAndOpenDialogForm>().FirstOrDefault()?.Close();
            };
            Application.ThreadException += failed;
            timer.Start();
            try
            {
                ICommandExecutionResult result = processor.Execute(command);
                lines.Add($"closed with no choice: command {result.CommandResult.ReturnCode}");
            }
            finally
            {
                Application.ThreadException -= failed;
                timer.Dispose();
            }
            if (failure != null)
            {
                throw new InvalidOperationException("the search-and-open dialog failed while shown: " + (failure.InnerException ?? failure).Message, failure);
            }
            return null;
        }
    }
}
