/*
 * Flags a provider whose StructureIdentifier is null or has length zero, and marks the check as
 * transient. It reports the same message and property name as StructureIdentifierValueCheck, so
 * the two differ only in their condition.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data that has an empty StructureIdentifier property.
    /// (SAFE-10660)
    /// </summary>
    class StructureIdentifierValueIsEmptyCheck : FOpcCheck
    {
        public StructureIdentifierValueIsEmptyCheck(ICheckInput input) : base(input)
        {

        }

        private IProviderData ProviderData
        {
            get { return Input.ProviderData; }
        }

        public override bool IsTransient => true;

        protected override bool TriggerCondition()
        {
            // The null test comes first, and the short-circuit || means Length is never read on a
            // null value.
            return ProviderData.StructureIdentifier == null || ProviderData.StructureIdentifier.Length == 0;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ParameterValueIsNotValid;
        
        protected override List<string> MessageParameters => new List<string>() { Name, "SafetyStructureIdentifier" };
    }
}
