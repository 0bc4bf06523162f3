// Stand-in for the host framework: the working context class of Siemens.Automation.Basics, which the PLC languages
// name to reach its assembly and its static lock (their start-up preload reads the lock to run its type's static
// initialization early), and to find the working context objects belong to. A context opened on its own (e.g. the
// standalone one a library build loads its DLCs in) keeps the services added to it and hands the loading of DLCs to the
// application's context.
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.Basics
{
    public class WorkingContext : IWorkingContext
    {
        private static readonly object s_LockObject = new object();

        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();

        public WorkingContext()
        {
        }

        /// <summary>A context of its own, in the environment, for the application (and the scope, e.g. "Project").</summary>
        public WorkingContext(bool isWriteAccess, WorkingContextEnvironment environment, string applicationId, string scope = null)
        {
            IsWriteAccess = isWriteAccess;
            WorkingContextEnvironment = environment;
            ApplicationId = applicationId;
            Scope = scope;
        }

        /// <summary>A context of its own under a parent context (e.g. a facade's application context around the one it gets).</summary>
        public WorkingContext(IWorkingContext parentWorkingContext, WorkingContextEnvironment environment, string applicationId)
            : this((parentWorkingContext as WorkingContext)?.IsWriteAccess ?? false, environment, applicationId)
        {
            m_ParentWorkingContext = parentWorkingContext;
        }

        private readonly IWorkingContext m_ParentWorkingContext;

        /// <summary>Whether the context's objects may be changed.</summary>
        public bool IsWriteAccess { get; }

        public IDlcManager DlcManager => ApplicationWorkingContextInBusinessLogic?.DlcManager;

        public IDlcResolver DlcResolver => ApplicationWorkingContextInBusinessLogic?.DlcResolver;

        public bool IsDetached => false;

        public bool IsDetaching => false;

        public bool IsViewContext => false;

        public IWorkingContext SiblingInBusinessLogicContext => this;

        public string Scope { get; }

        public WorkingContextEnvironment WorkingContextEnvironment { get; }

        public IWorkingContext ParentWorkingContext => m_ParentWorkingContext;

        public object ApplicationId { get; }

        /// <summary>The context stays open as long as it is used.</summary>
        public event EventHandler WorkingContextClosingEvent;

        public event EventHandler WorkingContextClosedEvent;

        public event ServiceChangedEventHandler ServiceRemovedEvent;

        /// <summary>A service added to the context, else one of the application's context.</summary>
        public object GetService(Type serviceType)
        {
            lock (m_Services)
            {
                if (m_Services.TryGetValue(serviceType, out object service))
                {
                    if (service is System.ComponentModel.Design.ServiceCreatorCallback create)
                    {
                        m_Services[serviceType] = service = create(this, serviceType);
                    }
                    return service;
                }
            }
            return ApplicationWorkingContextInBusinessLogic?.GetService(serviceType);
        }

        public void AddService(Type serviceType, object serviceInstance)
        {
            lock (m_Services)
            {
                m_Services.Add(serviceType, serviceInstance);
            }
        }

        public void AddService(Type serviceType, object serviceInstance, bool promote) => AddService(serviceType, serviceInstance);

        public void AddService(Type serviceType, System.ComponentModel.Design.ServiceCreatorCallback callback) => AddService(serviceType, (object)callback);

        public void AddService(Type serviceType, System.ComponentModel.Design.ServiceCreatorCallback callback, bool promote) => AddService(serviceType, (object)callback);

        public void RemoveService(Type serviceType)
        {
            object service;
            lock (m_Services)
            {
                if (!m_Services.TryGetValue(serviceType, out service) || !m_Services.Remove(serviceType))
                {
                    return;
                }
            }
            ServiceRemovedEvent?.Invoke(this, new ServiceChangedEventArgs(service));
        }

        public void RemoveService(Type serviceType, bool promote) => RemoveService(serviceType);

        /// <summary>The application's working context of the business logic, as the host sets it.</summary>
        public static IWorkingContext ApplicationWorkingContextInBusinessLogic { get; set; }

        /// <summary>
        /// The working context the objects belong to: that of the first object which has one (the object's own
        /// provider, else its context's); null for no such object.
        /// </summary>
        public static IWorkingContext FindWorkingContextForGivenObjects(IEnumerable<ICoreObject> objects)
        {
            if (objects == null)
            {
                return null;
            }
            foreach (ICoreObject coreObject in objects)
            {
                IWorkingContext workingContext = (coreObject as IWorkingContextProvider)?.WorkingContext ?? coreObject?.Context?.WorkingContext;
                if (workingContext != null)
                {
                    return workingContext;
                }
            }
            return null;
        }
    }
}
