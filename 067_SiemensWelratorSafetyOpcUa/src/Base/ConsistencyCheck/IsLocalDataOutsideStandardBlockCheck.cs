/*
 * Fails unless the member lies in a standard block that is not a code block. The check triggers
 * for a member with no block, a non-standard block or a code block. The message carries endpoint
 * type, name and mapping.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    internal class IsLocalDataOutsideStandardBlockCheck : FOpcCheck
    {
        public IsLocalDataOutsideStandardBlockCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition()
        {
            return !IsStandardDataBlock(DataMember);
        }

        protected override OpcFeedbackMessage FeedbackMessage { get; } = OpcFeedbackMessage.S7FOPC_IsLocalDataOutsideStandardBlock;

        protected override List<string> MessageParameters
        {
            get { return new List<string> { Input.EndpointType, Name, Input.Mapping}; }
        }
    }
}
