/*
 * Defines one check per provider subnode, testing the value state that the consumer's provider
 * status reports for that subnode. The abstract base reads the status through
 * Input.ConsumerData.OriginStatus, fixes the invalid-value-state message, and passes the check
 * name and a subnode label as parameters. Each subclass fires when its value state is neither None
 * nor Good, so a state of None passes just as Good does.
 */
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    internal abstract class ProviderSubnodeValueStateCheck : FOpcCheck
    {
        /// <summary>
        /// Public, but the class is abstract, so only subclasses can run it.
        /// </summary>
        public ProviderSubnodeValueStateCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Evaluated again on every access instead of being stored, so triggers see the status the
        /// input holds at evaluation time.
        /// </summary>
        protected IProviderStatus ProviderStatus => Input.ConsumerData.OriginStatus;

        /// <summary>
        /// Every subclass shown overrides this label, which becomes the second message parameter.
        /// </summary>
        protected virtual string SubnodeName => string.Empty;

        /// <summary>
        /// This message differs from the one the access checks use. The same subnode can therefore
        /// appear once for its access state and once for its value state.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ProviderSubnodeHasInvalidValueState;

        /// <summary>
        /// The check name comes first and the label second, the same order the access checks use.
        /// </summary>
        protected override List<string> MessageParameters => new List<string> { Name, SubnodeName };
    }

    internal class ProviderIDConfiguredValueStateCheck : ProviderSubnodeValueStateCheck
    {
        public ProviderIDConfiguredValueStateCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Example: a ProviderIdValueState of None or Good passes, while any other
        /// OpcUaVariableValueStatus value reports SafetyProviderIDConfigured.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.ProviderIdValueState != OpcUaVariableValueStatus.None
                                                  && ProviderStatus.ProviderIdValueState != OpcUaVariableValueStatus.Good;

        protected override string SubnodeName => "SafetyProviderIDConfigured";
    }

    internal class ProviderIDActiveValueStateCheck : ProviderSubnodeValueStateCheck
    {
        public ProviderIDActiveValueStateCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Tests the active provider ID's value state independently of the configured one, so
        /// either or both may be reported.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.ProviderIdActiveValueState != OpcUaVariableValueStatus.None
                                                  && ProviderStatus.ProviderIdActiveValueState != OpcUaVariableValueStatus.Good;

        protected override string SubnodeName => "SafetyProviderIDActive";
    }

    internal class BaseIDConfiguredValueStateCheck : ProviderSubnodeValueStateCheck
    {
        public BaseIDConfiguredValueStateCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Applies the same None-or-Good exemption to the value state of the configured base ID.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.BaseIdValueState != OpcUaVariableValueStatus.None
                                                  && ProviderStatus.BaseIdValueState != OpcUaVariableValueStatus.Good;

        /// <summary>
        /// This label is "SafetyBaseIDConfigured", as the access check for the same property
        /// reports, so the two messages name this node the same way.
        /// </summary>
        protected override string SubnodeName => "SafetyBaseIDConfigured";
    }

    internal class BaseIDActiveValueStateCheck : ProviderSubnodeValueStateCheck
    {
        public BaseIDActiveValueStateCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Tests the active base ID's value state, reported under SafetyBaseIDActive when it fails.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.BaseIdActiveValueState != OpcUaVariableValueStatus.None
                                                  && ProviderStatus.BaseIdActiveValueState != OpcUaVariableValueStatus.Good;

        protected override string SubnodeName => "SafetyBaseIDActive";
    }

    internal class ProviderLevelValueStateCheck : ProviderSubnodeValueStateCheck
    {
        public ProviderLevelValueStateCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// A ProviderLevelValueState other than None or Good reports SafetyProviderLevel, the label
        /// the matching access check also uses.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.ProviderLevelValueState != OpcUaVariableValueStatus.None
                                                  && ProviderStatus.ProviderLevelValueState != OpcUaVariableValueStatus.Good;

        protected override string SubnodeName => "SafetyProviderLevel";
    }

    internal class StructureSignatureValueStateCheck : ProviderSubnodeValueStateCheck
    {
        public StructureSignatureValueStateCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// The structure signature, its version and the structure identifier each have their own
        /// value-state check with a matching label.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.StructureSignatureValueState != OpcUaVariableValueStatus.None
                                                  && ProviderStatus.StructureSignatureValueState != OpcUaVariableValueStatus.Good;

        protected override string SubnodeName => "SafetyStructureSignature";
    }

    internal class StructureSignatureVersionValueStateCheck : ProviderSubnodeValueStateCheck
    {
        public StructureSignatureVersionValueStateCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition() => ProviderStatus.StructureSignatureVersionValueState != OpcUaVariableValueStatus.None
                                                  && ProviderStatus.StructureSignatureVersionValueState != OpcUaVariableValueStatus.Good;

        protected override string SubnodeName => "SafetyStructureSignatureVersion";
    }

    internal class StructureIdentifierValueStateCheck : ProviderSubnodeValueStateCheck
    {
        public StructureIdentifierValueStateCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition() => ProviderStatus.StructureIdentifierValueState != OpcUaVariableValueStatus.None
                                                  && ProviderStatus.StructureIdentifierValueState != OpcUaVariableValueStatus.Good;

        protected override string SubnodeName => "SafetyStructureIdentifier";
    }

    internal class ProviderDelayValueStateCheck : ProviderSubnodeValueStateCheck
    {
        public ProviderDelayValueStateCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// The provider delay's value state follows the same two-value exemption.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.ProviderDelayValueState != OpcUaVariableValueStatus.None
                                                  && ProviderStatus.ProviderDelayValueState != OpcUaVariableValueStatus.Good;

        protected override string SubnodeName => "SafetyProviderDelay";
    }

    internal class ServerImplementedValueStateCheck : ProviderSubnodeValueStateCheck
    {
        public ServerImplementedValueStateCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Only the value state of ServerImplemented is tested here. Its value is tested by other
        /// checks that the factory builds.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.ServerImplementedValueState != OpcUaVariableValueStatus.None
                                                  && ProviderStatus.ServerImplementedValueState != OpcUaVariableValueStatus.Good;

        protected override string SubnodeName => "SafetyServerImplemented";
    }

    internal class PubSubImplementedValueStateCheck : ProviderSubnodeValueStateCheck
    {
        public PubSubImplementedValueStateCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Likewise, only the value state of PubSubImplemented is tested here.
        /// PubSubImplementedValueCheck and PubSubImplementedAutoValueCheck are built separately in
        /// the factory.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.PubSubImplementedValueState != OpcUaVariableValueStatus.None
                                                  && ProviderStatus.PubSubImplementedValueState != OpcUaVariableValueStatus.Good;

        protected override string SubnodeName => "SafetyPubSubImplemented";
    }
}
