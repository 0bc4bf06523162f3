/*
 * Reports a mapping whose data member lies in a block that the helper BlockIsAccessibleFromOpcUa
 * rejects. It gives the FOpcCheck base a trigger condition, the S7FOPC_MappedDataBlockIsAccessible
 * message and the message parameters.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when safety data is mapped to an accessible data block. (SAFE-8972)
    /// </summary>
    class IsMappedToAccessibleDbCheck : FOpcCheck
    {
        public IsMappedToAccessibleDbCheck(ICheckInput input) : base(input)
        {

        }

        protected override bool TriggerCondition()
        {
            // Fires only when the helper returns false for Input.DataMember; a block the helper
            // accepts gives no trigger.
            return BlockIsAccessibleFromOpcUa(Input.DataMember) == false;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_MappedDataBlockIsAccessible;
        /// <summary>
        /// Name and Input.Mapping are passed as the message parameters, in this order.
        /// </summary>
        protected override List<string> MessageParameters => new List<string>() { Name, Input.Mapping };
    }
}
