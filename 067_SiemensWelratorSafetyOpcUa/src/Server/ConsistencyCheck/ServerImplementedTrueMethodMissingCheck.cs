/*
 * Flags a provider declared with ServerImplemented true whose Status lacks either read method.
 * Taken with ServerImplementedFalseMethodPresentCheck, both methods must be Available when
 * ServerImplemented is true and both must be unavailable when it is false.
 */
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.PublicDomainObjects;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data that is ServerImplemented = true and not all required methods are present.
    /// </summary>
    class ServerImplementedTrueMethodMissingCheck : FOpcCheck
    {
        public ServerImplementedTrueMethodMissingCheck(ICheckInput input) : base(input)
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
            // One missing method is enough to trigger. ReadSafetyDataMethodStatus Available with
            // diagnostics in any other status triggers; only both Available passes.
            return ProviderData.ServerImplemented == true && 
                   (ProviderStatus.ReadSafetyDataMethodStatus != OpcUaNodeAccessStatus.Available || 
                    ProviderStatus.ReadSafetyDiagnosticsMethodStatus != OpcUaNodeAccessStatus.Available);
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ServerimplementedTrueMethodsMissing;

        /// <summary>
        /// The only parameter is BrowseName itself, not Name.
        /// </summary>
        protected override List<string> MessageParameters => new List<string>() { ProviderData.BrowseName };
    }
}
