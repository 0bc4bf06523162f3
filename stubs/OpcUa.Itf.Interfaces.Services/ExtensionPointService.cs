// Stands in for the OPC UA editor's extension point service ("Siemens.Welrator.OpcUa.ExtensionPointService", not in the
// tree), as far as 067's consistency checks use it: the feedback service they log a pre-check's feedback to. It keeps the
// feedback logged for each object id in memory, the latest log of an object replacing the one before.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;

namespace OpcUa.Itf.Interfaces.Services
{
    [DlcServiceId("Siemens.Welrator.OpcUa.ExtensionPointService")]
    public sealed class ExtensionPointService : IOpcUaFeedbackService, IDlc
    {
        readonly Dictionary<string, List<OpcUaFeedbackMeta>> m_Feedback = new Dictionary<string, List<OpcUaFeedbackMeta>>();

        public void LogOverallFeedback(IMessagePathFactory messagePathFactory, string objectId, IEnumerable<OpcUaFeedbackMeta> feedbackMetas)
        {
            lock (m_Feedback)
            {
                m_Feedback[objectId] = feedbackMetas.ToList();
            }
        }

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public string ClassName => GetType().FullName;

        public IWorkingContext WorkingContext { get; private set; }

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            WorkingContext = null;
        }

        /// <summary>A service of its own for the context, with no feedback logged.</summary>
        public IDlc Clone(IWorkingContext workingContext)
        {
            var clone = new ExtensionPointService();
            clone.Attach(workingContext);
            return clone;
        }
    }
}
