/*
 * Only UDT members are tested. A member passes when the structure check service accepts its UDT as
 * safety data against Input.OpcUaStructure. Non-UDT members never trigger, and
 * Input.StructureCheckService must be set before Run is called.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    internal class IsSafetyUdtIncompatibleToUaStructureCheck : FOpcCheck
    {
        public IsSafetyUdtIncompatibleToUaStructureCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition()
        {
            return DataMember.IsUdt && !Input.StructureCheckService.IsValidAsSafetyData(DataMember.Udt, Input.OpcUaStructure);
        }

        protected override OpcFeedbackMessage FeedbackMessage { get; } = OpcFeedbackMessage.S7FOPC_IsUdtIncompatibleToUaStructure;

        protected override List<string> MessageParameters
        {
            get { return new List<string> { Input.EndpointType, Name, Input.Mapping}; }
        }
    }
}
