// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.Services class OpcUaFeedbackMeta: one feedback
// entry of a service (its message id, the message's parameters and where the message leads).
using System.Collections.Generic;
using Siemens.Automation.CommonServices;

namespace OpcUa.Itf.Interfaces.Services
{
    public class OpcUaFeedbackMeta
    {
        public string ServiceId { get; private set; }

        public string MessageId { get; private set; }

        public IEnumerable<object> Parameters { get; private set; }

        public ILocationNavigator LocationNavigator { get; private set; }

        public DisplayStrategy DisplayStrategy { get; private set; }

        public static OpcUaFeedbackMeta From(string serviceId, string messageId, params object[] parameters)
        {
            return new OpcUaFeedbackMeta { ServiceId = serviceId, MessageId = messageId, Parameters = parameters ?? new object[0] };
        }

        public static OpcUaFeedbackMeta From(string serviceId, string messageId, ILocationNavigator locationNavigator, params object[] parameters)
        {
            OpcUaFeedbackMeta meta = From(serviceId, messageId, parameters);
            meta.LocationNavigator = locationNavigator;
            return meta;
        }

        public static OpcUaFeedbackMeta From(string serviceId, string messageId, DisplayStrategy displayStrategy, params object[] parameters)
        {
            OpcUaFeedbackMeta meta = From(serviceId, messageId, parameters);
            meta.DisplayStrategy = displayStrategy;
            return meta;
        }
    }
}
