// Job of the technology objects (part 038 of the group LangGroup): the add-new-object dialog (NewTODialog with its
// NewTOControl) as 038's command target opens it for a PLC, under Xvfb; its buttons come from the button files in the
// installation's add-new-object folder, which the job installs for the run from the file given.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics.FileService;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using LangGroup::Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog;
using Start.Entries;

namespace Start.Jobs
{
    static class LangTechnology
    {
        /// <summary>The installation's folder of the dialog's button files (038's Helper.AddNewTOFolder).</summary>
        const string AddNewTOFolder = @"Data\IECPL\PLTOSupport\AddNewTO\";

        /// <summary>026's manager of the system library's content, which the instruction browser the dialog makes lists (its DLC class).</summary>
        const string LibraryContent = "Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.LcsResourceManager";

        [Job("to-add-dialog", "BUTTONFILE|- [collapse|expand] - (under xvfb-run -a) installs the button file BUTTONFILE (a path or the XML itself; - : none) in the installation's add-new-object folder, makes a PLC in the project and opens 038's add-new-object dialog for it as its command target does (NewTODialog.Init; it reads the buttons of the PLC's target family from the files, those of other families it leaves out, and selects the first); prints its controls, then collapses or expands the details palette as a user would and prints where the control moved its buttons and the height the dialog took")]
        static string AddDialog(string[] args)
        {
            if (args.Length == 0 || args.Length > 1 && args[1] != "collapse" && args[1] != "expand")
            {
                throw new ArgumentException("usage: to-add-dialog BUTTONFILE|- [collapse|expand]");
            }
            string folder = FilePath.CreateFilePath(FileServiceStrategy.Installation, AddNewTOFolder).FullPath;
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            if (args[0] != "-")
            {
                Directory.CreateDirectory(folder);
                string file = Path.Combine(folder, "AddNewTO.xml");
                if (args[0].TrimStart().StartsWith("<"))
                {
                    File.WriteAllText(file, args[0]);
                }
                else
                {
                    File.Copy(args[0], file);
                }
            }
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject plc = context.CreateObject(ControllerTargetData.TypeId, null, null);
            ((ICoreAttributes)plc.GetAttributeSet(typeof(ICoreAttributes))).Name = "PLC_1";
            // The dialog's settings, which the framework makes from the installation's setting templates (not here): made
            // with no value.
            var settings = (ISettingsService)Dlc.Load("Siemens.Automation.CommonServices.SettingsService");
            foreach (string key in new[] { "LastSelectedTOButton", "AddAndOpenInEditor", "DetailsCollapsed" })
            {
                settings.CreateSetting("PLTOSupport/AddNewTODialog/" + key, null);
            }
            try
            {
                return WindowsFormsTools.OnUiThread(() =>
                {
                    using (var dialog = new NewTODialog(Dlc.WorkingContext, plc))
                    {
                        string message = string.Empty;
                        NewToInfo info;
                        try
                        {
                            info = dialog.Init(ref message);
                        }
                        catch (Exception e) when (Dlc.Failed.TryGetValue(LibraryContent, out Exception failed))
                        {
                            // The instruction browser lists the system library, whose content (installation data) is not here.
                            System.Reflection.MethodBase where = new System.Diagnostics.StackTrace(e).GetFrames()?.FirstOrDefault()?.GetMethod();
                            return $"stopped at the system library: {e.GetType().Name} (in {where?.DeclaringType?.Name}.{where?.Name}); "
                                + $"its content manager LcsResourceManager did not load: {failed.GetType().Name}: {failed.Message}";
                        }
                        if (info != NewToInfo.OK)
                        {
                            return $"refused: {info}: {message}";
                        }
                        return WindowsFormsTools.ShowFor(dialog, 300, "add-new-object dialog", () =>
                        {
                            Control buttons = Find(dialog, c => c.Name == "panelScrollerTypeSelector");
                            var lines = new List<string>
                            {
                                $"dialog {dialog.ClientSize.Width}x{dialog.ClientSize.Height}",
                                $"technology buttons: {(buttons.Controls.Count == 0 ? "none" : string.Join(", ", buttons.Controls.Cast<Control>().Select(b => b.Name)))}",
                            };
                            Describe(dialog, 1, lines);
                            if (args.Length > 1)
                            {
                                var palette = (Siemens.Automation.UI.Controls.Palette)Find(dialog, c => c.Name == "paletteDetails");
                                palette.Collapsed = args[1] == "collapse";
                                lines.Add($"{args[1]} the details: buttons at y {Find(dialog, c => c.Name == "panelButtons").Top}, dialog {dialog.ClientSize.Width}x{dialog.ClientSize.Height}");
                            }
                            return string.Join(Environment.NewLine, lines);
                        });
                    }
                });
            }
            finally
            {
                context.DeleteObjects(new List<ICoreObject> { plc });
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        static Control Find(Control parent, Func<Control, bool> match) => All(parent).FirstOrDefault(match);

        internal static void Describe(Control parent, int depth, List<string> lines)
        {
            foreach (Control c in parent.Controls)
            {
                if (!c.Visible)
                {
                    continue;
                }
                string text = string.IsNullOrEmpty(c.Text) ? "" : $" '{c.Text}'";
                lines.Add($"{new string(' ', depth * 2)}{c.GetType().Name} {c.Name}{text}{(c.Enabled ? "" : " disabled")}");
                Describe(c, depth + 1, lines);
            }
        }
    }
}
