/*
 * Defines one check class per provider subnode, each deciding from the consumer's provider status
 * whether that subnode could be accessed. The abstract base fixes the feedback message and builds
 * its two parameters from the check name and a subnode label. A concrete class therefore supplies
 * only a trigger condition and its label. Every trigger reads the status through
 * Input.ConsumerData.OriginStatus when it is evaluated and compares one status value against
 * Success.
 */
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using System.Collections.Generic;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Base for the checks that a provider subnode is readable. Any access state other than exactly
    /// Success (the node found once) triggers the message.
    /// </summary>
    internal abstract class ProviderSubnodeAccessCheck : FOpcCheck
    {
        /// <summary>
        /// Protected: only subclasses can call it, and it passes the input straight to FOpcCheck.
        /// </summary>
        protected ProviderSubnodeAccessCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Read from the input on every access, so a trigger sees whatever status the input holds
        /// at the moment it is evaluated.
        /// </summary>
        protected IProviderStatus ProviderStatus => Input.ConsumerData.OriginStatus;

        /// <summary>
        /// Becomes the second message parameter. Every concrete check in this file overrides it
        /// with its own label.
        /// </summary>
        protected virtual string SubnodeName => string.Empty;

        /// <summary>
        /// Shared by all subclasses here, so the reported checks differ only in the subnode label.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_Consumer_ProviderSubnodeHasInvalidAccessState;

        /// <summary>
        /// The check name comes first and the subnode label second; a new list is built on each
        /// read. For example, ProviderLevelAccessCheck produces { Name, "SafetyProviderLevel" }.
        /// </summary>
        protected override List<string> MessageParameters => new List<string> { Name, SubnodeName };
    }

    internal class ObjectMappingAccessCheck : ProviderSubnodeAccessCheck
    {
        public ObjectMappingAccessCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Compares the mapping status, of type OpcUaMappingStatus, instead of an
        /// OpcUaNodeAccessStatus like the other checks in this file.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.MappingStatus != OpcUaMappingStatus.Success;
        protected override string SubnodeName => "SafetyObjectMapping";
    }

    /// <summary>
    /// Derives from ObjectMappingAccessCheck but overrides both the trigger and the label, so the
    /// mapping status plays no part in it. It fires on the Parameters property state and reports
    /// "Parameters".
    /// </summary>
    internal class ParametersAccessCheck : ObjectMappingAccessCheck
    {
        public ParametersAccessCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition() => ProviderStatus.ParametersPropertyState != OpcUaNodeAccessStatus.Success;
        protected override string SubnodeName => "Parameters";
    }

    internal class ProviderIDConfiguredAccessCheck : ProviderSubnodeAccessCheck
    {
        public ProviderIDConfiguredAccessCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Example: a ProviderIdPropertyState of Success passes, while any other
        /// OpcUaNodeAccessStatus value reports SafetyProviderIDConfigured.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.ProviderIdPropertyState != OpcUaNodeAccessStatus.Success;
        protected override string SubnodeName => "SafetyProviderIDConfigured";
    }

    internal class ProviderIDActiveAccessCheck : ProviderSubnodeAccessCheck
    {
        public ProviderIDActiveAccessCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// Tests the active provider ID property separately from the configured one, so both can be
        /// reported for the same consumer.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.ProviderIdActivePropertyState != OpcUaNodeAccessStatus.Success;
        protected override string SubnodeName => "SafetyProviderIDActive";
    }

    internal class BaseIDConfiguredAccessCheck : ProviderSubnodeAccessCheck
    {
        public BaseIDConfiguredAccessCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// The base ID has a configured and an active property, tested by this class and the next
        /// one respectively.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.BaseIdPropertyState != OpcUaNodeAccessStatus.Success;
        protected override string SubnodeName => "SafetyBaseIDConfigured";
    }

    internal class BaseIDActiveAccessCheck : ProviderSubnodeAccessCheck
    {
        public BaseIDActiveAccessCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition() => ProviderStatus.BaseIdActivePropertyState != OpcUaNodeAccessStatus.Success;
        protected override string SubnodeName => "SafetyBaseIDActive";
    }

    internal class ProviderLevelAccessCheck : ProviderSubnodeAccessCheck
    {
        public ProviderLevelAccessCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition() => ProviderStatus.ProviderLevelPropertyState != OpcUaNodeAccessStatus.Success;
        protected override string SubnodeName => "SafetyProviderLevel";
    }

    internal class StructureSignatureAccessCheck : ProviderSubnodeAccessCheck
    {
        public StructureSignatureAccessCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// The signature, signature version and identifier properties of the structure each get
        /// their own access check with a matching label.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.StructureSignaturePropertyState != OpcUaNodeAccessStatus.Success;
        protected override string SubnodeName => "SafetyStructureSignature";
    }

    internal class StructureSignatureVersionAccessCheck : ProviderSubnodeAccessCheck
    {
        public StructureSignatureVersionAccessCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition() => ProviderStatus.StructureSignatureVersionPropertyState != OpcUaNodeAccessStatus.Success;
        protected override string SubnodeName => "SafetyStructureSignatureVersion";
    }

    internal class StructureIdentifierAccessCheck : ProviderSubnodeAccessCheck
    {
        public StructureIdentifierAccessCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition() => ProviderStatus.StructureIdentifierPropertyState != OpcUaNodeAccessStatus.Success;
        protected override string SubnodeName => "SafetyStructureIdentifier";
    }

    internal class ProviderDelayAccessCheck : ProviderSubnodeAccessCheck
    {
        public ProviderDelayAccessCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition() => ProviderStatus.ProviderDelayPropertyState != OpcUaNodeAccessStatus.Success;
        /// <summary>
        /// The provider delay follows the same rule under the label SafetyProviderDelay.
        /// </summary>
        protected override string SubnodeName => "SafetyProviderDelay";
    }

    internal class ServerImplementedAccessCheck : ProviderSubnodeAccessCheck
    {
        public ServerImplementedAccessCheck(ICheckInput input) : base(input) { }

        protected override bool TriggerCondition() => ProviderStatus.ServerImplementedPropertyState != OpcUaNodeAccessStatus.Success;
        protected override string SubnodeName => "SafetyServerImplemented";
    }

    internal class PubSubImplementedAccessCheck : ProviderSubnodeAccessCheck
    {
        public PubSubImplementedAccessCheck(ICheckInput input) : base(input) { }

        /// <summary>
        /// The PubSubImplemented property state is tested like every other subnode here, under the
        /// label SafetyPubSubImplemented.
        /// </summary>
        protected override bool TriggerCondition() => ProviderStatus.PubSubImplementedPropertyState != OpcUaNodeAccessStatus.Success;
        protected override string SubnodeName => "SafetyPubSubImplemented";
    }
}
