using OpcUa.Itf.Interfaces.ProductExtension.Server;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Automation.CommonServices.Extension;
using Siemens.Welrator.Safety.Compiler.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Server;
using Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <summary>
    /// Runs the server service's core consistency checks on each provider and turns each failure
    /// into one compile error.
    /// </summary>
    internal class ProviderCoreConsistencyCheck : ISemanticRule
    {
        private readonly IServerService m_ServerService;

        public ProviderCoreConsistencyCheck(IServerService serverService)
        {
            m_ServerService = serverService;
        }

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            var feedbackEntries = new List<IFeedbackEntry>();

            // One checker is created per CPU and reused for all its providers.
            var providerConsistencyCheck = m_ServerService.CreateConsistencyCheck(context.CurrentCpu);

            List<IFOpcUaProvider> allProviders = context.CurrentCpu.FOpcUaProviders().ToList();

            if (allProviders.Count > 0)
            {
                foreach (var provider in allProviders)
                {
                    OpcUaFeedbackResult result = providerConsistencyCheck.RunSingleCoreChecks(context.CurrentCpu, provider);

                    // Any state other than Ok counts as failure; only the first feedback meta is
                    // used for the message, so a failed result is expected to carry at least one,
                    // or First throws.
                    if (result.State != OpcUaFeedbackResult.Ok.State)
                    {
                        var ffid = result.FeedbackMetas.First().MessageId;

                        var parameter = result.FeedbackMetas.First().Parameters.ToArray();

                        var message = OpcFeedback.GetMessage(ffid, parameter).ToString();

                        IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section,
                            Automation.CommonServices.MessageClass.Error, FeedbackMessage.OPCEXT_OPCUA_CANNOT_SET_OBJECT_IDENTIFICATION___2,
                            provider,
                            provider.BrowseName, message);

                        feedbackEntries.Add(feedbackEntry);
                    }
                }
            }

            return feedbackEntries;
        }
    }
}
