// Stands in for the framework's DLC configuration, beside Dlc.cs: the rules by which an id that no class carries (by its
// DlcServiceId, its name, a DlcIds entry or Dlc.s_Registered) still finds the class of the parts its callers load by it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Start.Entries
{
    public static partial class Dlc
    {
        const string OlderPrefix = "Siemens.Simatic.";
        const string Prefix = "Siemens.Welrator.";

        static Dictionary<string, Type[]> s_TableInterfaces;
        static readonly Dictionary<string, Type[]> s_ByRule = new Dictionary<string, Type[]>(StringComparer.Ordinal);

        /// <summary>The classes an id that no class carries is loaded under, by the rules, in this order: an id under the older
        /// prefix Siemens.Simatic.* finds the class of the id under Siemens.Welrator.* with the same rest (062's NoDilFactoryProvider,
        /// 054's BlocksFinder, 001's HwcnBasicsFacade), and the other way round (013's MetaNotificationBrokerFactory, whose
        /// DlcIds entry is under the older prefix, as 009's IecplObjectNotificationService loads it); an id of 036's
        /// ServiceContainer table (interface → id) finds the one class of the parts that implements its interfaces
        /// (PlcLanguages.BlockLogic.BlockService → 009's BlockFactory, SPL.Make → 012's Make, ...); an id that names an interface of the parts, under either prefix, finds the one class of the parts that
        /// implements it (030's Lang.Online.OfferedServices.IOnlineBlockService → its OnlineBlockServiceDlc,
        /// RequiredServices.IClassicProgramBlocksBrowser → ClassicProgramBlocksBrowsingExtension). Found once an id; called under s_Lock.</summary>
        static IEnumerable<Type> ByRule(string serviceId)
        {
            if (!s_ByRule.TryGetValue(serviceId, out Type[] found))
            {
                s_ByRule[serviceId] = found = FindByRule(serviceId);
            }
            return found;
        }

        static Type[] FindByRule(string serviceId)
        {
            string id = serviceId.StartsWith(OlderPrefix, StringComparison.Ordinal) ? Prefix + serviceId.Substring(OlderPrefix.Length)
                : serviceId.StartsWith(Prefix, StringComparison.Ordinal) ? OlderPrefix + serviceId.Substring(Prefix.Length) : serviceId;
            if (s_ById[id].Any())
            {
                return s_ById[id].ToArray();
            }
            if (!TableInterfaces().TryGetValue(serviceId, out Type[] implemented))
            {
                string name = serviceId.StartsWith(OlderPrefix, StringComparison.Ordinal) ? id : serviceId;
                implemented = Host.Parts.Select(a => a.GetType(name, false)).Where(t => t != null && t.IsInterface).Take(1).ToArray();
            }
            Type[] implementers = implemented.Length == 0 ? implemented
                : Classes().Where(t => Host.Parts.Contains(t.Assembly) && !t.ContainsGenericParameters && implemented.All(i => i.IsAssignableFrom(t))).Take(2).ToArray();
            return implementers.Length == 1 ? implementers : new Type[0];
        }

        /// <summary>036's ServiceContainer table of the standard services, id → the interfaces it serves (the class under an
        /// id serves them all): the program's own table, read from a container the start asks for and hands no request (so
        /// that each entry still holds its id).</summary>
        static Dictionary<string, Type[]> TableInterfaces()
        {
            if (s_TableInterfaces == null)
            {
                Type container = Host.Parts.Select(a => a.GetType("Siemens.Welrator.Lang.Toolbox.ServiceContainer", false)).FirstOrDefault(t => t != null);
                object table = container?.GetMethod("GetStandardServices", BindingFlags.NonPublic | BindingFlags.Static)?.Invoke(null, new object[] { new ProjectWorkingContext() });
                var services = container?.GetField("m_Services", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(table) as IDictionary<Type, object>;
                s_TableInterfaces = (services ?? new Dictionary<Type, object>()).Where(s => s.Value is string).GroupBy(s => (string)s.Value)
                    .ToDictionary(g => g.Key, g => g.Select(s => s.Key).ToArray(), StringComparer.Ordinal);
            }
            return s_TableInterfaces;
        }

        /// <summary>The classes whose code asks (e.g. 073's SafetyClientService, whose selector loads the DLCs of the safety
        /// client interfaces it implements itself): a class is not its own client, and a load by interface hands none of them.</summary>
        static HashSet<Type> Asking()
        {
            var asking = new HashSet<Type>();
            foreach (StackFrame frame in new StackTrace().GetFrames() ?? new StackFrame[0])
            {
                for (Type type = frame.GetMethod()?.DeclaringType; type != null; type = type.DeclaringType)
                {
                    asking.Add(type);
                }
            }
            return asking;
        }
    }
}
