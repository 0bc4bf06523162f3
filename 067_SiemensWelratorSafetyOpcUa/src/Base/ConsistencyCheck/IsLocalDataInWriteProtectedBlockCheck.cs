/*
 * Fails when the mapped data member sits in a block whose IsWriteProtected returns true. A member
 * with no block never triggers, because HasBlock is tested before Block is read. The message gets
 * the endpoint type, the check name and the mapping.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    internal class IsLocalDataInWriteProtectedBlockCheck : FOpcCheck
    {
        public IsLocalDataInWriteProtectedBlockCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition()
        {
            return DataMember.HasBlock && DataMember.Block.IsWriteProtected();
        }

        protected override OpcFeedbackMessage FeedbackMessage { get; } = OpcFeedbackMessage.S7FOPC_IsLocalDataInWriteProtectedBlock;

        protected override List<string> MessageParameters
        {
            get { return new List<string> { Input.EndpointType, Name, Input.Mapping }; }
        }
    }
}
