// Jobs of the HMI group's table columns (082): a table view and its columns made through the project's managers,
// the columns copied, ordered, deleted and checked by the column manager and the columns themselves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.TableColumn;

namespace Start.Jobs
{
    static class HmiTableColumns
    {
        [Job("hmi-table-columns", "[archive] COUNT [NAME...] - makes a table view (real-time; with archive: of a log's entries) and its first column through the project's managers, then copies the first column COUNT times through the column manager: "
            + "each copy takes a free name and its source's settings; a copy into a view that holds as many columns as a column allows (MaxNrOfColumns) is refused. "
            + "Then deletes each NAME, upon which the manager numbers the view's columns anew in their order (closing the gap), and prints them in that order, each with the column's check of its source as the view's source type asks (a real-time column needs a tag, an archive column a log)")]
        static string TableColumns(string[] args)
        {
            bool archive = args.Length > 0 && args[0] == "archive";
            args = args.Skip(archive ? 1 : 0).ToArray();
            int count = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : throw new ArgumentException("usage: hmi-table-columns [archive] COUNT [NAME...]");
            // The project's manager context and its manager host with the views' and the columns' managers.
            var context = new Context(null, null);
            var managers = new ManagerHost(context);
            context.AddService(typeof(IManagerHost), managers);
            managers.Add(typeof(TableView), new HmiObjectManager(typeof(TableView)));
            managers.Add(TypeResolver.TableColumn, new TableColumnManager());
            var viewManager = (HmiObjectManager)managers[typeof(TableView)];
            var columnManager = (HmiObjectManager)managers[TypeResolver.TableColumn];
            var view = (TableView)viewManager.CreateHmiObject(HmiObjectHandle.Empty, "Table view_1");
            if (archive)
            {
                view.SourceType = TableColumnType.Archive;
            }
            var first = (HmiTableColumn)columnManager.CreateHmiObject(view.Handle, "Column_1").BaseHmiObject;
            var lines = new List<string> { $"{view.Name} ({view.SourceType}, sub type {view.SubType?.Name}): {first.Name} made by the {columnManager.GetType().Name}, at most {first.MaxNumOfColumns} columns" };
            for (int i = 1; i <= count; i++)
            {
                IHmiObject copy = columnManager.CopyHmiObject(first, view.Handle, null, CopyOptions.Default, null, Guid.Empty, null);
                int held = columnManager.GetObjectCount(ParentSelector.Create(view.Handle, null));
                lines.Add(copy == null
                    ? $"copy {i}: refused, the view holds {held} columns"
                    : $"copy {i}: {copy.Name}, the view holds {held} columns");
            }
            foreach (string name in args.Skip(1))
            {
                IHmiObject column = columnManager.GetHmiObject(name, true);
                if (column == null)
                {
                    lines.Add($"delete {name}: no such column");
                    continue;
                }
                column.Delete();
                lines.Add($"delete {name}: deleted");
            }
            var columns = columnManager.LoadObjects(0, -1, ParentSelector.Create(view.Handle, null), true, false, false).Cast<IHmiObject>()
                .Select(o => (HmiTableColumn)o.BaseHmiObject).Where(c => !c.Deleted).OrderBy(c => c.SortIndex).ToList();
            foreach (HmiTableColumn column in columns)
            {
                // The column checks its source as the view's source type asks: the tag of a real-time column, the log of an archive column.
                string property = column.SourceType == TableColumnType.Archive ? "Archive" : "Tag";
                bool valid = column.IsValid(property, column[property], out MultiLanguageStringData reason, ValidationScenario.MustBeValid | ValidationScenario.ReasonRequested);
                lines.Add($"  {column.SortIndex}: {column.Name}, {property} {(valid ? "valid" : "invalid: " + reason)}");
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
