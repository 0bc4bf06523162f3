using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the StructureSignatureValue check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class StructureSignatureValueCheck : FOpcCheck
    {
        #region  Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public StructureSignatureValueCheck(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        /// The Consumer F-parameter 'Safety structure signature' is 0 or different from the value
        /// which was generated from the configured user defined data types.
        /// </summary>
        /// <returns>
        /// True if the Consumer F-parameter 'Safety structure signature' is 0 or different from the value
        /// which was generated from the configured user defined data types.
        /// </returns>
        protected override bool TriggerCondition()
        {
            // Zero is rejected even when the generated signature is also zero; any other value
            // must equal the generated signature.
            return Input.ConsumerData.StructureSignature == 0 ||
                Input.ConsumerData.StructureSignature
                    != Input.ConsumerData.StructureSignatureImplicit;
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
            new List<string> { Input.EndpointType, Name,  "SafetyStructureSignature" };

        #endregion
    }
}
