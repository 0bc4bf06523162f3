/*
 * Flags a provider whose StructureIdentifier is longer than MaximumCharacterLimit, and marks the
 * check as transient. It reports S7FOPC_ParameterValueIsTooLong with the property name and the
 * limit.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data that has StructureIdentifier property longer than 128 characters.
    /// (SAFE-10667)
    /// </summary>
    class StructureIdentifierValueTooLongCheck : FOpcCheck
    {
        public const int MaximumCharacterLimit = 128;

        public StructureIdentifierValueTooLongCheck(ICheckInput input) : base(input)
        {

        }

        private IProviderData ProviderData
        {
            get { return Input.ProviderData; }
        }

        public override bool IsTransient => true;

        protected override bool TriggerCondition()
        {
            // The ?. operator makes the comparison false for a null identifier, so null is left to
            // StructureIdentifierValueIsEmptyCheck. A length of 129 triggers and 128 passes.
            return ProviderData.StructureIdentifier?.Length > MaximumCharacterLimit;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ParameterValueIsTooLong;

        /// <summary>
        /// Three parameters are passed: Name, the fixed property name, and the limit as text.
        /// </summary>
        protected override List<string> MessageParameters => new List<string>() { Name, "SafetyStructureIdentifier", MaximumCharacterLimit.ToString() };
    }
}
