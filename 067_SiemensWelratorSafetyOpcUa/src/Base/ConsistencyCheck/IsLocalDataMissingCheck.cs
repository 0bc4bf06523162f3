/*
 * TriggerCondition is always true, so every Run of this check returns a failure result. The caller
 * decides whether to create it, and the message reports the endpoint type, name and mapping of the
 * missing member.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    internal class IsLocalDataMissingCheck : FOpcCheck
    {
        public IsLocalDataMissingCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition()
        {
            return true;
        }

        protected override OpcFeedbackMessage FeedbackMessage { get; } = OpcFeedbackMessage.S7FOPC_IsLocalDataMissing;

        protected override List<string> MessageParameters
        {
            get { return new List<string> { Input.EndpointType, Name, Input.Mapping}; }
        }
    }
}
