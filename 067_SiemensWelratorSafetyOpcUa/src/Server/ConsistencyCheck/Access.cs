/*
 * Defines seven node-set access checks, each derived from ProviderSubnodeAccessCheck and
 * overriding only two members. TriggerCondition reads one status field of the inherited
 * ProviderStatus and returns true whenever that field is anything other than Success. SubnodeName
 * returns the fixed name of the subnode the check is about. Six of the checks compare an
 * OpcUaNodeAccessStatus. ObjectMappingAccessCheck compares an OpcUaMappingStatus instead.
 * ServerCheckFactory.GetNodeSetChecks creates all seven, using the same check input for each.
 */
using OpcUa.Itf.Interfaces.ProductExtension;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
   internal class BaseIDActiveAccessCheck : ProviderSubnodeAccessCheck
   {
      /// <summary>
      /// The input is passed unchanged to the base, and ProviderStatus, which the trigger
      /// conditions read, is inherited from it.
      /// </summary>
      public BaseIDActiveAccessCheck(ICheckInput input) : base(input) { }

      protected override bool TriggerCondition()
      {
         // The comparison is against Success only, so every other value of the enum, not just one
         // particular failure, makes the check fire.
         return ProviderStatus.BaseIdActivePropertyState != global::OpcUa.Itf.Interfaces.PublicDomainObjects.OpcUaNodeAccessStatus.Success;
      }

      protected override string SubnodeName
      {
         get
         {
            // The string is a literal with no shared constant, so any other place that expects
            // this subnode name has to be kept in step by hand.
            return "SafetyBaseIDActive";
         }
      }
   }

   internal class BaseIDConfiguredAccessCheck : ProviderSubnodeAccessCheck
   {
      public BaseIDConfiguredAccessCheck(ICheckInput input) : base(input) { }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.BaseIdPropertyState != global::OpcUa.Itf.Interfaces.PublicDomainObjects.OpcUaNodeAccessStatus.Success;
      }

      protected override string SubnodeName
      {
         get
         {
            return "SafetyBaseIDConfigured";
         }
      }
   }

   internal class ObjectMappingAccessCheck : ProviderSubnodeAccessCheck
   {
      public ObjectMappingAccessCheck(ICheckInput input) : base(input) { }

      protected override bool TriggerCondition()
      {
         // Unlike its siblings, this check tests the provider's mapping status rather than the
         // access state of a single property.
         return ProviderStatus.MappingStatus != global::OpcUa.Itf.Interfaces.PublicDomainObjects.OpcUaMappingStatus.Success;
      }

      protected override string SubnodeName
      {
         get
         {
            return "SafetyObjectMapping";
         }
      }
   }

   internal class ParametersAccessCheck : ProviderSubnodeAccessCheck
   {
      public ParametersAccessCheck(ICheckInput input) : base(input) { }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.ParametersPropertyState != global::OpcUa.Itf.Interfaces.PublicDomainObjects.OpcUaNodeAccessStatus.Success;
      }

      protected override string SubnodeName
      {
         get
         {
            // This is the only one of the seven names without the Safety prefix.
            return "Parameters";
         }
      }
   }

   internal class ProviderDelayAccessCheck : ProviderSubnodeAccessCheck
   {
      public ProviderDelayAccessCheck(ICheckInput input) : base(input) { }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.ProviderDelayPropertyState != global::OpcUa.Itf.Interfaces.PublicDomainObjects.OpcUaNodeAccessStatus.Success;
      }

      protected override string SubnodeName
      {
         get
         {
            return "SafetyProviderDelay";
         }
      }
   }

   internal class ProviderIDActiveAccessCheck : ProviderSubnodeAccessCheck
   {
      public ProviderIDActiveAccessCheck(ICheckInput input) : base(input) { }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.ProviderIdActivePropertyState != global::OpcUa.Itf.Interfaces.PublicDomainObjects.OpcUaNodeAccessStatus.Success;
      }

      protected override string SubnodeName
      {
         get
         {
            return "SafetyProviderIDActive";
         }
      }
   }

   internal class ProviderIDConfiguredAccessCheck : ProviderSubnodeAccessCheck
   {
      public ProviderIDConfiguredAccessCheck(ICheckInput input) : base(input) { }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.ProviderIdPropertyState != global::OpcUa.Itf.Interfaces.PublicDomainObjects.OpcUaNodeAccessStatus.Success;
      }

      protected override string SubnodeName
      {
         get
         {
            return "SafetyProviderIDConfigured";
         }
      }
   }
}
