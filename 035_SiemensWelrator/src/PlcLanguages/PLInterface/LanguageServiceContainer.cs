using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// A named container of language services, registered by type or by name, either as an instance or
    /// as a callback that creates the service on first request. A service not found here is asked of
    /// the parent container. Block logic, compile units and editors derive from it to add their own
    /// lookups.
    /// </summary>
    public class LanguageServiceContainer : ILanguageServiceContainer
    {
        private readonly Dictionary<Type, object> m_ServicesByType = new Dictionary<Type, object>();
        private readonly Dictionary<string, object> m_ServicesByName = new Dictionary<string, object>();

        public LanguageServiceContainer(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public virtual ILanguageServiceContainer ParentServiceContainer { get; set; }

        public void AddService(Type serviceType, object serviceInstance)
        {
            if (serviceType == null) { throw new ArgumentNullException(nameof(serviceType)); }
            if (serviceInstance == null) { throw new ArgumentNullException(nameof(serviceInstance)); }
            m_ServicesByType[serviceType] = serviceInstance;
        }

        public void AddService(string serviceName, object serviceInstance)
        {
            if (serviceName == null) { throw new ArgumentNullException(nameof(serviceName)); }
            if (serviceInstance == null) { throw new ArgumentNullException(nameof(serviceInstance)); }
            m_ServicesByName[serviceName] = serviceInstance;
        }

        public void AddService(Type serviceType, LanguageServiceCreatorCallback callback)
        {
            AddService(serviceType, (object)callback);
        }

        public void AddService(string serviceName, LanguageServiceCreatorCallback callback)
        {
            AddService(serviceName, (object)callback);
        }

        public void RemoveService(Type serviceType)
        {
            RemoveService(serviceType, false);
        }

        public void RemoveService(string serviceName)
        {
            RemoveService(serviceName, false);
        }

        /// <summary>
        /// With <paramref name="promote"/> the service is removed from the parent containers too.
        /// </summary>
        public void RemoveService(Type serviceType, bool promote)
        {
            m_ServicesByType.Remove(serviceType);
            if (promote)
            {
                ParentServiceContainer?.RemoveService(serviceType, true);
            }
        }

        public void RemoveService(string serviceName, bool promote)
        {
            m_ServicesByName.Remove(serviceName);
            if (promote)
            {
                ParentServiceContainer?.RemoveService(serviceName, true);
            }
        }

        /// <summary>
        /// This container if it has the name, else the first parent that has it, else null.
        /// </summary>
        public virtual ILanguageServiceContainer FindContainer(string name)
        {
            if (string.Equals(Name, name, StringComparison.Ordinal))
            {
                return this;
            }
            return ParentServiceContainer?.FindContainer(name);
        }

        public virtual object GetLanguageService(Type serviceType)
        {
            if (serviceType == null) { throw new ArgumentNullException(nameof(serviceType)); }
            if (m_ServicesByType.TryGetValue(serviceType, out object service))
            {
                if (service is LanguageServiceCreatorCallback callback)
                {
                    // Created once, then kept in place of the callback.
                    service = callback(this, serviceType.FullName);
                    if (service != null)
                    {
                        m_ServicesByType[serviceType] = service;
                    }
                }
                return service;
            }
            return ParentServiceContainer?.GetLanguageService(serviceType);
        }

        public virtual object GetLanguageService(string serviceName)
        {
            if (serviceName == null) { throw new ArgumentNullException(nameof(serviceName)); }
            if (m_ServicesByName.TryGetValue(serviceName, out object service))
            {
                if (service is LanguageServiceCreatorCallback callback)
                {
                    service = callback(this, serviceName);
                    if (service != null)
                    {
                        m_ServicesByName[serviceName] = service;
                    }
                }
                return service;
            }
            return ParentServiceContainer?.GetLanguageService(serviceName);
        }
    }
}
