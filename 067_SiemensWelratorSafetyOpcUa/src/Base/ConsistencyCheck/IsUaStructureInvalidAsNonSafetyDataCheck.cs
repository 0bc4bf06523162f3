/*
 * Reads Input.ProviderData, which throws InvalidCastException unless the base data is provider
 * data. When the non-safety placeholder is in use the check never triggers. Otherwise it fails if
 * the member is not a UDT or the provider's NonSafetyDataType is rejected.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
    internal class IsUaStructureInvalidAsNonSafetyDataCheck : FOpcCheck
    {
        public IsUaStructureInvalidAsNonSafetyDataCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition()
        {
            return !Input.ProviderData.IsNonSafetyDataPlaceholderUsed && !IsValidUdt(DataMember);
        }

        /// <summary>
        /// The IsUdt test only gates the call. What is validated is the provider's
        /// NonSafetyDataType, not the member's own UDT.
        /// </summary>
        private bool IsValidUdt(IFDataMember dataMember)
        {
            return dataMember.IsUdt && Input.StructureCheckService.IsValidAsNonSafetyData(Input.ProviderData.NonSafetyDataType);
        }

        protected override OpcFeedbackMessage FeedbackMessage { get; } = OpcFeedbackMessage.S7FOPC_IsUaStructureInvalidAsNonSafetyData;

        protected override List<string> MessageParameters
        {
            // Unlike the other checks, no mapping is passed, so the message has two parameters.
            get { return new List<string> { Input.EndpointType, Name}; }
        }
    }
}
