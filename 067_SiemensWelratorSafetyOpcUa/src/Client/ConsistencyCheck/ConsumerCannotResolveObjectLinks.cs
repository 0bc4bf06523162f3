using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the ConsumerCannotResolveObjectLinks check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class ConsumerCannotResolveObjectLinks : FOpcCheck
    {
        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public ConsumerCannotResolveObjectLinks(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        /// OPC UA client cannot resolve the object links.
        /// </summary>
        /// <returns> OPC UA client cannot resolve the object links.</returns>
        protected override bool TriggerCondition()
        {
            // Starts as false, so input that is not an IFOpcUaConsumer is reported as unresolved.
            bool success = false;

            if (Input.ConsumerData is IFOpcUaConsumer fOpcUaConsumer)
            {
                // The client model tries to resolve the links; the check fires whenever that
                // fails.
                success = Input.ClientModel.TryResolveObjectLinks(fOpcUaConsumer);
            }
            return !success;
        }

        /// <summary>
        /// The feedback message for the check.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage =>
            OpcFeedbackMessage.S7FOPC_ConsumerCannotResolveObjectLinks;

        /// <summary>
        /// The feedback message parameters.
        /// </summary>
        protected override List<string> MessageParameters =>
            new List<string> { Name };

        #endregion

    }
}
