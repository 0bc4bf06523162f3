/*
 * Access-state checks for provider subnodes. Each concrete class fires when one subnode's property
 * access state in Input.ProviderData.Status is anything other than OpcUaNodeAccessStatus.Default,
 * and it names that subnode through SubnodeName. The abstract ProviderSubnodeAccessCheck supplies
 * the shared Status accessor, the ProviderSubnodeHasInvalidAccessState message and the parameter
 * list. A further subnode check therefore needs only a TriggerCondition and a SubnodeName
 * override.
 */
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{

   internal class ProviderLevelAccessCheck : ProviderSubnodeAccessCheck
   {
      public ProviderLevelAccessCheck(ICheckInput input)
         : base(input)
      {
      }

      protected override bool TriggerCondition()
      {
         // Default is the only accepted access state, and every other OpcUaNodeAccessStatus value
         // triggers. The auto-value checks use this same Default state as part of their own
         // condition.
         return ProviderStatus.ProviderLevelPropertyState != OpcUaNodeAccessStatus.Default;
      }

      /// <summary>
      /// These literals match the subnode names used by the auto-value and value-state checks, so
      /// the messages for one subnode agree.
      /// </summary>
      protected override string SubnodeName { get { return "SafetyProviderLevel"; } }
   }

   internal class PubSubImplementedAccessCheck : ProviderSubnodeAccessCheck
   {
      public PubSubImplementedAccessCheck(ICheckInput input)
         : base(input)
      {
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.PubSubImplementedPropertyState != OpcUaNodeAccessStatus.Default;
      }

      protected override string SubnodeName { get { return "SafetyPubSubImplemented"; } }
   }

   internal class ServerImplementedAccessCheck : ProviderSubnodeAccessCheck
   {
      public ServerImplementedAccessCheck(ICheckInput input)
         : base(input)
      {
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.ServerImplementedPropertyState != OpcUaNodeAccessStatus.Default;
      }

      protected override string SubnodeName { get { return "SafetyServerImplemented"; } }
   }

   internal class StructureIdentifierAccessCheck : ProviderSubnodeAccessCheck
   {
      public StructureIdentifierAccessCheck(ICheckInput input)
         : base(input)
      {
      }

      protected override bool TriggerCondition()
      {
         // The structure identifier, signature and signature version checks that follow differ
         // only in which Status property they read and which literal they return.
         return ProviderStatus.StructureIdentifierPropertyState != OpcUaNodeAccessStatus.Default;
      }

      protected override string SubnodeName { get { return "SafetyStructureIdentifier"; } }
   }

   internal class StructureSignatureAccessCheck : ProviderSubnodeAccessCheck
   {
      public StructureSignatureAccessCheck(ICheckInput input)
         : base(input)
      {
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.StructureSignaturePropertyState != OpcUaNodeAccessStatus.Default;
      }

      protected override string SubnodeName { get { return "SafetyStructureSignature"; } }
   }

   internal class StructureSignatureVersionAccessCheck : ProviderSubnodeAccessCheck
   {
      public StructureSignatureVersionAccessCheck(ICheckInput input)
         : base(input)
      {
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.StructureSignatureVersionPropertyState != OpcUaNodeAccessStatus.Default;
      }

      protected override string SubnodeName { get { return "SafetyStructureSignatureVersion"; } }
   }


   internal abstract class ProviderSubnodeAccessCheck : FOpcCheck
   {
      protected ProviderSubnodeAccessCheck(ICheckInput input)
         : base(input)
      {
      }

      protected IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      /// <summary>
      /// The base returns an empty string, so a subclass without an override would put an empty
      /// second parameter into its message.
      /// </summary>
      protected virtual string SubnodeName { get { return string.Empty; } }

      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_ProviderSubnodeHasInvalidAccessState;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            // Parameters are the check name followed by the subnode name, in that order.
            return new List<string>()
            {
               Name,
               SubnodeName,
            };
         }
      }
   }

}
