/*
 * Flags a provider whose StructureSignature is zero or differs from StructureSignatureImplicit. It
 * reports S7FOPC_ParameterValueIsNotValid with "SafetyStructureSignature".
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data that has wrong StructureSignature property.
    /// (SAFE-526)
    /// </summary>
    class StructureSignatureValueCheck : FOpcCheck
    {
        public StructureSignatureValueCheck(ICheckInput input) : base(input)
        {

        }

        private IProviderData ProviderData
        {
            get { return Input.ProviderData; }
        }

        protected override bool TriggerCondition()
        {
            // Zero is rejected outright: a signature of 0 triggers even when
            // StructureSignatureImplicit is also 0. A non-zero signature triggers only on a
            // mismatch, e.g. 5 against an implicit 7.
            return ProviderData.StructureSignature == 0 || ProviderData.StructureSignature != ProviderData.StructureSignatureImplicit;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ParameterValueIsNotValid;
        protected override List<string> MessageParameters => new List<string>() { Name, "SafetyStructureSignature" };
    }
}
