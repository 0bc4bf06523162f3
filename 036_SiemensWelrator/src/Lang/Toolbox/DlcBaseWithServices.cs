/*
 * Gives a DlcBase-derived class an IServiceContainer by delegating every member to a
 * ServiceContainer owned by this instance. The container is created on first use. Detach drops it,
 * so the next access builds a new container, and registrations and the parent provider set before
 * Detach stay with the old one.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.Toolbox
{
    public abstract class DlcBaseWithServices : DlcBase, IServiceContainer
    {
        private ServiceContainer m_ServiceContainer;

        /// <summary>
        /// Lazy creation means that even reading ParentServiceProvider or calling GetService
        /// allocates the container.
        /// </summary>
        protected ServiceContainer ServiceContainer
        {
            get
            {
                ServiceContainer result = m_ServiceContainer;
                if (result == null)
                {
                    result = new ServiceContainer(this);
                    m_ServiceContainer = result;
                }

                return result;
            }
        }

        /// <summary>
        /// After this call, any member access builds a new container.
        /// </summary>
        protected override void Detach()
        {
            m_ServiceContainer = null;
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public virtual object GetService(Type serviceType)
        {
            return ServiceContainer.GetService(serviceType);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        protected TServiceType GetService<TServiceType>() where TServiceType : class
        {
            // A type that this object implements is returned as the object itself, without
            // consulting the container. A registered service for that type is never reached
            // through this method.
            var result = this as TServiceType;
            if (result == null)
            {
                // The cast throws if the container returns an object of another type.
                result = (TServiceType)ServiceContainer.GetService(typeof(TServiceType));
            }
            return result;
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public void AddService(Type serviceType, object service)
        {
            ServiceContainer.AddService(serviceType, service);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public void RemoveService(Type serviceType)
        {
            ServiceContainer.RemoveService(serviceType);
        }

        /// <summary>
        /// Both the getter and the setter act on the current container, so a value set before
        /// Detach is not seen after it.
        /// </summary>
        public IServiceProvider ParentServiceProvider
        {
            get
            {
                return ServiceContainer.ParentServiceProvider;
            }
            set
            {
                ServiceContainer.ParentServiceProvider = value;
            }
        }
    }
}
