using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.PublicDomainObjects;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a mapped dutvariable but current value of data is read
    /// is not supported because of missing IEC61131 information. (SAFE-3391)
    /// </summary>
    class SafetyDataHasNoValueCheck : FOpcCheck
    {
        public SafetyDataHasNoValueCheck(ICheckInput input) : base(input)
        {

        }

        private IProviderStatus ProviderStatus
        {
            get { return Input.ProviderData.Status; }
        }

        /// <summary>
        /// Marked transient, unlike the plain value checks in this folder, which keep the base
        /// setting.
        /// </summary>
        public override bool IsTransient => true;

        protected override bool TriggerCondition()
        {
            // Fails only when the read method is available and the safety data type value is
            // NotSet. A provider without an available read method passes whatever its value state.
            return ProviderStatus.ReadSafetyDataMethodStatus == OpcUaNodeAccessStatus.Available &&
                                  ProviderStatus.SafetyDataTypeValueState == OpcUaVariableValueStatus.NotSet;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_SafetyDataHasNoValueType;

        protected override List<string> MessageParameters => new List<string>() { Name };
    }
}
