/*
 * Flags a provider whose StructureIdentifier differs from StructureIdentifierImplicit. It reports
 * S7FOPC_ParameterValueIsNotValid with the property name "SafetyStructureIdentifier".
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data that has wrong StructureIdentifier property.
    /// (SAFE-527)
    /// </summary>
    class StructureIdentifierValueCheck : FOpcCheck
    {
        public StructureIdentifierValueCheck(ICheckInput input) : base(input)
        {

        }

        private IProviderData ProviderData
        {
            get { return Input.ProviderData; }
        }

        protected override bool TriggerCondition()
        {
            // This condition looks only at equality under !=. Emptiness and length are judged by
            // StructureIdentifierValueIsEmptyCheck and StructureIdentifierValueTooLongCheck.
            return ProviderData.StructureIdentifier != ProviderData.StructureIdentifierImplicit;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ParameterValueIsNotValid;
        protected override List<string> MessageParameters => new List<string>() { Name, "SafetyStructureIdentifier" };
    }
}
