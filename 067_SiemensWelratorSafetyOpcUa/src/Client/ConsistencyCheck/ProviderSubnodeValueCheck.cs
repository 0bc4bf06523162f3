/*
 * Checks parameter values configured on the consumer itself, which each class gets by casting
 * Input.BaseData to IFOpcUaConsumer. All of them report the same invalid-parameter message with
 * the check name and the parameter's label. They differ only in the condition tested on the
 * consumer's values.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    internal class ProviderIdConfiguredValueCheck : FOpcCheck
    {
        public ProviderIdConfiguredValueCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Explicit cast: if BaseData holds another type, an InvalidCastException is thrown when
        /// the trigger is evaluated. The factory sets BaseData to the consumer.
        /// </summary>
        private IFOpcUaConsumer Consumer => (IFOpcUaConsumer)Input.BaseData;

        /// <summary>
        /// Fires only when the ID is 0 and no mapping string is set. An ID of 0 with a mapping
        /// passes; an ID of 0 with a null or empty mapping fires.
        /// </summary>
        protected override bool TriggerCondition() => Consumer.ProviderId == 0 && string.IsNullOrEmpty(Consumer.ProviderIdMapping);
        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_Consumer_ParameterValueIsNotValid;

        protected override List<string> MessageParameters => new List<string> { Name, "SafetyProviderIDConfigured" };
    }

    internal class ProviderIdActiveValueCheck : FOpcCheck
    {
        public ProviderIdActiveValueCheck(ICheckInput input) : base(input) { }

        private IFOpcUaConsumer Consumer => (IFOpcUaConsumer)Input.BaseData;

        /// <summary>
        /// Fires whenever the active ID differs from the configured one, such as configured 5 and
        /// active 7. Equal values pass, whatever they are.
        /// </summary>
        protected override bool TriggerCondition() => (Consumer.ProviderIdActive != Consumer.ProviderId);
        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_Consumer_ParameterValueIsNotValid;

        protected override List<string> MessageParameters => new List<string> { Name, "SafetyProviderIDActive" };
    }

    internal class BaseIdConfiguredValueCheck : FOpcCheck
    {
        public BaseIdConfiguredValueCheck(ICheckInput input) : base(input) { }

        private IFOpcUaConsumer Consumer => (IFOpcUaConsumer)Input.BaseData;

        /// <summary>
        /// Same rule as the configured provider ID, with Guid.Empty taking the place of 0.
        /// </summary>
        protected override bool TriggerCondition() => Consumer.BaseId == Guid.Empty && string.IsNullOrEmpty(Consumer.BaseIdMapping);
        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_Consumer_ParameterValueIsNotValid;

        protected override List<string> MessageParameters => new List<string> { Name, "SafetyBaseIDConfigured" };
    }

    internal class BaseIdActiveValueCheck : FOpcCheck
    {
        public BaseIdActiveValueCheck(ICheckInput input) : base(input) { }

        private IFOpcUaConsumer Consumer => (IFOpcUaConsumer)Input.BaseData;

        /// <summary>
        /// Compares the two Guid values, so any difference between the active and configured base
        /// ID fires.
        /// </summary>
        protected override bool TriggerCondition() => (Consumer.BaseIdActive != Consumer.BaseId);
        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_Consumer_ParameterValueIsNotValid;

        protected override List<string> MessageParameters => new List<string> { Name, "SafetyBaseIDActive" };
    }

    internal class SafetyProviderLevelValueCheck : FOpcCheck
    {
        public SafetyProviderLevelValueCheck(ICheckInput input) : base(input) { }

        private IFOpcUaConsumer Consumer => (IFOpcUaConsumer)Input.BaseData;

        /// <summary>
        /// Valid levels are 1 to 4 inclusive: 0 and 5 fire, while 1 and 4 pass.
        /// </summary>
        protected override bool TriggerCondition() => Consumer.ProviderLevel < 1 || Consumer.ProviderLevel > 4;
        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_Consumer_ParameterValueIsNotValid;

        protected override List<string> MessageParameters => new List<string> { Name, "SafetyProviderLevel" };
    }
}
