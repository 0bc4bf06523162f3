// Stands in for the framework's online working context: the context (scope OnlineProject, or LifeList for the accessible devices) the framework opens below the
// project's when going online, in which the online side's DLCs are attached. Its DLC manager keeps its own instance of
// each DLC (an IDlc class found by the id through the project's DLC manager, or by its type through the project's resolver, attached to this context); the framework's
// services that are no DLC, and those the start serves as DLCs of its own (ServiceDlc), it takes from the project's context. Closed, it detaches the DLCs it loaded.
// The same context below the project's stands for the other kinds the framework makes there (EntryContexts.cs): the
// project's persistence context, the view context of the opened project and an opened library's context.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;

namespace Start.Entries
{
    public sealed class OnlineWorkingContext : IWorkingContext, IDlcManager, IDlcResolver, IDisposable
    {
        readonly Dictionary<string, object> m_Loaded = new Dictionary<string, object>(StringComparer.Ordinal);
        readonly Dictionary<Type, object> m_AddedServices = new Dictionary<Type, object>();

        /// <summary>The DLCs that failed to attach to this context, by id, with what they threw.</summary>
        public IDictionary<string, Exception> Failed { get; } = new Dictionary<string, Exception>(StringComparer.Ordinal);

        public IDlcManager DlcManager => this;

        public IDlcResolver DlcResolver => this;

        public bool IsDetached { get; private set; }

        public bool IsDetaching => false;

        public bool IsViewContext { get; }

        public IWorkingContext SiblingInBusinessLogicContext => this;

        /// <summary>An online working context of the scope OnlineProject (going online to the project's controllers), or of the
        /// scope LifeList (the accessible devices, browsed without a project's partner).</summary>
        public OnlineWorkingContext(string scope = "OnlineProject")
            : this(scope, WorkingContextEnvironment.Project, false)
        {
        }

        /// <summary>A context below the project's of another environment (the persistence) or a view context.</summary>
        public OnlineWorkingContext(string scope, WorkingContextEnvironment environment, bool isViewContext)
        {
            Scope = scope;
            WorkingContextEnvironment = environment;
            IsViewContext = isViewContext;
        }

        public string Scope { get; }

        public WorkingContextEnvironment WorkingContextEnvironment { get; }

        public IWorkingContext ParentWorkingContext => Dlc.WorkingContext;

        public object ApplicationId => Dlc.WorkingContext.ApplicationId;

        public event EventHandler WorkingContextClosingEvent;

        public event EventHandler WorkingContextClosedEvent;

        /// <summary>Raised for a service removed and for a DLC unloaded from this context, before it is detached.</summary>
        public event ServiceChangedEventHandler ServiceRemovedEvent;

        /// <summary>This context's instance of the DLC under the id; a framework service that is no DLC or is the start's, the project's.</summary>
        public object Load(string dlcId)
        {
            lock (m_Loaded)
            {
                if (dlcId == null)
                {
                    return null;
                }
                if (m_Loaded.TryGetValue(dlcId, out object loaded))
                {
                    return loaded;
                }
                string className = Dlc.WorkingContext.DlcManager.GetMetaInfo(dlcId)?.ClassName;
                Type type = className == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className, false)).FirstOrDefault(t => t != null);
                if (type == null || !typeof(IDlc).IsAssignableFrom(type) || typeof(ServiceDlc).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    return Dlc.Load(dlcId);
                }
                var dlc = (IDlc)Activator.CreateInstance(type, true);
                try
                {
                    if (!dlc.Attach(this))
                    {
                        return null;
                    }
                    dlc.PostAttach();
                }
                catch (Exception e)
                {
                    Failed[dlcId] = e;
                    return null;
                }
                return m_Loaded[dlcId] = dlc;
            }
        }

        /// <summary>Attaches the DLC made for this context under the id (the persistence of the context opened).</summary>
        public void Attach(string dlcId, IDlc dlc)
        {
            lock (m_Loaded)
            {
                dlc.Attach(this);
                m_Loaded[dlcId] = dlc;
            }
        }

        object IDlcManager.Load(string dlcId, object[] arguments) => Load(dlcId);

        IDlc IDlcManager.Load(string serviceId, bool throwOnError) =>
            Load(serviceId) as IDlc ?? (throwOnError ? throw new InvalidOperationException($"no DLC '{serviceId}' in the {Scope} context") : (IDlc)null);

        IDlc IDlcManager.Load(string serviceId, string dlcVersion, bool throwOnError) => ((IDlcManager)this).Load(serviceId, throwOnError);

        ICollection<IDlcMetaInfo> IDlcManager.FindDlcMetaInfos(IInterfaceFilter filter) => Dlc.WorkingContext.DlcManager.FindDlcMetaInfos(filter);

        IDlc[] IDlcManager.Load(IInterfaceFilter filter, bool loadOnlyMetaData) =>
            ((IDlcManager)this).FindDlcMetaInfos(filter).Select(info => Load(info.ServiceId)).OfType<IDlc>().ToArray();

        IDlcMetaInfo IDlcManager.GetMetaInfo(string serviceId) => Dlc.WorkingContext.DlcManager.GetMetaInfo(serviceId);

        bool IDlcManager.Unload(object dlc)
        {
            lock (m_Loaded)
            {
                string[] ids = m_Loaded.Where(l => ReferenceEquals(l.Value, dlc)).Select(l => l.Key).ToArray();
                Array.ForEach(ids, id => m_Loaded.Remove(id));
                if (ids.Length > 0)
                {
                    ServiceRemovedEvent?.Invoke(this, new ServiceChangedEventArgs(dlc));
                }
                if (ids.Length > 0 && dlc is IDlc attached)
                {
                    attached.PreDetach();
                    attached.Detach();
                }
                return ids.Length > 0;
            }
        }

        public T Get<T>() where T : class
        {
            lock (m_Loaded)
            {
                T found = m_AddedServices.Values.OfType<T>().FirstOrDefault() ?? m_Loaded.Values.OfType<T>().FirstOrDefault() ?? Dlc.WorkingContext.DlcResolver.Get<T>();
                // A DLC the project's resolver finds has its own instance in this context, as one loaded by its id.
                return found == null || m_AddedServices.ContainsValue(found) || m_Loaded.ContainsValue(found) ? found : Load(found.GetType().FullName) as T ?? found;
            }
        }

        public T Get<T>(string serviceId) where T : class => Load(serviceId) as T ?? Get<T>();

        public bool TryGet<T>(out T dlc) where T : class
        {
            dlc = Get<T>();
            return dlc != null;
        }

        public bool TryGet<T>(string serviceId, out T dlc) where T : class
        {
            dlc = Get<T>(serviceId);
            return dlc != null;
        }

        public object GetService(Type serviceType)
        {
            lock (m_Loaded)
            {
                return m_AddedServices.TryGetValue(serviceType, out object service) ? service
                    : m_Loaded.Values.FirstOrDefault(serviceType.IsInstanceOfType) ?? Dlc.WorkingContext.GetService(serviceType);
            }
        }

        public void AddService(Type serviceType, object serviceInstance) => m_AddedServices.Add(serviceType, serviceInstance);

        public void AddService(Type serviceType, object serviceInstance, bool promote) => AddService(serviceType, serviceInstance);

        public void AddService(Type serviceType, System.ComponentModel.Design.ServiceCreatorCallback callback) => AddService(serviceType, callback(this, serviceType));

        public void AddService(Type serviceType, System.ComponentModel.Design.ServiceCreatorCallback callback, bool promote) => AddService(serviceType, callback);

        public void RemoveService(Type serviceType)
        {
            if (m_AddedServices.TryGetValue(serviceType, out object service) && m_AddedServices.Remove(serviceType))
            {
                ServiceRemovedEvent?.Invoke(this, new ServiceChangedEventArgs(service));
            }
        }

        public void RemoveService(Type serviceType, bool promote) => RemoveService(serviceType);

        /// <summary>Closes the context: its DLCs are pre-detached and detached.</summary>
        public void Dispose()
        {
            WorkingContextClosingEvent?.Invoke(this, EventArgs.Empty);
            object[] loaded;
            lock (m_Loaded)
            {
                loaded = m_Loaded.Values.Distinct().ToArray();
            }
            foreach (object dlc in loaded)
            {
                ((IDlcManager)this).Unload(dlc);
            }
            IsDetached = true;
            WorkingContextClosedEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
