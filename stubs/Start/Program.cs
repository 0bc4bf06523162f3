// The start: stands in for the host framework's program. It loads the part assemblies that are in
// the build, creates their entry classes as the framework would (through the [EntryKind] methods of
// this program), and runs one job named on its command line, printing the result.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Start
{
    /// <summary>Marks a static method <c>string M(string[] args)</c> as a job of the start.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JobAttribute : Attribute
    {
        public JobAttribute(string name, string usage)
        {
            Name = name;
            Usage = usage;
        }

        public string Name { get; }

        public string Usage { get; }
    }

    /// <summary>
    /// Marks a static method <c>object M(Type type)</c> that creates and attaches the entry class
    /// <paramref name="type"/> the way the framework does, or returns null when the type is no such class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class EntryKindAttribute : Attribute
    {
    }

    public static class Host
    {
        static readonly Regex s_PartFile = new Regex(@"^(\d{3}_\w+|\w+Group)\.dll$");

        /// <summary>The part assemblies found beside the start.</summary>
        public static IList<Assembly> Parts { get; } = new List<Assembly>();

        /// <summary>The entry classes created, by their type.</summary>
        public static IDictionary<Type, object> Entries { get; } = new Dictionary<Type, object>();

        public static void Load()
        {
            // Tests run jobs from several threads: one loads, the others wait for it.
            lock (Parts)
            {
                LoadOnce();
            }
        }

        static void LoadOnce()
        {
            if (Parts.Count > 0)
            {
                return;
            }
            // As the framework at its start, the application's context of the business logic is the one the DLCs load in.
            Siemens.Automation.Basics.WorkingContext.ApplicationWorkingContextInBusinessLogic = global::Start.Entries.Dlc.WorkingContext;
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in Directory.GetFiles(dir, "*.dll").Where(f => s_PartFile.IsMatch(Path.GetFileName(f))).OrderBy(f => f))
            {
                Parts.Add(Assembly.LoadFrom(file));
            }
            // The framework's primary project manager is there before any part: the start's project, open from the start, is its primary project.
            global::Start.Entries.Dlc.Load("Siemens.Automation.UserProjectManagement.BL.PrimaryProject.PrimaryProjectManager");
            OpenProject();
            MethodInfo[] kinds = Methods<EntryKindAttribute>().ToArray();
            foreach (Type type in Parts.SelectMany(Types))
            {
                foreach (MethodInfo kind in kinds)
                {
                    object entry = kind.Invoke(null, new object[] { type });
                    if (entry != null)
                    {
                        Entries[type] = entry;
                        break;
                    }
                }
            }
        }

        /// <summary>The start's project, open from the start as the framework opens one: its folder (Project_1 in a folder of the
        /// start's own in the temp folder, removed again when the start ends) and its root object, ProjectData (the root "Project"),
        /// whose culture manager holds the project's language (the context's default).</summary>
        static void OpenProject()
        {
            var persistence = (Siemens.Automation.ObjectFrame.CorePersistence)global::Start.Entries.Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence");
            var context = (Siemens.Automation.ObjectFrame.CoreContext)persistence.ProjectContext;
            string folder = Path.Combine(Path.GetTempPath(), "Start." + System.Diagnostics.Process.GetCurrentProcess().Id);
            context.ProjectPath = Path.Combine(folder, "Project_1");
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            };
            context.CultureManager = new Siemens.Automation.ObjectFrame.CultureManager(new[] { context.DefaultLanguage });
            ((Siemens.Automation.ObjectFrame.RootObjectCollection)persistence.RootObjects).Add("Project",
                context.CreateObject(Siemens.Automation.DomainModel.ProjectData.TypeId, null, null));
        }

        public static IDictionary<string, MethodInfo> Jobs()
        {
            return Methods<JobAttribute>().ToDictionary(m => m.GetCustomAttribute<JobAttribute>().Name, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Runs a job by name and gives back what it prints.</summary>
        public static string Run(string job, params string[] args)
        {
            Load();
            if (!Jobs().TryGetValue(job, out MethodInfo method))
            {
                throw new ArgumentException($"no job '{job}'; run with no arguments to list the jobs");
            }
            try
            {
                return (string)method.Invoke(null, new object[] { args });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static IEnumerable<MethodInfo> Methods<T>() where T : Attribute
        {
            return typeof(Host).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.GetCustomAttribute<T>() != null);
        }

        internal static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes().Where(Loads);
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).Where(Loads);
            }
        }

        /// <summary>
        /// Whether the runtime can set the type up: a type that implements an interface of an assembly the
        /// runtime can't load, or holds such a type in a field, can't be, and is no entry class.
        /// </summary>
        internal static bool Loads(Type type)
        {
            try
            {
                return typeof(object).IsAssignableFrom(type) || type.IsInterface;
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        static int Main(string[] args)
        {
            try
            {
                if (args.Length == 0)
                {
                    Load();
                    Console.WriteLine($"parts loaded: {Parts.Count}");
                    foreach (Assembly part in Parts)
                    {
                        Console.WriteLine($"  {part.GetName().Name}");
                    }
                    Console.WriteLine($"entry classes attached: {Entries.Count}");
                    foreach (Type type in Entries.Keys.OrderBy(t => t.FullName))
                    {
                        Console.WriteLine($"  {type.FullName}");
                    }
                    IDictionary<string, Exception> failures = global::Start.Entries.Dlc.Failed;
                    Console.WriteLine($"entry classes failed: {failures.Count}");
                    foreach (var failed in failures.OrderBy(f => f.Key))
                    {
                        Console.WriteLine($"  {failed.Key}: {failed.Value.GetType().Name}: {failed.Value.Message}");
                    }
                    Console.WriteLine("jobs:");
                    foreach (var job in Jobs().OrderBy(j => j.Key))
                    {
                        Console.WriteLine($"  {job.Key} {job.Value.GetCustomAttribute<JobAttribute>().Usage}");
                    }
                    return 0;
                }
                Console.WriteLine(Run(args[0], args.Skip(1).ToArray()));
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                return 1;
            }
        }
    }
}
