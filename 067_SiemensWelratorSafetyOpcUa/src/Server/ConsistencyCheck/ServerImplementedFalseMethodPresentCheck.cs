/*
 * Flags a provider declared with ServerImplemented false that still offers a read method. It reads
 * ServerImplemented from Input.ProviderData and both method statuses from that provider's Status.
 * ServerImplementedTrueMethodMissingCheck handles the matching case where ServerImplemented is
 * true.
 */
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.PublicDomainObjects;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data that is ServerImplemented = false and not all required methods are missing.
    /// </summary>
    class ServerImplementedFalseMethodPresentCheck : FOpcCheck
    {
        public ServerImplementedFalseMethodPresentCheck(ICheckInput input) : base(input)
        {
        }

        private IProviderData ProviderData
        {
            get { return Input.ProviderData; }
        }

        private IProviderStatus ProviderStatus
        {
            get { return Input.ProviderData.Status; }
        }

        protected override bool TriggerCondition()
        {
            // One available method is enough to trigger. ServerImplemented false with
            // ReadSafetyDataMethodStatus Available triggers even if diagnostics is not Available;
            // with both methods unavailable, nothing is reported.
            return ProviderData.ServerImplemented == false && 
                   (ProviderStatus.ReadSafetyDataMethodStatus == OpcUaNodeAccessStatus.Available || 
                    ProviderStatus.ReadSafetyDiagnosticsMethodStatus == OpcUaNodeAccessStatus.Available);
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ServerimplementedFalseMethodsPresent;

        /// <summary>
        /// The only parameter is BrowseName itself, not Name.
        /// </summary>
        protected override List<string> MessageParameters => new List<string>() { ProviderData.BrowseName };
    }
}
