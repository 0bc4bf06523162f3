using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the StructureSignatureVersionValue check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class StructureSignatureVersionValueCheck : FOpcCheck
    {
        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public StructureSignatureVersionValueCheck(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        /// The Consumer F-parameter 'Safety structure signature version' is 
        /// different from 1.
        /// </summary>
        /// <returns>
        /// True if the Consumer F-parameter 'Safety structure signature version' is 
        /// different from 1.
        /// </returns>
        protected override bool TriggerCondition()
        {
            // Only version 1 is accepted; every other value, including 0, fires the check.
            return Input.ConsumerData.StructureSignatureVersion != 1;
        }

        /// <summary>
        /// The feedback message for the check.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage =>
            OpcFeedbackMessage.S7FOPC_EndPoint_ParameterValueIsNotValid;

        /// <summary>
        /// The feedback message parameters.
        /// </summary>
        protected override List<string> MessageParameters =>
            new List<string> { Input.EndpointType, Name, "SafetyStructureSignatureVersion" };

        #endregion
    }
}
