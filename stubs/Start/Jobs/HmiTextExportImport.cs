// Jobs of the HMI group's text export and import (088): the text snap-in's global Export/Import command on a project
// made through its managers (languages and texts, as hmi-repair-languages makes them), its dialog worked as a user
// would (folder, format, languages typed or chosen, OK), the files it writes read back, or the texts after an import.
// The job does the framework's part: the project's contexts and snap-in host, the main window, the progress dialogs,
// the message box service, and the project's text export service (088's TextExportImportService, which the project
// registers: the project's own class is not in this tree).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Text.TextImportExport;

namespace Start.Jobs
{
    static class HmiTextExportImport
    {
        [Job("hmi-text-export", "FOLDER [csv] SOURCE:TARGET CULTURE=TEXT[,CULTURE=TEXT...]... - (under xvfb-run -a) makes a project with the languages SOURCE (the editing one), TARGET and "
            + "those named, and a text (of the project's texts) for each argument with its text in each CULTURE; runs the text snap-in's global export: its dialog gets FOLDER, "
            + "the format (.xls, or .csv), SOURCE and TARGET, OK; prints the messages and what each file written holds (its sheets, the language row, the rows). "
            + "A FOLDER that is no rooted path the dialog refuses (message box; then Cancel)")]
        static string Export(string[] args)
        {
            if (args.Length < 3 || args.Length < (args[1] == "csv" ? 4 : 3))
            {
                throw new ArgumentException("usage: hmi-text-export FOLDER [csv] SOURCE:TARGET CULTURE=TEXT[,CULTURE=TEXT...]...");
            }
            bool csv = args[1] == "csv";
            string[] languages = args[csv ? 2 : 1].Split(':');
            string[] texts = args.Skip(csv ? 3 : 2).ToArray();
            var run = new Run(languages.Concat(Cultures(texts)), texts, new DialogInput { Folder = args[0], Format = csv ? ".csv" : ".xls", Source = languages[0], Target = languages.Length > 1 ? languages[1] : null });
            run.Command("OnGlobalTextExport");
            string folder = Path.IsPathRooted(args[0]) && Directory.Exists(args[0]) ? args[0] : null;
            IEnumerable<string> files = folder == null ? new string[0] : Directory.GetFiles(folder, "*" + (csv ? ".csv" : ".xls")).OrderBy(f => f, StringComparer.Ordinal);
            run.Log.AddRange(files.SelectMany(FileLines).DefaultIfEmpty("no file written"));
            return run.Log.ToString();
        }

        [Job("hmi-text-import", "FOLDER [csv] CULTURE=TEXT[,CULTURE=TEXT...]... - (under xvfb-run -a) makes a project with the languages of the texts (the first the editing one) and a text "
            + "(of the project's texts) for each argument with its text in each CULTURE; runs the text snap-in's global import: its dialog gets FOLDER and the format (.xls, or .csv), OK; "
            + "it reads the file of each text type (Others.xls for these texts; its first row the languages as LANGID(SUBLANGID) NAME, then source text and translation), "
            + "adds a target language the project lacks, and sets the translations; prints the messages and each text after. A file that is no workbook, or names no "
            + "language, it refuses (its messages)")]
        static string Import(string[] args)
        {
            if (args.Length < 2 || args.Length < (args[1] == "csv" ? 3 : 2))
            {
                throw new ArgumentException("usage: hmi-text-import FOLDER [csv] CULTURE=TEXT[,CULTURE=TEXT...]...");
            }
            bool csv = args[1] == "csv";
            string[] texts = args.Skip(csv ? 2 : 1).ToArray();
            var run = new Run(Cultures(texts), texts, new DialogInput { Folder = args[0], Format = csv ? ".csv" : ".xls" });
            run.Command("OnGlobalTextImport");
            run.Log.Add($"project languages: {string.Join(", ", run.LanguageManager.GetLanguageNames().Cast<string>())}");
            run.Log.AddRange(run.Texts.Select(Table));
            return run.Log.ToString();
        }

        static IEnumerable<string> Cultures(IEnumerable<string> texts) => texts.SelectMany(t => t.Split(',')).Select(e => e.Split('=')[0]).Where(c => c.Length > 0);

        static string Table(BaseText text) => text.Name + " " + string.Join(" ", text.TextTable.Keys.Cast<string>().OrderBy(k => k, StringComparer.Ordinal).Select(k => k + "=" + text.TextTable[k]));

        /// <summary>What the file holds: a workbook's sheets (name, the language row, the rows), or the lines of comma separated values.</summary>
        static IEnumerable<string> FileLines(string file)
        {
            var lines = new List<string> { "file " + Path.GetFileName(file) };
            if (file.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
            {
                lines.AddRange(File.ReadAllLines(file).Select(line => "  " + line));
                return lines;
            }
            using (var stream = File.OpenRead(file))
            {
                var workbook = new HSSFWorkbook(stream);
                for (int s = 0; s < workbook.NumberOfSheets; s++)
                {
                    ISheet sheet = workbook.GetSheetAt(s);
                    lines.Add($"  sheet {sheet.SheetName}: {sheet.LastRowNum + 1} rows");
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                    {
                        IRow row = sheet.GetRow(r);
                        string cells = row == null ? string.Empty : string.Join(" | ", row.Cells.Select(c => c.ToString()));
                        lines.Add($"  {(r == 0 ? "languages" : "row " + r)}: {cells}");
                    }
                }
            }
            return lines;
        }

        /// <summary>What the user enters in the export or import dialog.</summary>
        internal sealed class DialogInput
        {
            public string Folder;
            public string Format;
            public string Source;
            public string Target;
        }

        /// <summary>
        /// A project with its languages and texts (made through its managers), its text snap-in attached on the project's
        /// snap-in context with the framework's services, and a command of the snap-in run in the main window.
        /// </summary>
        internal sealed class Run
        {
            public readonly HmiTransferDialog.Log Log = new HmiTransferDialog.Log();
            public readonly List<BaseText> Texts = new List<BaseText>();
            public ILanguageManager LanguageManager;
            readonly string[] languages;
            readonly string[] texts;
            readonly DialogInput input;

            public Run(IEnumerable<string> languages, IEnumerable<string> texts, DialogInput input)
            {
                this.languages = languages.Distinct().ToArray();
                this.texts = texts.ToArray();
                this.input = input;
            }

            /// <summary>Runs the snap-in's command (menu or tool bar) on the main window, works its dialogs and collects the output.</summary>
            public void Command(string command)
            {
                CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(languages[0]);
                ErrorService.Clear();
                try
                {
                    WindowsFormsTools.OnUiThread(() =>
                    {
                        using (var frame = new HmiTransferDialog.Frame())
                        {
                            var projectContext = MakeProject();
                            var project = new OpenedProject(projectContext);
                            var context = new SnapInContext(null, project, projectContext);
                            var host = new SnapInHost(context);
                            context.AddService(typeof(ISnapInHost), host);
                            context.AttachServices(new ArrayList { new ServiceStartupEntry(typeof(Siemens.Welrator.Hmi.Utah.Framework.Resources.ResourceManager)) }, true);
                            context.AddService(typeof(IWorkbenchFrame), frame);
                            context.AddService(typeof(IProgressDialogService), new HmiTransferDialog.ProgressDialogs(frame, Log));
                            context.AddService(typeof(IUIErrorService), new MessageBoxes(Log));
                            context.AddService(typeof(ITextExportImportService), new TextExportImportService(projectContext));
                            UtahApplication.SnapinContext = context;
                            UtahApplication.ManagerContext = context;
                            UtahApplication.MainProjectContext = projectContext;
                            host.AttachServices(new ArrayList { new ServiceStartupEntry(typeof(TextSnapIn)) }, true);
                            var snapIn = host.GetTypesFullName().Cast<string>().Select(key => host.GetSnapIn(key, LoadOptions.DoNotForceLoad)).OfType<TextSnapIn>().FirstOrDefault();
                            if (snapIn == null)
                            {
                                throw new InvalidOperationException("the text snap-in was not attached");
                            }
                            var user = new System.Windows.Forms.Timer { Interval = 200 };
                            // Forms an earlier job left open in this process are no part of this command.
                            var earlier = new HashSet<Form>(Application.OpenForms.Cast<Form>());
                            var worked = new HashSet<Form>(earlier);
                            bool queued = false;
                            user.Tick += (sender, e) =>
                            {
                                bool acted = false;
                                foreach (SimpleDialog dialog in Application.OpenForms.OfType<SimpleDialog>().Where(d => d.Visible && !(d is ProgressDialog) && worked.Add(d)).ToArray())
                                {
                                    Work(dialog);
                                    acted = true;
                                }
                                // The command's work has run once no window but the main one is shown (a dialog worked in this
                                // tick returns to its caller only after it). Inside a closed dialog's loop, not yet left, the main
                                // window stays open: each later tick closes it again.
                                if (!acted && queued && !frame.IsDisposed && Application.OpenForms.Cast<Form>().All(f => f == frame || !f.Visible || earlier.Contains(f)))
                                {
                                    frame.Close();
                                }
                            };
                            frame.Shown += (sender, e) => frame.BeginInvoke((System.Action)(() =>
                            {
                                Log.Add($"command {command}, by the {snapIn.GetType().Name}");
                                user.Start();
                                snapIn.OnCommand(frame, new CommandArgs(command));
                                // The command queues its work on the main window: the window closes once it has run.
                                frame.BeginInvoke((System.Action)(() => queued = true));
                            }));
                            Exception failure;
                            try
                            {
                                failure = WindowsFormsTools.RunLoop(frame);
                            }
                            finally
                            {
                                user.Dispose();
                                host.DetachServices();
                                UtahApplication.SnapinContext = UtahApplication.ManagerContext = UtahApplication.MainProjectContext = null;
                            }
                            if (failure != null)
                            {
                                throw new InvalidOperationException("the command failed while its windows were shown: " + failure.Message, failure);
                            }
                        }
                        return null;
                    });
                }
                finally
                {
                    Thread.CurrentThread.CurrentUICulture = uiCulture;
                }
                var output = new Lines();
                Trace.Listeners.Add(output);
                try
                {
                    ErrorService.ShowOutputWindow();
                }
                finally
                {
                    Trace.Listeners.Remove(output);
                }
                Log.AddRange(output.All.Select(line => "output: " + line));
            }

            /// <summary>The project's manager context: its folders, languages (the first made as the language manager starts, the editing one) and texts.</summary>
            Context MakeProject()
            {
                var context = new Context(null, null);
                var managers = new ManagerHost(context);
                context.AddService(typeof(IManagerHost), managers);
                context.AddService(typeof(IConfiguration), new HmiRepairLanguages.EngineeringConfiguration());
                var cultureMapping = new CultureMappingService();
                context.AddService(typeof(ICultureMappingService), cultureMapping);
                managers.Add(TypeResolver.Folder, new HmiRepairLanguages.SystemFolderManager());
                var folders = (HmiRepairLanguages.SystemFolderManager)managers[TypeResolver.Folder];
                var languageManager = new HmiProjectLanguageManager();
                var settingsManager = new HmiProjectLanguageSettingsManager();
                managers.Add(TypeResolver.TextLanguage, languageManager);
                managers.Add(TypeResolver.TextLanguageSettings, settingsManager);
                managers.Add(TypeResolver.TextObject, new TextManager());
                folders.AddSystemFolder(HmiObjectHandle.Empty, languageManager, FolderTypes.Project);
                folders.AddSystemFolder(HmiObjectHandle.Empty, settingsManager, FolderTypes.TypeDefaultOneTime);
                LanguageManager = (ILanguageManager)managers[TypeResolver.TextLanguage];
                LanguageManager.GetLanguages();
                foreach (string language in languages.Skip(1))
                {
                    LanguageManager.CreateHmiObject(LanguageManager.FolderHandle, language);
                }
                cultureMapping.ExploreProjectCultures(LanguageManager);
                IHmiObjects textObjects = managers[TypeResolver.TextObject];
                foreach (string text in texts)
                {
                    var table = new Hashtable();
                    foreach (string entry in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] parts = entry.Split(new[] { '=' }, 2);
                        table[parts[0]] = parts.Length > 1 ? parts[1] : string.Empty;
                    }
                    Texts.Add((BaseText)textObjects.CopyHmiObject(textObjects.GetHmiPrototype(), HmiObjectHandle.Empty, null, new Hashtable { ["formattedTextHashtable"] = new Hashtable(), ["plainTextHashtable"] = table }));
                }
                Log.Add($"project: languages {string.Join(", ", LanguageManager.GetLanguageNames().Cast<string>())} (editing {LanguageManager.EditingLanguageName}); texts: {string.Join("; ", Texts.Select(Table))}");
                return context;
            }

            /// <summary>The user: fills the export or import dialog and presses OK (Cancel where it stays open); another dialog Cancel.</summary>
            void Work(SimpleDialog dialog)
            {
                Control[] all = Descendants(dialog).ToArray();
                T Named<T>(string name) where T : Control => all.OfType<T>().First(c => c.Name == name);
                if (dialog is ExportTextDialog || dialog is ImportTextDialog)
                {
                    bool export = dialog is ExportTextDialog;
                    var path = Named<ComboBox>(export ? "cbx_Path" : "cbx_Location");
                    var format = Named<ComboBox>(export ? "cbx_Format" : "cbx_format");
                    path.Text = input.Folder;
                    format.SelectedValue = input.Format;
                    string entered = $"folder '{path.Text}', format {format.SelectedValue}";
                    if (export)
                    {
                        var source = Named<ComboBox>("cbx_Source");
                        var target = Named<ComboBox>("cbx_Target");
                        source.SelectedItem = source.Items.Cast<CultureInfo>().FirstOrDefault(c => c.Name == input.Source);
                        target.SelectedItem = input.Target == null ? null : target.Items.Cast<CultureInfo>().FirstOrDefault(c => c.Name == input.Target);
                        entered += $", source {(source.SelectedItem as CultureInfo)?.Name ?? "none"} (of {source.Items.Count}), target {(target.SelectedItem as CultureInfo)?.Name ?? "none"}";
                    }
                    Log.Add($"dialog {dialog.GetType().Name} '{dialog.Text}': {entered}; OK");
                    // Pressed after the tick: a question its OK asks (overwrite or add) is worked by a later tick.
                    dialog.BeginInvoke((System.Action)(() =>
                    {
                        Press(all, "btn_OK");
                        if (dialog.DialogResult == DialogResult.None)
                        {
                            Log.Add("  refused by the dialog (it stays open); Cancel");
                            Press(all, "btn_Cancel");
                        }
                    }));
                    return;
                }
                Log.Add($"dialog {dialog.GetType().Name} '{dialog.Text}' shown; Cancel");
                dialog.DialogResult = DialogResult.Cancel;
            }

            static void Press(Control[] all, string name)
            {
                all.OfType<Button>().First(b => b.Name == name).PerformClick();
            }

            static IEnumerable<Control> Descendants(Control control)
            {
                return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
            }
        }

        /// <summary>The project opened (the project's own class is not in this tree): named Project, in no file.</summary>
        sealed class OpenedProject : HmiObject, IContextSupport
        {
            public OpenedProject(IContext projectContext)
            {
                Create(null, HmiObjectHandle.Empty, Guid.Empty, "Project", null);
                ProjectContext = projectContext;
            }

            public IContext ProjectContext { get; }

            public bool IsOpened => true;

            public bool IsNewCreated => false;

            public bool IsSaveNeeded => false;

            public object ProjectMetaInfo => null;

            public Siemens.Welrator.Hmi.Utah.Database.IDatabaseNameService DatabaseNameService => null;
        }

        /// <summary>The frame's message boxes: what they say goes to the job's lines; the user answers OK.</summary>
        internal sealed class MessageBoxes : IUIErrorService
        {
            readonly HmiTransferDialog.Log log;

            public MessageBoxes(HmiTransferDialog.Log log)
            {
                this.log = log;
            }

            public Form ErrorForm => null;

            public DialogResult DisplayErrorMessage(IWin32Window owner, MessageBoxButtons buttons, UIErrorServiceLevel level, string caption, string text)
            {
                log.Add($"  message box ({level}) '{caption}': {text}; OK");
                return DialogResult.OK;
            }
        }

        sealed class Lines : TraceListener
        {
            public readonly List<string> All = new List<string>();

            /// <summary>
            /// Write, which for a TraceListener continues the current line, here adds each message
            /// as an entry of its own, as WriteLine does, so output traced in pieces comes out as
            /// several lines.
            /// </summary>
            public override void Write(string message) => All.Add(message);

            public override void WriteLine(string message) => All.Add(message);
        }
    }
}
