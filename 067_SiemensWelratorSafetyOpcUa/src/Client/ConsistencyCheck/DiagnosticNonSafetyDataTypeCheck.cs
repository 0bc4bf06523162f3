using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the DiagnosticNonSafetyDataMustEqualNonSafetyData check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class DiagnosticNonSafetyDataTypeCheck : FOpcCheck
    {
        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public DiagnosticNonSafetyDataTypeCheck(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        /// Shortcut to the consumer data; the provider status below comes from the same object.
        /// </summary>
        private IConsumerData ConsumerData => Input.ConsumerData;
        private IProviderStatus ProviderStatus => Input.ConsumerData.OriginStatus;

        /// <summary>
        /// The feedback message for the check.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage =>
             OpcFeedbackMessage.S7FOPC_Consumer_NonSafetyDataDoesNotMatchDiagnosticNonSafetyData;

        /// <summary>
        ///  The NonSafetyData and DiagnosticNonSafetyData are not the same.
        /// </summary>
        /// <returns>True if NonSafetyData and DiagnosticNonSafetyData are not the same.</returns>
        protected override bool TriggerCondition()
        {
            // Type IDs are compared only when both read methods are available, since otherwise the
            // origin types are not both known. object.Equals treats two null IDs as equal.
            return ProviderStatus.ReadSafetyDataMethodStatus == OpcUaNodeAccessStatus.Ok &&
                ProviderStatus.ReadSafetyDiagnosticsMethodStatus  == OpcUaNodeAccessStatus.Ok &&
                !object.Equals(ConsumerData.OriginNonSafetyDataType.ConfiguredTypeId,
                    ConsumerData.OriginDiagnosticNonSafetyDataType.ConfiguredTypeId);
        }
        #endregion
    }
}
