using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the StructureIdentifierValue check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class StructureIdentifierValueCheck : FOpcCheck
    {
        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public StructureIdentifierValueCheck(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        /// The Consumer F-parameter 'Safety structure identifier' has another value,
        ///  than the structure identifier which was generated from the configured user defined data types.
        /// </summary>
        /// <returns>
        /// True if the Consumer F-parameter 'Safety structure identifier' has another value,
        /// than the structure identifier which was generated from the configured user defined data types.
        /// </returns>
        protected override bool TriggerCondition()
        {
            // The configured identifier must match exactly the one generated from the data types;
            // any difference fires the check.
            return Input.ConsumerData.StructureIdentifier
                 != Input.ConsumerData.StructureIdentifierImplicit;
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
            new List<string> { Input.EndpointType, Name , "SafetyStructureIdentifier" };

        #endregion
    }
}
