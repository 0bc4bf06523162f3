/*
 * Warns when another provider shares both this provider's BaseId and its ProviderId. It overrides
 * Run directly and reports with the base FailedCheckState and the
 * S7FOPC_BaseIdProviderIdNotUniqueWarning message, built from ServiceId and Name.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.Services;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// SAFE-8954: Handling that base ID and provider ID should match for all CommFB's of a SafetyData. 
    /// </summary>
    class ProviderIdConfiguredBaseIdConfiguredShouldBeUniqueForAllNodes : FOpcCheck
    {
        public ProviderIdConfiguredBaseIdConfiguredShouldBeUniqueForAllNodes(ICheckInput input) : base(input)
        {
        }

        private IProviderData ProviderData => (IProviderData)Input.BaseData;

        /// <summary>
        /// Falls back to "Unknown" when ProviderData or its BrowseName is null.
        /// </summary>
        public override string Name => ProviderData?.BrowseName ?? "Unknown";

        public override OpcUaFeedbackResult Run()
        {
            // Except removes this provider so it does not match itself. If this provider's BaseId
            // is Guid.Empty or its ProviderId is 0, the check never triggers. For example, two
            // providers sharing one BaseId and ProviderId 5 trigger the warning when this check
            // runs on either of them, but sharing ProviderId 0 gives Ok.
            if (FCpu.FOpcUaProviders().Except(ProviderData.AsEnumerable())
                    .Any(o => o.BaseId == ProviderData.BaseId 
                        && ProviderData.BaseId != Guid.Empty
                        && o.ProviderId == ProviderData.ProviderId
                        && ProviderData.ProviderId != 0))
            {
                var feedbackMeta = OpcUaFeedbackMeta.From(ServiceId,
                    OpcFeedbackMessage.S7FOPC_BaseIdProviderIdNotUniqueWarning.ToString(),
                    Name);
                return OpcUaFeedbackResult.From(FailedCheckState, feedbackMeta);
            }

            return OpcUaFeedbackResult.Ok;
        }
    }
}
