using System.Collections.Generic;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when safety data is mapped to a data type which network attribute is non inverted.
    /// (SAFE-8953)
    /// </summary>
    class IsMappedToAccessibleDataMemberCheck : FOpcCheck
    {
        public IsMappedToAccessibleDataMemberCheck(ICheckInput input) : base(input)
        {

        }

        protected override bool TriggerCondition()
        {
            // Fails when the mapped member, or any of its children, is not accessible from OPC UA.
            return DataMemberAndChildrenAreAccessibleFromOpcUa(Input.DataMember) == false;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_MappedDataMemberIsAccessible;
        /// <summary>
        /// The mapping string is passed so the message can point to the mapped target.
        /// </summary>
        protected override List<string> MessageParameters => new List<string>() { Name, Input.Mapping };
    }
}
