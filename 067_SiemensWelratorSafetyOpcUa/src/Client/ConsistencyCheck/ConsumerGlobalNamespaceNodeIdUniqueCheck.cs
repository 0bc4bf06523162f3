using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the ConsumerGlobalNodeIdUnique check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class ConsumerGlobalNamespaceNodeIdUniqueCheck : FOpcCheck
    {
        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public ConsumerGlobalNamespaceNodeIdUniqueCheck(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        /// Nodes in the global namespace must be unique over all consumers. 
        /// </summary>
        /// <returns>
        /// True if nodes in the global namespace are not unique over all consumers.
        /// </returns>
        protected override bool TriggerCondition()
        {
            var fOpcUaConsumers = Input.FCpu.FOpcUaConsumers().ToList();
            // The direct cast throws if the consumer data is not an IFOpcUaConsumer; unlike the
            // other checks, there is no type test here.
            IFOpcUaConsumer consumer = (IFOpcUaConsumer)Input.ConsumerData;
            var globalId = consumer.GetGlobalNamespaceNodeIdString();
            // Only consumers with the same ListId are compared, and the consumer itself is
            // excluded so it is not counted as its own duplicate.
            if (fOpcUaConsumers.
                Where(c => c.ListId == consumer.ListId && c != consumer).
                ToList().Any(c => c.GetGlobalNamespaceNodeIdString() == globalId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The feedback message for the check.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage =>
            OpcFeedbackMessage.S7FOPC_ConsumerCannotResolveListNode;

        /// <summary>
        /// The feedback message parameters.
        /// </summary>
        protected override List<string> MessageParameters =>
            new List<string> { Name };

        #endregion

    }
}
