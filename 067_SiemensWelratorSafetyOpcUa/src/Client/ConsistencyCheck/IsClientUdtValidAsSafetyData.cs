using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the ClientCheckSafetyData check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class IsClientUdtValidAsSafetyData : FOpcCheck
    {
        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public IsClientUdtValidAsSafetyData(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        /// The UDT "SafetyStructureName" should reflect the structure defined by the OPC UA Mapping (SafetyData)
        /// </summary>
        /// <returns>
        /// True if the UDT "SafetyStructureName" should reflect the structure defined by the OPC UA Mapping (SafetyData)
        /// </returns>
        protected override bool TriggerCondition()
        {
            // Stays false when the base data is not an IFOpcUaConsumer, so such input never fires
            // the check.
            bool isIncompatibleWithSafetyData = false;
            if (Input.BaseData is IFOpcUaConsumer fOpcUaConsumer)
            {
                // The structure service decides compatibility between the UDT and the OPC UA type;
                // the result is negated because the trigger means a mismatch.
                isIncompatibleWithSafetyData = 
                    !Input.StructureCheckService.IsValidAsSafetyData(
                        fOpcUaConsumer.SafetyDataUdt, fOpcUaConsumer.SafetyDataType);
            }
            return isIncompatibleWithSafetyData;
        }

        /// <summary>
        /// The feedback message for the check.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage =>
            OpcFeedbackMessage.S7FOPC_IsUdtIncompatibleToUaStructure;

        /// <summary>
        /// The feedback message parameters.
        /// </summary>
        protected override List<string> MessageParameters =>
            new List<string> { Input.EndpointType, Name, Input.Mapping };

        #endregion

    }
}
