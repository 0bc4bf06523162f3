using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the ServerImplementedFalseMethodPresent check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class ServerImplementedFalseMethodPresentCheck : FOpcCheck
    {
        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public ServerImplementedFalseMethodPresentCheck(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        /// The provider status and the flag are both taken from the same consumer data, so they
        /// describe the same origin server.
        /// </summary>
        private IProviderStatus ProviderStatus => Input.ConsumerData.OriginStatus;

        private bool OriginServerImplemented => Input.ConsumerData.OriginServerImplemented;

        /// <summary>
        /// The OPC UA server static 'ServerImplemented' node has the value
        /// 'false' but the 'ReadSafetyData' or 'ReadSafetyDiagnostics' method 
        /// nodes are not missing.
        /// </summary>
        /// <returns>
        /// True if the OPC UA server static 'ServerImplemented' node has the value 
        /// 'false' but the 'ReadSafetyData' or 'ReadSafetyDiagnostics' method 
        /// nodes are not missing.
        /// </returns>
        protected override bool TriggerCondition()
        {
            // This mirrors the ServerImplemented true check: with the flag false, a single method
            // with status Ok is enough to fire.
            return !OriginServerImplemented &&
                (ProviderStatus.ReadSafetyDataMethodStatus == OpcUaNodeAccessStatus.Ok ||
                ProviderStatus.ReadSafetyDiagnosticsMethodStatus == OpcUaNodeAccessStatus.Ok);
        }

        /// <summary>
        /// The feedback message for the check.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage =>
            OpcFeedbackMessage.S7FOPC_Consumer_ServerimplementedFalseMethodsPresent;

        /// <summary>
        /// The feedback message parameters.
        /// </summary>
        protected override List<string> MessageParameters =>
             new List<string> { Name };

        #endregion
    }

}
