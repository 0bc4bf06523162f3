// The HMI group's property dialog and property window (Windows Forms) on an HMI object made through its manager: the
// program asks whether the object supports a property view before it opens the dialog (the instance view's properties
// button, the show-properties editor of a tag's limit message); the docked property window shows whatever is selected.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Start.Jobs
{
    static class HmiProperties
    {
        /// <summary>The objects the job can make: the object's type and the managers the project needs for it.</summary>
        static readonly Dictionary<string, (Type type, Action<ManagerHost> add)> s_Kinds = new Dictionary<string, (Type, Action<ManagerHost>)>
        {
            ["tag"] = (typeof(Siemens.Welrator.Hmi.Utah.Tag.HmiTag), managers => managers.Add(typeof(Siemens.Welrator.Hmi.Utah.Tag.HmiTag), new Siemens.Welrator.Hmi.Utah.Tag.TagManager())),
            ["text-list"] = (typeof(HmiTextList), managers => AddListManagers(managers)),
            ["image-list"] = (typeof(HmiImageList), managers => AddListManagers(managers)),
        };

        static void AddListManagers(ManagerHost managers)
        {
            managers.Add(typeof(HmiTextList), new TextListManager());
            managers.Add(typeof(HmiImageList), new ImageListManager());
            managers.Add(TypeResolver.TextImageRange, new TextImageRangeManager());
            managers.Add(TypeResolver.TextObject, new TextManager());
        }

        [Job("hmi-properties", "KIND NAME [COUNT] [MILLISECONDS] - sets up the application's snap-in context as the program's start does (its snap-in host with the group's snap-ins; UtahApplication.SnapinContext), "
            + "makes the object NAME of KIND (tag, text-list, image-list) through its manager in the project's context (its own type as sub type), then COUNT-1 more of the kind: "
            + "prints its property categories and which snap-in the property view asks for its sheets; asks the property dialog, as its callers do, whether the object supports a property view, "
            + "and opens it only then; then shows the property window's view with the COUNT objects selected under xvfb-run -a for a while (1000 ms) and prints its tree nodes and sheet "
            + "(more than 500 objects: the view hides both)")]
        static string Properties(string[] args)
        {
            if (args.Length < 2 || !s_Kinds.ContainsKey(args[0]))
            {
                return (args.Length == 0 ? "usage: hmi-properties KIND NAME [COUNT] [MILLISECONDS]" : args.Length < 2 ? "no NAME" : $"no kind {args[0]}") + "; the kinds: " + string.Join(", ", s_Kinds.Keys);
            }
            int count = args.Length > 2 ? int.Parse(args[2], CultureInfo.InvariantCulture) : 1;
            int milliseconds = args.Length > 3 ? int.Parse(args[3], CultureInfo.InvariantCulture) : 1000;
            // The project's manager context, and the application's snap-in context over it with the snap-in host and the
            // group's snap-ins attached (as hmi-dlcs starts them); the start sets it where the program's startup does.
            var project = new Context(null, null);
            var managers = new ManagerHost(project);
            project.AddService(typeof(IManagerHost), managers);
            var snapInContext = new SnapInContext(null, null, project);
            var host = new SnapInHost(snapInContext);
            snapInContext.AddService(typeof(ISnapInHost), host);
            snapInContext.AttachServices(new ArrayList { new ServiceStartupEntry(typeof(Siemens.Welrator.Hmi.Utah.Framework.Resources.ResourceManager)) }, true);
            Type[] snapIns = Host.Types(typeof(SnapInHost).Assembly).Where(t => t.IsClass && !t.IsAbstract && typeof(ISnapIn).IsAssignableFrom(t) && typeof(SnapInBase).IsAssignableFrom(t)).OrderBy(t => t.Name).ToArray();
            host.AttachServices(new ArrayList(snapIns.Select(t => new ServiceStartupEntry(t)).ToArray()), true);
            UtahApplication.SnapinContext = snapInContext;
            try
            {
                (Type type, Action<ManagerHost> add) = s_Kinds[args[0]];
                add(managers);
                IHmiObjects manager = managers[type];
                var objects = new List<object>();
                for (int i = 0; i < count; i++)
                {
                    objects.Add(((HmiObjectManager)manager).CreateHmiObject(HmiObjectHandle.Empty, i == 0 ? args[1] : null, null, CopyOptions.TopLevel, Guid.Empty, type));
                }
                var made = (IHmiObject)objects[0];
                var lines = new List<string>
                {
                    $"{made.GetType().Name} {made.Name} made by {manager.GetType().Name} (sub type {made.SubType?.Name}){(count > 1 ? $", and {count - 1} more" : "")}; its property categories: {string.Join(", ", ReflectionUtilities.GetObjectCategories(made) ?? new string[0])}",
                };
                // Whom the property view asks for the object's sheets: the snap-in held for its sub type, its type, and the
                // property snap-in; then the object itself.
                foreach (Type asked in new[] { made.SubType, made.GetType(), typeof(PropertySnapIn) }.Where(t => t != null).Distinct())
                {
                    ISnapIn snapIn = host.GetSnapIn(asked, LoadOptions.None);
                    lines.Add($"  snap-in for {asked.Name}: {(snapIn == null ? "none" : snapIn.GetType().Name + (snapIn is IPropertyViewSupport ? " gives its sheets" : " gives no sheets (no IPropertyViewSupport)"))}");
                }
                lines.Add($"  the object's own sheets: {(made is IPropertySheetInfo ? "given" : "none (no IPropertySheetInfo)")}");
                return WindowsFormsTools.OnUiThread(() =>
                {
                    // As the instance view's properties button and the show-properties editor do: the dialog of the type the
                    // resolver names, opened only for an object that supports a property view.
                    using (var dialog = (IDisposable)Activator.CreateInstance(TypeResolver.PropertyDialog))
                    {
                        var propertyDialog = (IPropertyDialog)dialog;
                        if (!propertyDialog.ObjectSupportsPropertyViewWithModalCheck(made, snapInContext))
                        {
                            lines.Add($"property dialog: {made.Name} supports no property view, not opened");
                        }
                        else
                        {
                            var form = (Form)dialog;
                            var close = new Timer { Interval = Math.Max(1, milliseconds) };
                            close.Tick += (s, e) =>
                            {
                                close.Stop();
                                lines.Add($"property dialog '{form.Text}' shown for {milliseconds} ms, {form.ClientSize.Width}x{form.ClientSize.Height}");
                                Describe(form, 1, lines);
                                form.Close();
                            };
                            form.Shown += (s, e) => close.Start();
                            propertyDialog.DoModalDialog(made, objects.ToArray(), snapInContext);
                            close.Dispose();
                        }
                    }
                    // The property window, as the property snap-in's control docks it: its view given the selection.
                    var control = new PropertyControl((IServiceProvider)host.GetSnapIn(typeof(PropertySnapIn), LoadOptions.None));
                    var view = (PropertyView)((Siemens.Welrator.Hmi.Utah.Framework.Resources.IView)control).Control;
                    view.SetSelection(new SelectionHolder(made, objects.Count > 1 ? objects : null));
                    var window = new Form { Text = made.Name, ClientSize = new System.Drawing.Size(640, 300), StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(10, 10) };
                    view.Dock = DockStyle.Fill;
                    window.Controls.Add(view);
                    using (window)
                    {
                        lines.Add(WindowsFormsTools.ShowFor(window, milliseconds, "property window", () =>
                        {
                            var shown = new List<string> { $"property window '{window.Text}' shown for {milliseconds} ms, {window.ClientSize.Width}x{window.ClientSize.Height}" };
                            Describe(view, 1, shown);
                            return string.Join(Environment.NewLine, shown);
                        }));
                    }
                    control.Dispose();
                    return string.Join(Environment.NewLine, lines);
                });
            }
            finally
            {
                UtahApplication.SnapinContext = null;
                host.DetachServices();
            }
        }

        /// <summary>The controls of a control, one a line, indented by depth; a tree's nodes under it.</summary>
        static void Describe(Control control, int depth, List<string> lines)
        {
            foreach (Control child in control.Controls)
            {
                lines.Add($"{new string(' ', 2 * depth)}{child.GetType().Name} {(string.IsNullOrEmpty(child.Name) ? "-" : child.Name)} '{child.Text}' {(child.Visible ? "visible" : "hidden")}");
                if (child is TreeView tree)
                {
                    lines.Add($"{new string(' ', 2 * depth + 2)}nodes: {(tree.Nodes.Count == 0 ? "none" : string.Join(", ", tree.Nodes.Cast<TreeNode>().Select(n => n.Text)))}");
                }
                Describe(child, depth + 1, lines);
            }
        }
    }
}
