/*
 * Fails for a UDT member whose UDT alone is rejected as safety data by the structure check
 * service. It makes no comparison with an OpcUa structure. Non-UDT members never trigger the
 * check.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    internal class IsUdtInvalidAsSafetyDataCheck : FOpcCheck
    {
        public IsUdtInvalidAsSafetyDataCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition()
        {
            if (DataMember.IsUdt)
            {
                IUdt udt = DataMember.Udt;
                return !Input.StructureCheckService.IsValidAsSafetyData(udt);
            }
            return false;
        }

        protected override OpcFeedbackMessage FeedbackMessage { get; } = OpcFeedbackMessage.S7FOPC_IsUdtInvalidAsSafetyData;

        protected override List<string> MessageParameters
        {
            get { return new List<string> { Input.EndpointType, Name, Input.Mapping}; }
        }
    }
}
