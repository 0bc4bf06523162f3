/*
 * Flags a provider whose PubSubImplemented is true. It reads the provider by casting
 * Input.BaseData and reports S7FOPC_ParameterValueIsNotValid together with the name of the
 * property.
 */
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    /// <summary>
    /// Handling when there is a safety data that has PubSubImplemented set to true.
    /// (SAFE-516)
    /// </summary>
    class PubSubImplementedValueCheck : FOpcCheck
    {
        public PubSubImplementedValueCheck(ICheckInput input) : base(input)
        {
        }

        private IProviderData ProviderData
        {
            get { return (IProviderData)Input.BaseData; }
        }

        protected override bool TriggerCondition()
        {
            // Any value other than true leaves the check silent.
            return ProviderData.PubSubImplemented == true;
        }

        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ParameterValueIsNotValid;
        /// <summary>
        /// The second parameter is the fixed property name "SafetyPubSubImplemented"; the other
        /// parameter-value checks use the same message.
        /// </summary>
        protected override List<string> MessageParameters => new List<string>() { Name, "SafetyPubSubImplemented" };
    }

}
