// More of the HMI group's views for `hmi-view` (see HmiViews.cs): the XY trend view's value axis list, the project's
// language view, the object picker's instance grid; and for each such view, after its rows, what its own checks say of
// them (cells the grid marks invalid, new rows it refuses, names it doesn't take).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.GraphXWeb;
using Siemens.Welrator.Hmi.Utah.ValueAxis;

namespace Start.Jobs
{
    static partial class HmiViews
    {
        /// <summary>What a view made here reports after its rows (its own checks), by the view.</summary>
        static readonly Dictionary<Control, System.Action<List<string>>> s_Checks = new Dictionary<Control, System.Action<List<string>>>();

        /// <summary>The view's checks, where its kind gave any.</summary>
        static void Checks(Control made, List<string> lines)
        {
            if (s_Checks.TryGetValue(made, out System.Action<List<string>> check))
            {
                s_Checks.Remove(made);
                check(lines);
            }
        }

        /// <summary>
        /// The XY trend view's value axis list, as its editor (`YAxisListEditor`) opens it from the property grid on the view's
        /// axes: the view made by its manager, its axes NAME[:START:END] by the axis manager under it, with the side and sort
        /// index the list's view data gives a new axis, listed in the view's axes. Its checks: the cells of a range the axis
        /// refuses (START not below END), and the input row, offered while the view holds fewer than its most axes (6).
        /// </summary>
        static Control YAxes(Context project, string[] names)
        {
            var managers = (ManagerHost)project.GetService(typeof(IManagerHost));
            managers.Add(typeof(XYTrendView), new HmiObjectManager(typeof(XYTrendView)));
            managers.Add(TypeResolver.YValueAxis, new YValueAxisManager());
            var view = (XYTrendView)managers[typeof(XYTrendView)].CreateHmiObject(HmiObjectHandle.Empty, "XY trend view_1");
            var axes = new HmiObjectHandleList();
            foreach (string name in names)
            {
                string[] parts = name.Split(':');
                // As YAxisListViewData.OnCreate: the first half of the most axes on the left, then the right; sort index one past the count.
                var properties = new Hashtable
                {
                    ["AxisSide"] = axes.Count < HmiYValueAxis.MaxNrOfYAxes / 2 ? ValueAxisSide.Left : ValueAxisSide.Right,
                    ["SortIndex"] = axes.Count + 1,
                    // Guess: the range a stored axis without one restores as (its Properties: 0 to 100, ticks every 25); a new axis has no device prototype here.
                    ["AxisStart"] = 0.0,
                    ["AxisEnd"] = 100.0,
                    ["AxisTickInterval"] = 25.0,
                };
                IHmiObject axis = managers[TypeResolver.YValueAxis].CreateHmiObject(view.Handle, parts[0], properties);
                if (parts.Length == 3)
                {
                    ((HmiYValueAxis)axis.BaseHmiObject).AxisStart = double.Parse(parts[1], CultureInfo.InvariantCulture);
                    ((HmiYValueAxis)axis.BaseHmiObject).AxisEnd = double.Parse(parts[2], CultureInfo.InvariantCulture);
                }
                axes.Add(axis.Handle);
            }
            view.YAxes = axes;
            var list = new YAxisListCtrl(true);
            list.Start(new DescriptorContext(new SitedObject(view), TypeDescriptor.GetProperties(view)["YAxes"]), project, view.YAxes);
            s_Checks[list] = lines => InvalidCellsAndInputRow(list, lines, "axes");
            return list;
        }

        /// <summary>
        /// The project's language view, as its snap-in (`LanguageSnapIn`) opens it: the project's languages made by the
        /// language manager as it starts (in the user interface's language), then each CULTURE added through the view's data as
        /// the user checks it in the culture list. Its check: a name that is no installed culture is not added.
        /// </summary>
        static Control Languages(Context project, string[] cultures)
        {
            // As the texts' view: the project's languages.
            HmiProjectLanguageManager languageManager = ProjectLanguages(project);
            var snapIn = new LanguageSnapIn();
            snapIn.Attach(project);
            foreach (string culture in cultures)
            {
                snapIn.LanguageViewData.CreateProjectLanguage(culture);
            }
            var view = new LanguageView();
            view.DoInitialize(project, HmiObjectHandle.Empty, TypeResolver.TextLanguage, snapIn, null);
            s_Checks[view] = lines =>
            {
                var list = Descendants(view).OfType<CultureListView>().First();
                var checkedItems = list.Items.Cast<ListViewItem>().Where(item => item.Checked).Select(item => item.Text).ToList();
                lines.Add($"  {list.Name}: {list.Items.Count} cultures, {checkedItems.Count} checked: {string.Join(", ", checkedItems)}");
                var languages = snapIn.LanguageViewData.ProjectLanguages.Cast<CultureInfoX>().Select(culture => culture.Name).ToList();
                lines.Add($"  project languages: {string.Join(", ", languages)} (editing {snapIn.LanguageViewData.EditingLanguage}, reference {snapIn.LanguageViewData.ReferenceLanguage})");
                foreach (string culture in cultures.Where(culture => !languages.Contains(culture)))
                {
                    lines.Add($"  {culture}: not added (no installed culture)");
                }
            };
            return view;
        }

        static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        /// <summary>
        /// The object picker's instance grid (`InstanceViewObjectPicker`, as hmi-window's `instance-object-picker`: a tag
        /// property's picker on the project opened), as its drop-down fills it when the user selects a folder node: the tags'
        /// folder, with the tags NAME made in it by the tag manager, its rows the grid's view data (`InstanceGridViewData`).
        /// </summary>
        static Control Instances(Context project, string[] names)
        {
            var managers = (ManagerHost)project.GetService(typeof(IManagerHost));
            var folders = new HmiRepairLanguages.SystemFolderManager();
            managers.Add(TypeResolver.Folder, folders);
            var tags = new Siemens.Welrator.Hmi.Utah.Tag.TagManager();
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.Tag.HmiTag), tags);
            var folder = (IHmiFolder)folders.AddSystemFolder(HmiObjectHandle.Empty, tags, FolderTypes.Project);
            foreach (string name in names)
            {
                managers[typeof(Siemens.Welrator.Hmi.Utah.Tag.HmiTag)].CreateHmiObject(folder.Handle, name);
            }
            UtahApplication.MainProjectContext = project;
            var picker = new Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid.InstanceViewObjectPicker(project, true, "Tag", ValidationStyle.Default, null, false, false);
            picker.Disposed += (sender, e) => UtahApplication.MainProjectContext = null;
            // As the drop-down's PopulateInstanceView on a folder node: no empty item, the picker's own selector, its name column.
            picker.NewNodeSelected(folder, null, null, TypeResolver.Tag, null, string.Empty);
            // The picker is the grid itself (the rows printed are those of the grids it holds): its body's rows.
            s_Checks[picker] = lines =>
            {
                IViewData data = picker.Bodies[0].GridData;
                var rows = Enumerable.Range(0, data?.GetRowCount() ?? 0).Select(i => HmiObjectViewData.ConvertToIHmiObject(data.RowFromIndex(i), project)?.Name ?? Convert.ToString(data.RowFromIndex(i), CultureInfo.InvariantCulture)).ToList();
                lines.Add($"  {data?.GetType().Name} of {folder.Name}: {rows.Count} rows{(rows.Count == 0 ? "" : ": " + string.Join(", ", rows))}");
            };
            return picker;
        }

        /// <summary>
        /// The cells the view's grids mark invalid (the objects' own validation, as the grid reads it), each with the reason
        /// the object gives (its resource id); and whether the grid offers its input row for a new object.
        /// </summary>
        static void InvalidCellsAndInputRow(Control control, List<string> lines, string what)
        {
            foreach (Control child in control.Controls)
            {
                if (child is Grid grid)
                {
                    for (int body = 0; body < grid.Bodies.Count; body++)
                    {
                        IGrid gridBody = grid.Bodies[body];
                        if (!(gridBody.GridData is HmiObjectViewData data))
                        {
                            continue;
                        }
                        var invalid = new List<string>();
                        for (int row = 0; row < data.GetRowCount(); row++)
                        {
                            object rowIdent = data.RowFromIndex(row);
                            foreach (string column in data.ColumnIdentifiers)
                            {
                                CellDescription cell = gridBody.Cells[column, row]?.CellData;
                                if (cell != null && (cell.CellRestriction & CellDescription.CellRestrictions.CellInvalid) != 0)
                                {
                                    string member = cell.Content?.MemberName ?? column;
                                    string reason = null;
                                    if (data.ConvertToIHmiObject(rowIdent)?.BaseHmiObject is HmiObject valid)
                                    {
                                        valid.IsValid(member, ((IPropertyAccess)valid)[member], out MultiLanguageStringData why, ValidationScenario.Default | ValidationScenario.ExceptionInQuietMode);
                                        reason = why?.ResourceID;
                                    }
                                    invalid.Add($"{data.ConvertToIHmiObject(rowIdent)?.Name}.{member}{(reason == null ? "" : " (" + reason + ")")}");
                                }
                            }
                        }
                        lines.Add($"  {grid.Name} body {body}: {(invalid.Count == 0 ? "no cell invalid" : "invalid: " + string.Join(", ", invalid))}; new {what}: {(gridBody.DefaultInputRow ? "the input row offered" : "refused, no input row")}");
                    }
                }
                InvalidCellsAndInputRow(child, lines, what);
            }
        }
    }
}
