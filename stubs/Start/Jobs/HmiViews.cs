// The HMI group's grid views (Windows Forms): an editor's list of HMI objects (its grid adapter's view data on the
// collection of a manager), started on a project made through the project's managers as the frame starts it, shown
// under Xvfb (xvfb-run -a) for a while, and the rows its grid shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.TableColumn;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Start.Jobs
{
    static partial class HmiViews
    {
        /// <summary>The views the start can make: each on the project's context, with the objects named on the command line.</summary>
        static readonly Dictionary<string, Func<Context, string[], Control>> s_Views = new Dictionary<string, Func<Context, string[], Control>>
        {
            ["table-columns"] = TableColumns,
            ["xy-curves"] = XYCurves,
            ["multiplex"] = Multiplex,
            ["text-lists"] = (project, names) => TextImageLists(project, names, false),
            ["image-lists"] = (project, names) => TextImageLists(project, names, true),
            ["texts"] = (project, texts) => Texts(project, texts, false),
            ["ui-texts"] = UITexts,
            ["y-axes"] = YAxes,
            ["languages"] = Languages,
            ["instances"] = Instances,
        };

        [Job("hmi-view", "KIND NAME... - makes a project through its managers (its workbench context with the event manager, the project's context with the managers), the objects NAME "
            + "of the view's KIND in it, and the view as the frame starts it; shows it under xvfb-run -a for a while and prints the rows its grid shows (the view data's rows, by name; a list's entries by their range and list); "
            + "an unknown KIND lists the kinds")]
        static string View(string[] args)
        {
            if (args.Length == 0 || !s_Views.ContainsKey(args[0]))
            {
                return (args.Length == 0 ? "usage: hmi-view KIND NAME..." : $"no view {args[0]}") + "; the views: " + string.Join(", ", s_Views.Keys);
            }
            // The workbench's context holds the event manager; the project's context (its child) the managers.
            var workbench = new Context(null, null);
            workbench.AddService(typeof(IEventManager), new EventManager());
            var project = new Context(workbench, null);
            project.AddService(typeof(IManagerHost), new ManagerHost(project));
            project.AddService(typeof(IEventManager), new EventManager());
            return WindowsFormsTools.OnUiThread(() =>
            {
                Control made = s_Views[args[0]](project, args.Skip(1).ToArray());
                // A view of the frame is a form of its own; an editor of the property grid is shown in one.
                Form form = made as Form ?? new Form { Text = made.GetType().Name };
                if (form != made)
                {
                    made.Dock = DockStyle.Fill;
                    form.Controls.Add(made);
                }
                form.ClientSize = new System.Drawing.Size(640, 300);
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new System.Drawing.Point(10, 10);
                using (form)
                {
                    return WindowsFormsTools.ShowFor(form, 1000, "view", () =>
                    {
                        var lines = new List<string>();
                        lines.Add($"{made.GetType().FullName}: shown, {form.ClientSize.Width}x{form.ClientSize.Height}");
                        Rows(made, lines);
                        Checks(made, lines);
                        return string.Join(Environment.NewLine, lines);
                    });
                }
            });
        }

        /// <summary>
        /// The table view's column list, as the property grid starts it on the view's columns: a table view made by its
        /// manager, its columns NAME made by the column manager under it.
        /// </summary>
        static Control TableColumns(Context project, string[] names)
        {
            var managers = (ManagerHost)project.GetService(typeof(IManagerHost));
            managers.Add(typeof(TableView), new HmiObjectManager(typeof(TableView)));
            managers.Add(TypeResolver.TableColumn, new TableColumnManager());
            var view = (TableView)managers[typeof(TableView)].CreateHmiObject(HmiObjectHandle.Empty, "Table view_1");
            foreach (string name in names)
            {
                managers[TypeResolver.TableColumn].CreateHmiObject(view.Handle, name);
            }
            var list = new TableColumnListCtrl(false);
            list.Start(new DescriptorContext(new SitedObject(view), null), project, null);
            return list;
        }

        /// <summary>The XY trend view's curve list, as the property grid starts it on the view's curves: the view and its curves NAME made by their managers.</summary>
        static Control XYCurves(Context project, string[] names)
        {
            var managers = (ManagerHost)project.GetService(typeof(IManagerHost));
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.GraphXWeb.XYTrendView), new HmiObjectManager(typeof(Siemens.Welrator.Hmi.Utah.GraphXWeb.XYTrendView)));
            managers.Add(TypeResolver.XYCurve, new Siemens.Welrator.Hmi.Utah.XYCurve.XYCurveManager());
            IHmiObject view = managers[typeof(Siemens.Welrator.Hmi.Utah.GraphXWeb.XYTrendView)].CreateHmiObject(HmiObjectHandle.Empty, "XY trend view_1");
            foreach (string name in names)
            {
                managers[TypeResolver.XYCurve].CreateHmiObject(view.Handle, name);
            }
            var list = new Siemens.Welrator.Hmi.Utah.XYCurve.XYCurveListCtrl(false);
            list.Start(new DescriptorContext(new SitedObject(view), null), project, null);
            return list;
        }

        /// <summary>A multiplexed tag's list of entries, as the property grid starts it on the tag: the tag made by the tag manager, its entries NAME by the entry manager under it.</summary>
        static Control Multiplex(Context project, string[] names)
        {
            var managers = (ManagerHost)project.GetService(typeof(IManagerHost));
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.Tag.HmiTag), new Siemens.Welrator.Hmi.Utah.Tag.TagManager());
            managers.Add(TypeResolver.MultiplexEntry, new Siemens.Welrator.Hmi.Utah.Tag.MultiplexEntryManager());
            IHmiObject tag = managers[typeof(Siemens.Welrator.Hmi.Utah.Tag.HmiTag)].CreateHmiObject(HmiObjectHandle.Empty, "Tag_1");
            foreach (string name in names)
            {
                managers[TypeResolver.MultiplexEntry].CreateHmiObject(tag.Handle, name);
            }
            var list = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.MultiplexList();
            list.Start(new DescriptorContext(tag, null), project, null);
            return list;
        }

        /// <summary>
        /// The editor of the project's text lists (graphic lists with image), as its snap-in opens it on the lists' type: the
        /// lists NAME made by the list manager, each with an entry made by the range manager.
        /// </summary>
        static Control TextImageLists(Context project, string[] names, bool image)
        {
            var managers = (ManagerHost)project.GetService(typeof(IManagerHost));
            managers.Add(typeof(HmiTextList), new TextListManager());
            managers.Add(typeof(HmiImageList), new ImageListManager());
            managers.Add(TypeResolver.TextImageRange, new TextImageRangeManager());
            managers.Add(TypeResolver.TextObject, new TextManager());
            Type listType = image ? typeof(HmiImageList) : typeof(HmiTextList);
            var rangeManager = (HmiObjectManager)managers[TypeResolver.TextImageRange];
            var lists = new List<IHmiObject>();
            foreach (string name in names)
            {
                IHmiObject list = managers[listType].CreateHmiObject(HmiObjectHandle.Empty, name);
                rangeManager.CopyHmiObject(rangeManager.GetHmiPrototypeProxy(list.Handle), list.Handle, null, CopyOptions.Default, null, Guid.Empty, null);
                lists.Add(list);
            }
            TextImageListControl view = image ? (TextImageListControl)new ImageListControl() : new TextListControl();
            view.DoInitialize(project, HmiObjectHandle.Empty, listType, null, null);
            // As the snap-in does when the editor opens on a list: the list selected, its entries in the right grid.
            if (lists.Count > 0)
            {
                view.SelectedHandle = lists[0].Handle;
            }
            return view;
        }

        /// <summary>
        /// The project's languages as opening it makes them: the user interface's language as the workbench sets it (the first
        /// language is made in it), the project's configuration and folders as the languages' job makes them, the language
        /// and language settings managers with their system folders; the reference language (of its settings) the editing one.
        /// </summary>
        internal static HmiProjectLanguageManager ProjectLanguages(Context project)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            var managers = (ManagerHost)project.GetService(typeof(IManagerHost));
            project.AddService(typeof(IConfiguration), new HmiRepairLanguages.EngineeringConfiguration());
            var folders = new HmiRepairLanguages.SystemFolderManager();
            managers.Add(TypeResolver.Folder, folders);
            var languageManager = new HmiProjectLanguageManager();
            var settingsManager = new HmiProjectLanguageSettingsManager();
            managers.Add(TypeResolver.TextLanguage, languageManager);
            managers.Add(TypeResolver.TextLanguageSettings, settingsManager);
            folders.AddSystemFolder(HmiObjectHandle.Empty, languageManager, FolderTypes.Project);
            folders.AddSystemFolder(HmiObjectHandle.Empty, settingsManager, FolderTypes.TypeDefaultOneTime);
            ((ILanguageManager)managers[TypeResolver.TextLanguage]).GetLanguages();
            languageManager.ReferenceLanguage = (IProjectLanguage)languageManager.EditingLanguage;
            return languageManager;
        }

        /// <summary>
        /// The editor of the project's texts (of the screens, or the UI texts), as its snap-in opens it on the texts' type: the
        /// project's language (the user interface's, made by the language manager as it starts), and a text made from the
        /// text manager's prototype for each TEXT, in that language.
        /// </summary>
        static Control Texts(Context project, string[] texts, bool uiTexts)
        {
            var managers = (ManagerHost)project.GetService(typeof(IManagerHost));
            managers.Add(TypeResolver.UITextObject, new UITextManager());
            managers.Add(TypeResolver.TextObject, new TextManager());
            HmiProjectLanguageManager languageManager = ProjectLanguages(project);
            Type textType = uiTexts ? TypeResolver.UITextObject : TypeResolver.TextObject;
            IHmiObjects textObjects = managers[textType];
            foreach (string text in texts)
            {
                var table = new Hashtable { [languageManager.EditingLanguageName] = text };
                textObjects.CopyHmiObject(textObjects.GetHmiPrototype(), HmiObjectHandle.Empty, null, new Hashtable { ["formattedTextHashtable"] = new Hashtable(), ["plainTextHashtable"] = table });
            }
            // The view as its snap-in opens it: the snap-in attached to the project's context.
            BaseTextSnapIn snapIn = uiTexts ? (BaseTextSnapIn)new UITextSnapIn() : new TextSnapIn();
            snapIn.Attach(project);
            BaseTextView view = uiTexts ? (BaseTextView)new UITextView() : new TextView();
            view.DoInitialize(project, HmiObjectHandle.Empty, textType, snapIn, null);
            return view;
        }

        /// <summary>
        /// The editor of the project's UI texts, as its snap-in opens it: the workbench frame, attached as the application attaches
        /// it, on a program folder holding a language folder for each CULTURE of the first argument (the group's satellite
        /// assembly in it, with no resources: the tree holds no translations), whose specific cultures its language controller
        /// gives as the frame's possible cultures; the project's UI languages, one for each of them, made by the UI language
        /// manager as it starts; a UI text made from the UI text manager's prototype for each further argument, TEXT in the
        /// editing language or CULTURE=TEXT,… in those cultures.
        /// </summary>
        static Control UITexts(Context project, string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: hmi-view ui-texts CULTURE[,CULTURE...] [TEXT | CULTURE=TEXT[,CULTURE=TEXT...]]...");
            }
            string directory = Path.Combine(Path.GetTempPath(), "hmi-view-" + Guid.NewGuid().ToString("N"));
            string group = typeof(UITextView).Assembly.GetName().Name + ".resources";
            foreach (string culture in args[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string folder = Directory.CreateDirectory(Path.Combine(directory, culture)).FullName;
                var satellite = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(group) { CultureInfo = new CultureInfo(culture) }, AssemblyBuilderAccess.Save, folder);
                satellite.DefineDynamicModule(group, group + ".dll");
                satellite.Save(group + ".dll");
            }
            IWorkbenchFrame frame = HmiWindows.WorkbenchFrame(directory);
            // The application's configuration, as the project's context finds it; the project's folders, the UI languages and
            // their settings with their system folders, the UI texts.
            project.AddService(typeof(IConfiguration), UtahApplication.SnapinContext.GetService(typeof(IConfiguration)));
            var managers = (ManagerHost)project.GetService(typeof(IManagerHost));
            var folders = new HmiRepairLanguages.SystemFolderManager();
            managers.Add(TypeResolver.Folder, folders);
            var languageManager = new HmiUiLanguageManager();
            var settingsManager = new HmiUiLanguageSettingsManager();
            managers.Add(TypeResolver.TextHmiUiLanguage, languageManager);
            managers.Add(TypeResolver.TextHmiUiLanguageSettings, settingsManager);
            folders.AddSystemFolder(HmiObjectHandle.Empty, languageManager, FolderTypes.AddNode);
            folders.AddSystemFolder(HmiObjectHandle.Empty, settingsManager, FolderTypes.Project);
            managers.Add(TypeResolver.UITextObject, new UITextManager());
            ((ILanguageManager)managers[TypeResolver.TextHmiUiLanguage]).GetLanguages();
            IHmiObjects textObjects = managers[TypeResolver.UITextObject];
            foreach (string text in args.Skip(1))
            {
                var table = new Hashtable();
                foreach (string entry in text.Contains("=") ? text.Split(',') : new[] { languageManager.EditingLanguageName + "=" + text })
                {
                    table[entry.Substring(0, entry.IndexOf('='))] = entry.Substring(entry.IndexOf('=') + 1);
                }
                textObjects.CopyHmiObject(textObjects.GetHmiPrototype(), HmiObjectHandle.Empty, null, new Hashtable { ["formattedTextHashtable"] = new Hashtable(), ["plainTextHashtable"] = table });
            }
            var snapIn = new UITextSnapIn();
            snapIn.Attach(project);
            var view = new UITextView();
            view.DoInitialize(project, HmiObjectHandle.Empty, TypeResolver.UITextObject, snapIn, null);
            view.Disposed += (sender, e) =>
            {
                frame.MainFrame.Dispose();
                Directory.Delete(directory, true);
            };
            return view;
        }

        /// <summary>The rows of the grids the view shows: each grid's body's view data, its objects' names; and the grid's headers shown.</summary>
        static void Rows(Control control, List<string> lines)
        {
            foreach (Control child in control.Controls)
            {
                if (child is Grid grid)
                {
                    for (int body = 0; body < grid.Bodies.Count; body++)
                    {
                        if (grid.Bodies[body].GridData is HmiObjectViewData data)
                        {
                            var rows = Enumerable.Range(0, data.GetRowCount()).Select(i => RowName(data.RowFromIndex(i))).ToList();
                            lines.Add($"  {grid.Name} body {body}: {rows.Count} rows{(rows.Count == 0 ? "" : ": " + string.Join(", ", rows))}");
                            lines.Add($"  {grid.Name} body {body} columns: {string.Join(", ", data.ColumnIdentifiers)}");
                        }
                    }
                    // The headers its stock layout built, those shown.
                    int columnHeaders = grid.ColumnHeaders.Cast<IGridColumnHeader>().Count(header => header.BaseControl.Visible);
                    int rowHeaders = grid.RowHeaders.Cast<IGridRowHeader>().Count(header => header.BaseControl.Visible);
                    if (columnHeaders + rowHeaders > 0)
                    {
                        lines.Add($"  {grid.Name} headers shown: {columnHeaders} column, {rowHeaders} row");
                    }
                }
                Rows(child, lines);
            }
        }

        /// <summary>A row as the job names it: an HMI object by its name, a list's entry (which has none) by its range as the list's editor shows it, and its list.</summary>
        static string RowName(object row)
        {
            if (row is HmiTextImageRange entry)
            {
                return "range " + (entry.Default ? "default" : entry.RangeValue.ToString()) + " of " + (entry.ListParent as IHmiObject)?.Name;
            }
            return (row as IHmiObject)?.Name ?? Convert.ToString(row, CultureInfo.InvariantCulture);
        }

        /// <summary>The object the property grid edits: the HMI object its site holds (as the frame's designer sites it).</summary>
        sealed class SitedObject : Component
        {
            public SitedObject(IHmiObject hmiObject)
            {
                Site = new UtahSite(hmiObject, this);
            }
        }

        sealed class UtahSite : IUtahSite
        {
            public UtahSite(IHmiObject hmiObject, IComponent component)
            {
                HmiObject = hmiObject;
                Component = component;
            }

            public IHmiObject HmiObject { get; }

            public IComponent Component { get; }

            public IContainer Container => null;

            public bool DesignMode => false;

            public string Name { get => HmiObject.Name; set { } }

            public object GetService(Type serviceType) => null;
        }

        /// <summary>The descriptor context the property grid gives an editor: the object and the property edited.</summary>
        sealed class DescriptorContext : ITypeDescriptorContext
        {
            public DescriptorContext(object instance, PropertyDescriptor propertyDescriptor)
            {
                Instance = instance;
                PropertyDescriptor = propertyDescriptor;
            }

            public IContainer Container => null;

            public object Instance { get; }

            public PropertyDescriptor PropertyDescriptor { get; }

            public object GetService(Type serviceType) => null;

            public void OnComponentChanged() { }

            public bool OnComponentChanging() => true;
        }
    }
}
