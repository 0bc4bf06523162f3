using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the PubSubImplementedValue check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class PubSubImplementedValueCheck : FOpcCheck
    {
        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public PubSubImplementedValueCheck(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        /// Shortcut to the consumer data of the input; it is read again on each access.
        /// </summary>
        private IConsumerData ConsumerData => Input.ConsumerData;

        /// <summary>
        /// The Consumer attribute 'Pub-/Sub-implemented' is 'TRUE'.
        /// </summary>
        /// <returns>True if the Consumer attribute 'Pub-/Sub-implemented' is 'TRUE'.</returns>
        protected override bool TriggerCondition()
        {
            // Any true value is reported as not valid, so only false passes this check.
            return ConsumerData.PubSubImplemented;
        }

        /// <summary>
        /// The feedback message for the check.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage =>
            OpcFeedbackMessage.S7FOPC_Consumer_ParameterValueIsNotValid;

        /// <summary>
        /// The feedback message parameters.
        /// </summary>
        protected override List<string> MessageParameters =>
            new List<string> { Name , "SafetyPubSubImplemented" };

        #endregion

    }
}
