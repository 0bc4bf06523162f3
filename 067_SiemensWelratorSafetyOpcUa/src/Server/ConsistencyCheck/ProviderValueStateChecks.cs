/*
 * Value-state checks for provider subnodes, one concrete class per subnode. Each fires when that
 * subnode's value state in Input.ProviderData.Status is neither Default nor Valid. The abstract
 * ProviderSubnodeValueStateCheck supplies the ProviderSubnodeHasInvalidValueState message and the
 * parameters Name and SubnodeName. Each concrete class declares its own private Status accessor
 * because this base provides none. Default and Valid both pass here, while the auto-value checks
 * warn on a Valid value whose property has the Default access state.
 */
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{

   /// <summary>
   /// Checks the value state of the SafetyBaseIDActive subnode through BaseIdActiveValueState.
   /// </summary>
   internal class BaseIDActiveValueStateCheck : ProviderSubnodeValueStateCheck
   {
      public BaseIDActiveValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      protected override bool TriggerCondition()
      {
         // Both inequalities must hold. Default passes, Valid passes, and any third status
         // triggers. The constant is written on the left in the second comparison, which does not
         // change the result.
         return ProviderStatus.BaseIdActiveValueState != OpcUaVariableValueStatus.Default
             && OpcUaVariableValueStatus.Valid != ProviderStatus.BaseIdActiveValueState;
      }

      protected override string SubnodeName { get { return "SafetyBaseIDActive"; } }
   }

   /// <summary>
   /// Checks the value state of SafetyBaseID through BaseIdValueState, using the same two-value
   /// acceptance rule.
   /// </summary>
   internal class BaseIDConfiguredValueStateCheck : ProviderSubnodeValueStateCheck
   {
      public BaseIDConfiguredValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.BaseIdValueState != OpcUaVariableValueStatus.Default
             && OpcUaVariableValueStatus.Valid != ProviderStatus.BaseIdValueState;
      }

      protected override string SubnodeName { get { return "SafetyBaseID"; } }
   }

   /// <summary>
   /// Checks the value state of SafetyProviderDelay. A Valid value here can still produce the
   /// separate auto-value warning when the property access state is Default.
   /// </summary>
   internal class ProviderDelayValueStateCheck : ProviderSubnodeValueStateCheck
   {
      public ProviderDelayValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.ProviderDelayValueState != OpcUaVariableValueStatus.Default
             && OpcUaVariableValueStatus.Valid != ProviderStatus.ProviderDelayValueState;
      }

      protected override string SubnodeName { get { return "SafetyProviderDelay"; } }
   }

   /// <summary>
   /// Checks the value state of SafetyProviderIDActive through ProviderIdActiveValueState.
   /// </summary>
   internal class ProviderIDActiveValueStateCheck : ProviderSubnodeValueStateCheck
   {
      public ProviderIDActiveValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.ProviderIdActiveValueState != OpcUaVariableValueStatus.Default
             && OpcUaVariableValueStatus.Valid != ProviderStatus.ProviderIdActiveValueState;
      }

      protected override string SubnodeName { get { return "SafetyProviderIDActive"; } }
   }

   /// <summary>
   /// Checks the value state of the configured provider ID. The subnode literal is
   /// SafetyProviderIDConfigured, although the Status property is ProviderIdValueState.
   /// </summary>
   internal class ProviderIDConfiguredValueStateCheck : ProviderSubnodeValueStateCheck
   {
      public ProviderIDConfiguredValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.ProviderIdValueState != OpcUaVariableValueStatus.Default
             && OpcUaVariableValueStatus.Valid != ProviderStatus.ProviderIdValueState;
      }

      protected override string SubnodeName { get { return "SafetyProviderIDConfigured"; } }
   }

   /// <summary>
   /// Checks the value state of SafetyProviderLevel through ProviderLevelValueState.
   /// </summary>
   internal class ProviderLevelValueStateCheck : ProviderSubnodeValueStateCheck
   {
      public ProviderLevelValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.ProviderLevelValueState != OpcUaVariableValueStatus.Default
             && OpcUaVariableValueStatus.Valid != ProviderStatus.ProviderLevelValueState;
      }

      protected override string SubnodeName { get { return "SafetyProviderLevel"; } }
   }

   /// <summary>
   /// Checks the value state of SafetyPubSubImplemented through PubSubImplementedValueState.
   /// </summary>
   internal class PubSubImplementedValueStateCheck : ProviderSubnodeValueStateCheck
   {
      public PubSubImplementedValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.PubSubImplementedValueState != OpcUaVariableValueStatus.Default
             && OpcUaVariableValueStatus.Valid != ProviderStatus.PubSubImplementedValueState;
      }

      protected override string SubnodeName { get { return "SafetyPubSubImplemented"; } }
   }

   /// <summary>
   /// Checks the value state of SafetyServerImplemented through ServerImplementedValueState. It
   /// pairs with ServerImplementedAccessCheck, which uses the same subnode literal.
   /// </summary>
   internal class ServerImplementedValueStateCheck : ProviderSubnodeValueStateCheck
   {
      public ServerImplementedValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.ServerImplementedValueState != OpcUaVariableValueStatus.Default
             && OpcUaVariableValueStatus.Valid != ProviderStatus.ServerImplementedValueState;
      }

      protected override string SubnodeName { get { return "SafetyServerImplemented"; } }
   }

   /// <summary>
   /// Checks the value state of SafetyStructureIdentifier through StructureIdentifierValueState.
   /// </summary>
   internal class StructureIdentifierValueStateCheck : ProviderSubnodeValueStateCheck
   {
      public StructureIdentifierValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.StructureIdentifierValueState != OpcUaVariableValueStatus.Default
             && OpcUaVariableValueStatus.Valid != ProviderStatus.StructureIdentifierValueState;
      }

      protected override string SubnodeName { get { return "SafetyStructureIdentifier"; } }
   }

   /// <summary>
   /// Checks the value state of SafetyStructureSignature through StructureSignatureValueState.
   /// </summary>
   internal class StructureSignatureValueStateCheck : ProviderSubnodeValueStateCheck
   {
      public StructureSignatureValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.StructureSignatureValueState != OpcUaVariableValueStatus.Default
             && OpcUaVariableValueStatus.Valid != ProviderStatus.StructureSignatureValueState;
      }

      protected override string SubnodeName { get { return "SafetyStructureSignature"; } }
   }

   /// <summary>
   /// Checks the value state of SafetyStructureSignatureVersion through
   /// StructureSignatureVersionValueState.
   /// </summary>
   internal class StructureSignatureVersionValueStateCheck : ProviderSubnodeValueStateCheck
   {
      public StructureSignatureVersionValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderStatus ProviderStatus
      {
         get
         {
            return Input.ProviderData.Status;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderStatus.StructureSignatureVersionValueState != OpcUaVariableValueStatus.Default
             && OpcUaVariableValueStatus.Valid != ProviderStatus.StructureSignatureVersionValueState;
      }

      protected override string SubnodeName { get { return "SafetyStructureSignatureVersion"; } }
   }


   /// <summary>
   /// Shared base for the value-state checks. Subclasses supply TriggerCondition and SubnodeName,
   /// and this class fixes the message and parameter list.
   /// </summary>
   internal abstract class ProviderSubnodeValueStateCheck : FOpcCheck
   {
      public ProviderSubnodeValueStateCheck(ICheckInput input)
         : base(input)
      {
      }

      /// <summary>
      /// Returns an empty string unless overridden, and every concrete class above overrides it.
      /// </summary>
      protected virtual string SubnodeName { get { return string.Empty; } }

      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_ProviderSubnodeHasInvalidValueState;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            // The parameter order is the check name, then the subnode name, the same as the
            // access-state checks, though the message differs.
            return new List<string>()
            {
               Name,
               SubnodeName,
            };
         }
      }
   }

}
