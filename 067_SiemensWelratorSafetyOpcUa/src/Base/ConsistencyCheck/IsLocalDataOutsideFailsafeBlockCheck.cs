/*
 * Fails unless the data member's block is an IFDataBlock. IsFailsafeBlock also gives false for a
 * member without a block, so a member with no block triggers this check too. Parameters are
 * endpoint type, name and mapping.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    internal class IsLocalDataOutsideFailsafeBlockCheck : FOpcCheck
    {
        public IsLocalDataOutsideFailsafeBlockCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition()
        {
            return !IsFailsafeBlock(DataMember);
        }

        protected override OpcFeedbackMessage FeedbackMessage { get; } = OpcFeedbackMessage.S7FOPC_IsLocalDataOutsideFailsafeBlock;

        protected override List<string> MessageParameters
        {
            get { return new List<string> { Input.EndpointType, Name, Input.Mapping}; }
        }
    }
}
