// Stands in for the host framework's working context: the services of one scope (e.g. "Project").
// DLCs are registered by service id and created, attached and post-attached on their first load;
// each load is counted, and the last unload detaches the DLC. Services added as they are (the
// resolver's) are found by their type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.Basics
{
    public class WorkingContext : IWorkingContext, IDlcManager, IDlcResolver
    {
        readonly Dictionary<string, Func<IDlc>> m_Factories = new Dictionary<string, Func<IDlc>>(StringComparer.Ordinal);
        readonly Dictionary<string, IDlc> m_Loaded = new Dictionary<string, IDlc>(StringComparer.Ordinal);
        readonly Dictionary<IDlc, int> m_LoadCounts = new Dictionary<IDlc, int>();
        readonly List<object> m_Services = new List<object>();

        public WorkingContext(string scope)
        {
            Scope = scope;
        }

        public string Scope { get; }
        public IDlcManager DlcManager => this;
        public IDlcResolver DlcResolver => this;
        public bool IsDetached => false;
        public bool IsDetaching => false;
        public bool IsViewContext => Scope == "View";

        /// <summary>Registers the DLC created under a service id.</summary>
        public void Register(string serviceId, Func<IDlc> create) => m_Factories[serviceId] = create;

        /// <summary>Registers a DLC already attached (kept loaded).</summary>
        public void Register(string serviceId, IDlc dlc)
        {
            m_Loaded[serviceId] = dlc;
            m_LoadCounts[dlc] = 1;
        }

        /// <summary>Adds a service that the resolver finds by its type.</summary>
        public void AddService(object service) => m_Services.Add(service);

        public IDlc Load(string serviceId, bool throwOnError = false)
        {
            if (!m_Loaded.TryGetValue(serviceId ?? string.Empty, out IDlc dlc))
            {
                if (serviceId == null || !m_Factories.TryGetValue(serviceId, out Func<IDlc> create))
                {
                    if (throwOnError)
                        throw new InvalidOperationException($"no DLC '{serviceId}' in the {Scope} context");
                    return null;
                }
                dlc = create();
                dlc.Attach(this);
                dlc.PostAttach();
                m_Loaded[serviceId] = dlc;
                m_LoadCounts[dlc] = 0;
            }
            m_LoadCounts[dlc]++;
            return dlc;
        }

        public void Unload(object dlc)
        {
            if (!(dlc is IDlc loaded) || !m_LoadCounts.TryGetValue(loaded, out int count))
                return;
            if (--count > 0)
            {
                m_LoadCounts[loaded] = count;
                return;
            }
            m_LoadCounts.Remove(loaded);
            foreach (var id in m_Loaded.Where(p => p.Value == loaded).Select(p => p.Key).ToList())
                m_Loaded.Remove(id);
            loaded.PreDetach();
            loaded.Detach();
        }

        public T Get<T>() where T : class => m_Services.OfType<T>().FirstOrDefault() ?? m_Loaded.Values.OfType<T>().FirstOrDefault();

        public T Get<T>(string serviceId) where T : class => Load(serviceId) as T ?? Get<T>();
    }
}
