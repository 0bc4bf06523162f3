using System;
using System.Collections.Generic;
using Siemens.Welrator.OpcUa.BusinessLogic.Services;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Base
{
    /// <summary>
    /// The OPC UA business logic's service of a device (registered as "Siemens.Welrator.OpcUa.BusinessLogic.Base.OpcUaServiceDlc"):
    /// its service factory gives the services of the OPC UA editor that have been made known to it, by their interface;
    /// the data handlers of its OPC UA objects by object id.
    /// </summary>
    public class OpcUaServiceDlc : IOpcUaService
    {
        public IServiceFactory ServiceFactory { get; } = new Factory();

        private readonly Dictionary<string, object> m_DataHandlers = new Dictionary<string, object>();

        public object GetDataHandler(string objectId) =>
            objectId != null && m_DataHandlers.TryGetValue(objectId, out var dataHandler) ? dataHandler : null;

        private class Factory : IServiceFactory
        {
            private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();

            public T GetService<T>() where T : class => m_Services.TryGetValue(typeof(T), out var service) ? service as T : null;
        }
    }
}
