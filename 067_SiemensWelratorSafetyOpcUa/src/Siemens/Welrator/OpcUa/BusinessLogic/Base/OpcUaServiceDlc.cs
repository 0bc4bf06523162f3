using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.OpcUa.BusinessLogic.Services;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Base
{
    /// <summary>
    /// The OPC UA business logic's service of a device (the DLC "Siemens.Welrator.OpcUa.BusinessLogic.Base.OpcUaServiceDlc"):
    /// its service factory gives the services of the OPC UA editor that have been made known to it, by their interface.
    /// As a service provider (how the change handlers take it) it gives itself as the IOpcUaService.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.OpcUa.BusinessLogic.Base.OpcUaServiceDlc")]
    public class OpcUaServiceDlc : AbstractDlc, IOpcUaService, IServiceProvider
    {
        public IServiceFactory ServiceFactory { get; } = new Factory();

        // The OPC UA editor that makes the data handlers of its objects is not here: no object has one.
        public object GetDataHandler(string objectId) => null;

        object IServiceProvider.GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;

        private class Factory : IServiceFactory
        {
            private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();

            public T GetService<T>() where T : class => m_Services.TryGetValue(typeof(T), out var service) ? service as T : null;
        }
    }
}
