/*
 * Warns about a provider that has a BaseId which was not generated, unless another provider has
 * that same BaseId generated. Unlike the trigger-based checks, it overrides Run directly. It
 * builds the feedback from ServiceId, the S7FOPC_ServerInterface_BaseIdNotGenerated message name
 * and Name, and reports it with the Warning state.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.Services;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data with BaseId but without CommFB.
    /// (SAFE-8959) and (SAFE-10668)
    /// </summary>
    class ProviderBaseIdShouldBeGenerated : FOpcCheck
    {
        public ProviderBaseIdShouldBeGenerated(ICheckInput input) : base(input)
        {
        }

        private IProviderData ProviderData
        {
            get { return (IProviderData)Input.BaseData; }
        }

        /// <summary>
        /// Overrides the base state so this finding is reported as a warning.
        /// </summary>
        public override OpcUaCheckState FailedCheckState => OpcUaCheckState.Warning;

        /// <summary>
        /// Falls back to "Unknown" when ProviderData or its BrowseName is null.
        /// </summary>
        public override string Name => ProviderData?.BrowseName ?? "Unknown";

        public override OpcUaFeedbackResult Run()
        {
            // All three conditions must hold. A BaseId other than Guid.Empty with
            // BaseIdIsGenerated false, where no other provider generates the same Guid, gives the
            // warning. If any other provider has BaseIdIsGenerated true and an equal BaseId, the
            // result is Ok.
            if (ProviderData.BaseId != Guid.Empty &&
                !ProviderData.BaseIdIsGenerated &&
                !AnyProviderHasSameBaseIdGenerated(ProviderData))
            {
                var feedbackMeta = OpcUaFeedbackMeta.From(ServiceId,
                    OpcFeedbackMessage.S7FOPC_ServerInterface_BaseIdNotGenerated.ToString(),
                    Name);
                return OpcUaFeedbackResult.From(FailedCheckState, feedbackMeta);
            }

            return OpcUaFeedbackResult.Ok;
        }

        private bool AnyProviderHasSameBaseIdGenerated(IProviderData providerData)
        {
            // Except removes this provider from FCpu.FOpcUaProviders(), so it cannot match its own
            // BaseId. The remaining providers are tested for BaseIdIsGenerated and Guid equality.
            return FCpu.FOpcUaProviders().Except(providerData.AsEnumerable())
                .Any(p => p.BaseIdIsGenerated && p.BaseId.Equals(providerData.BaseId));
        }
    }
}
