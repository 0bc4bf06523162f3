// The Windows Forms views of the RSE (047 + 048) and the S7-1500 trace (076). The RSE parts have none: 047 only declares
// the hooks its property pages are given (IPropertyPageMessages, IPropertyPageGeneral, IPropertyPageDomainGrid, which no
// part implements) and 048 no view class at all (no WPF either). 076's configuration inspector has three user controls:
// the trigger view, which the device logic's "TriggerHandling" controller (TriggerController) makes into the control the
// frame's property view hands it, bound to the trigger's property container, and the bit pattern controls (8 and 64 bit)
// that the trigger view holds, made by their own constructors. Each is shown in a form of its own under Xvfb for a while,
// with the controls it shows. The part's classes are internal: the job reaches them by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Start.Entries;

namespace Start.Jobs
{
    static class RseTraceViews
    {
        const string PartName = "076_SiemensTechTraceDevicePlcS71500";
        const string Namespace = "Siemens.TechTrace.Device.Plc.S71500.";

        /// <summary>The views the start can make, given the trigger's mode and event type (TRIGGER, MODE[:EVENT]).</summary>
        static readonly Dictionary<string, Func<string, Control>> s_Views = new Dictionary<string, Func<string, Control>>
        {
            ["trigger"] = Trigger,
            ["bit-pattern-8"] = trigger => (Control)New("ConfigurationInspector.BitPattern8Control"),
            ["bit-pattern-64"] = trigger => (Control)New("ConfigurationInspector.BitPattern64Control"),
        };

        [Job("trace-window", "NAME [MILLISECONDS] [MODE[:EVENT]] - makes one of the S7-1500 trace's Windows Forms views (part 076; the RSE parts 047+048 have none) as the "
            + "configuration inspector does: trigger by the device logic's TriggerHandling controller over the part's trigger (its TriggerMode MODE, default OnTag, and EventType EVENT, "
            + "default RisingEdge, set through the trigger's own properties), bit-pattern-8 and bit-pattern-64 by their constructors; shows it in a form of its own under xvfb-run -a for a "
            + "while (1000 ms), prints its controls as shown (type, name, text, visible or hidden) and closes it; an unknown NAME lists the names it knows")]
        static string Window(string[] args)
        {
            if (args.Length == 0 || !s_Views.ContainsKey(args[0]))
            {
                return (args.Length == 0 ? "usage: trace-window NAME [MILLISECONDS] [MODE[:EVENT]]" : $"no window {args[0]}") + "; the windows: " + string.Join(", ", s_Views.Keys);
            }
            int milliseconds = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 1000;
            return WindowsFormsTools.OnUiThread(() =>
            {
                Control made = s_Views[args[0]](args.Length > 2 ? args[2] : "OnTag:RisingEdge");
                // The trigger's view stands in the control that was handed to its controller.
                Control view = made.GetType() == typeof(Panel) && made.Controls.Count == 1 ? made.Controls[0] : made;
                using (var form = new Form { Text = view.GetType().Name, StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(10, 10) })
                {
                    form.ClientSize = new System.Drawing.Size(Math.Max(200, made.Width), Math.Max(100, made.Height));
                    made.Dock = DockStyle.Fill;
                    form.Controls.Add(made);
                    return WindowsFormsTools.ShowFor(form, milliseconds, "window", () =>
                    {
                        var lines = new List<string> { $"{view.GetType().FullName}: '{form.Text}' shown for {milliseconds} ms, {form.ClientSize.Width}x{form.ClientSize.Height}" };
                        PropertyInfo type = view.GetType().GetProperty("Type");
                        if (type != null && type.PropertyType.IsEnum)
                        {
                            lines.Add($"  trigger type: {type.GetValue(view)}");
                        }
                        Describe(made, 1, lines);
                        return string.Join(Environment.NewLine, lines);
                    });
                }
            });
        }

        /// <summary>The trigger view: the part's trigger (read-only, without idents, in the project's working context) set to the
        /// mode and event type given, served as the property container to a TriggerController, as the device logic serves its
        /// configuration; the controller adds its view to the control the frame's property view hands it (a panel here).</summary>
        static Control Trigger(string modeAndEvent)
        {
            string[] parts = modeAndEvent.Split(':');
            var services = new Services();
            object trigger = New("DeviceConfigurationTrigger", null, services, true, false, null);
            services.Add(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainer), trigger);
            SetEnum(trigger, "TriggerMode", parts[0]);
            if (parts.Length > 1)
            {
                SetEnum(trigger, "EventType", parts[1]);
            }
            object controller = New("ConfigurationInspector.TriggerController", services);
            var host = new Panel { Size = new System.Drawing.Size(600, 300) };
            Invoke(() => controller.GetType().GetMethod("ControlInfoProvider").Invoke(controller, new object[] { host }));
            return host;
        }

        /// <summary>Sets the trigger's enum property of the name to the member named (the part's own setter).</summary>
        static void SetEnum(object target, string name, string value)
        {
            PropertyInfo property = target.GetType().GetProperty(name);
            if (!Enum.GetNames(property.PropertyType).Contains(value))
            {
                throw new ArgumentException($"no {name} {value}; the values: {string.Join(", ", Enum.GetNames(property.PropertyType))}");
            }
            Invoke(() => property.SetValue(target, Enum.Parse(property.PropertyType, value)));
        }

        /// <summary>The services the trigger and its controller ask for: the project's working context and the property container.</summary>
        sealed class Services : IServiceProvider
        {
            readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();

            internal void Add(Type type, object service) => m_Services[type] = service;

            public object GetService(Type serviceType)
            {
                if (serviceType == typeof(IWorkingContext))
                {
                    return Dlc.WorkingContext;
                }
                return m_Services.TryGetValue(serviceType, out object service) ? service : null;
            }
        }

        /// <summary>The part's assembly, as the start loaded it.</summary>
        static Assembly Part()
        {
            Host.Load();
            return Host.Parts.FirstOrDefault(p => p.GetName().Name == PartName) ?? throw new InvalidOperationException($"part {PartName} is not in the build");
        }

        /// <summary>A view (or the part's object) by its own constructor.</summary>
        static object New(string typeName, params object[] args)
        {
            Type type = Part().GetType(Namespace + typeName, true);
            object made = null;
            Invoke(() => made = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, CultureInfo.InvariantCulture));
            return made;
        }

        /// <summary>Runs the work, throwing what the part's code throws (not its reflection wrapper).</summary>
        static void Invoke(Action work)
        {
            try
            {
                work();
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>The controls of a control, one a line, indented by depth.</summary>
        static void Describe(Control control, int depth, List<string> lines)
        {
            foreach (Control child in control.Controls)
            {
                string text = child.Text.Replace("\r", "").Replace("\n", " ");
                lines.Add($"{new string(' ', 2 * depth)}{child.GetType().Name} {(string.IsNullOrEmpty(child.Name) ? "-" : child.Name)} '{(text.Length > 40 ? text.Substring(0, 40) + "…" : text)}' {(child.Visible ? "visible" : "hidden")}");
                Describe(child, depth + 1, lines);
            }
        }
    }
}
