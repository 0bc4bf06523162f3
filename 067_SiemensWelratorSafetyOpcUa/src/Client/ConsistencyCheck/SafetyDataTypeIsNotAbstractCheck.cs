using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the SafetyDataTypeIsNotAbstract check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class SafetyDataTypeIsNotAbstractCheck : FOpcCheck
    {
        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public SafetyDataTypeIsNotAbstractCheck(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        /// Shortcut to the consumer data of the input; it is read again on each access.
        /// </summary>
        private IConsumerData ConsumerData => Input.ConsumerData;

        /// <summary>
        /// The OPC UA object node for the SafetyDataType is defined as abstract.
        /// </summary>
        /// <returns>
        /// True if the OPC UA object node for the SafetyDataType is defined as abstract.
        /// </returns>
        protected override bool TriggerCondition()
        {
            // Only the IsAbstract flag of the configured SafetyDataType is tested; a concrete type
            // always passes.
            return ConsumerData.SafetyDataType.IsAbstract;
        }

        /// <summary>
        /// The feedback message for the check.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage =>
            OpcFeedbackMessage.S7FOPC_Consumer_SafetyDataIsAbstract;

        /// <summary>
        /// The feedback message parameters.
        /// </summary>
        protected override List<string> MessageParameters =>
              new List<string> { Name };

        #endregion

    }
}
