/*
 * Flags a provider whose status reports OpcUaMappingStatus.TooManyMappings. It gives the FOpcCheck
 * base only a trigger condition and the S7FOPC_TooManyMappingsWarning message, and does not
 * override MessageParameters, so the base's value is used.
 */
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using OpcUa.Itf.Interfaces.PublicDomainObjects;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data that has too many mappings.
    /// (SAFE-3959)
    /// </summary>
    class SafetyDataHasTooManyMappingsCheck : FOpcCheck
    {
        public SafetyDataHasTooManyMappingsCheck(ICheckInput input) : base(input)
        {

        }

        private IProviderStatus ProviderStatus
        {
            get { return Input.ProviderData.Status; }
        }

        protected override bool TriggerCondition()
        {
            // Any other MappingStatus value leaves the check silent.
            return ProviderStatus.MappingStatus == OpcUaMappingStatus.TooManyMappings;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_TooManyMappingsWarning;

    }
}
