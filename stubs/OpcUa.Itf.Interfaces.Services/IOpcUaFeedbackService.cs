// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.Services interface IOpcUaFeedbackService.
using System.Collections.Generic;
using Siemens.Automation.DomainServices;

namespace OpcUa.Itf.Interfaces.Services
{
    public interface IOpcUaFeedbackService
    {
        // Logs a check's feedback entries for an object (067's consistency checks give the controller's id).
        void LogOverallFeedback(IMessagePathFactory messagePathFactory, string objectId, IEnumerable<OpcUaFeedbackMeta> feedbackMetas);
    }
}
