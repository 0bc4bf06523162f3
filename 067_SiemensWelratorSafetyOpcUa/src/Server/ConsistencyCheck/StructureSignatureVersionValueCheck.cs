/*
 * Flags a provider whose StructureSignatureVersion is anything but 1. It reports
 * S7FOPC_ParameterValueIsNotValid with "SafetyStructureSignatureVersion".
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data that has wrong StructureSignatureVersion property.
    /// (SAFE-525)
    /// </summary>
    class StructureSignatureVersionValueCheck : FOpcCheck
    {
        public StructureSignatureVersionValueCheck(ICheckInput input) : base(input)
        {

        }

        private IProviderData ProviderData
        {
            get { return Input.ProviderData; }
        }

        protected override bool TriggerCondition()
        {
            // Only the exact value 1 passes, and 0, 2 or any other value triggers. Unlike the
            // other structure checks, there is no comparison against an implicit value.
            return ProviderData.StructureSignatureVersion != 1;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ParameterValueIsNotValid;
        protected override List<string> MessageParameters => new List<string>() { Name, "SafetyStructureSignatureVersion" };
    }
}
