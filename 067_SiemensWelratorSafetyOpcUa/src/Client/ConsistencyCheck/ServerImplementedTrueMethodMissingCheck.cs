using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the ServerImplementedTrueMethodMissing check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class ServerImplementedTrueMethodMissingCheck : FOpcCheck
    {
        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public ServerImplementedTrueMethodMissingCheck(ICheckInput input) : base(input)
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
        /// 'true' but the 'ReadSafetyData' or 'ReadSafetyDiagnostics' method  
        /// nodes are missing.
        /// </summary>
        /// <returns>
        /// True if the OPC UA server static 'ServerImplemented' node has the value 
        /// 'true' but the 'ReadSafetyData' or 'ReadSafetyDiagnostics' method  
        /// nodes are missing.
        /// </returns>
        protected override bool TriggerCondition()
        {
            // One missing method is enough: with ServerImplemented true, any status other than Ok
            // for either ReadSafetyData or ReadSafetyDiagnostics fires the check.
            return OriginServerImplemented &&
                (ProviderStatus.ReadSafetyDataMethodStatus != OpcUaNodeAccessStatus.Ok ||
                ProviderStatus.ReadSafetyDiagnosticsMethodStatus != OpcUaNodeAccessStatus.Ok);
        }

        /// <summary>
        /// The feedback message for the check.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage =>
            OpcFeedbackMessage.S7FOPC_Consumer_ServerimplementedTrueMethodsMissing;

        /// <summary>
        /// The feedback message parameters.
        /// </summary>
        protected override List<string> MessageParameters =>
             new List<string> { Name };

        #endregion
    }

}
