/*
 * Defines consistency checks over a provider's configuration. Each check is a subclass of
 * FOpcCheck that supplies three things: a TriggerCondition computed from the check input, a fixed
 * OpcFeedbackMessage, and the strings used as message parameters. Some checks cast Input.BaseData
 * to IProviderData, some read Input.ProviderData or its Status, and the two mapping checks ask
 * Input.StructureCheckService about DataMember. The four auto-value checks override
 * FailedCheckState to WARNING, while the rest keep the inherited state. No check stores state of
 * its own, so every property is recomputed on each access.
 */
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{

   /// <summary>
   /// Fires when the provider's SafetyDataType reports IsAbstract, and names only the check in the
   /// message.
   /// </summary>
   internal class SafetyDataTypeIsNotAbstractCheck : FOpcCheck
   {
      public SafetyDataTypeIsNotAbstractCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderData ProviderData
      {
         get
         {
            // The explicit cast throws InvalidCastException when BaseData is not an IProviderData,
            // so this check suits only inputs whose BaseData implements that interface.
            return (IProviderData)Input.BaseData;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderData.SafetyDataType.IsAbstract;
      }

      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_SafetyDataIsAbstract;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            // A new single-element list is built on every read, so callers may change it without
            // affecting later reads.
            return new List<string>()
            {
               Name,
            };
         }
      }
   }

   /// <summary>
   /// Fires when IsNonSafetyDataPlaceholderUsed is false. For the same input, exactly one of this
   /// check and NonSafetyDataPlaceholderHasMappingCheck has a true condition, because they test
   /// opposite values of the same flag.
   /// </summary>
   internal class NonSafetyDataCustomTypeHasNoMappingCheck : FOpcCheck
   {
      public NonSafetyDataCustomTypeHasNoMappingCheck(ICheckInput input)
         : base(input)
      {
      }

      protected override bool TriggerCondition()
      {
         return !Input.ProviderData.IsNonSafetyDataPlaceholderUsed;
      }

      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_NonSafetyDataCustomTypeConfiguredAndNoMappingExists;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            return new List<string>()
            {
               Name,
            };
         }
      }
   }

   /// <summary>
   /// Mirror of NonSafetyDataCustomTypeHasNoMappingCheck: it fires when
   /// IsNonSafetyDataPlaceholderUsed is true and reports a different message for that case.
   /// </summary>
   internal class NonSafetyDataPlaceholderHasMappingCheck : FOpcCheck
   {
      public NonSafetyDataPlaceholderHasMappingCheck(ICheckInput input)
         : base(input)
      {
      }

      protected override bool TriggerCondition()
      {
         return Input.ProviderData.IsNonSafetyDataPlaceholderUsed;
      }

      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_NonSafetyDataPlaceholderConfiguredAndMappingExists;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            return new List<string>()
            {
               Name,
            };
         }
      }
   }

   /// <summary>
   /// Fires only when the data member is a Udt and the structure check service rejects that Udt as
   /// output signals. A member that is not a Udt never triggers this check.
   /// </summary>
   internal class OutputSignalsIsMappedToMatchingUdtCheck : FOpcCheck
   {
      public OutputSignalsIsMappedToMatchingUdtCheck(ICheckInput input)
         : base(input)
      {
      }

      protected override bool TriggerCondition()
      {
         // The && short-circuits, so DataMember.Udt is read only after IsUdt has returned true.
         return DataMember.IsUdt && !Input.StructureCheckService.IsUdtValidAsOutputSignals(DataMember.Udt);
      }

      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_IsLocalDataInvalidAsTargetData;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            // The parameter order is endpoint type, check name, then mapping.
            // IdIsMappedToMatchingTypeCheck uses the same message with the same order.
            return new List<string>()
            {
               Input.EndpointType,
               Name,
               Input.Mapping,
            };
         }
      }
   }

   /// <summary>
   /// Fires when the SafetyProviderDelay property has the Default access state and its value state
   /// is Valid, and reports it with the ParameterValueIsAutogenerated message.
   /// </summary>
   internal class ProviderDelayAutoValueCheck : FOpcCheck
   {
      public ProviderDelayAutoValueCheck(ICheckInput input)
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
         return ProviderStatus.ProviderDelayPropertyState == OpcUaNodeAccessStatus.Default &&
                ProviderStatus.ProviderDelayValueState == OpcUaVariableValueStatus.Valid;
      }

      /// <summary>
      /// This check, like the other auto-value checks, lowers its failed state to WARNING instead
      /// of keeping the inherited state.
      /// </summary>
      public override OpcUaCheckState FailedCheckState { get { return OpcUaCheckState.WARNING; } }
      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_ParameterValueIsAutogenerated;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            // The second parameter is the literal subnode name. The same literal appears in the
            // value-state check for this subnode, so a rename has to change both.
            return new List<string>()
            {
               Name,
               "SafetyProviderDelay"
            };
         }
      }
   }

   /// <summary>
   /// Same pattern as ProviderDelayAutoValueCheck, but it reads the ProviderIdActive property and
   /// value states of Status.
   /// </summary>
   internal class ProviderIdActiveAutoValueCheck : FOpcCheck
   {
      public ProviderIdActiveAutoValueCheck(ICheckInput input)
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
         return ProviderStatus.ProviderIdActivePropertyState == OpcUaNodeAccessStatus.Default &&
                ProviderStatus.ProviderIdActiveValueState == OpcUaVariableValueStatus.Valid;
      }

      public override OpcUaCheckState FailedCheckState { get { return OpcUaCheckState.WARNING; } }
      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_ParameterValueIsAutogenerated;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            return new List<string>()
            {
               Name,
               "SafetyProviderIDActive"
            };
         }
      }
   }

   /// <summary>
   /// Fires whenever the active provider ID differs from the configured one. For example,
   /// ProviderId 5 with ProviderIdActive 0 triggers, while 5 and 5 pass.
   /// </summary>
   internal class ProviderIdActiveValueCheck : FOpcCheck
   {
      public ProviderIdActiveValueCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderData ProviderData
      {
         get
         {
            return (IProviderData)Input.BaseData;
         }
      }

      protected override bool TriggerCondition()
      {
         return ProviderData.ProviderIdActive != ProviderData.ProviderId;
      }

      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_ParameterValueIsNotValid;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            return new List<string>()
            {
               Name,
               "SafetyProviderIDActive",
            };
         }
      }
   }

   /// <summary>
   /// Auto-value warning for the configured provider ID, built from ProviderIdPropertyState and
   /// ProviderIdValueState.
   /// </summary>
   internal class ProviderIDConfiguredAutoValueCheck : FOpcCheck
   {
      public ProviderIDConfiguredAutoValueCheck(ICheckInput input)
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
         return ProviderStatus.ProviderIdPropertyState == OpcUaNodeAccessStatus.Default &&
                ProviderStatus.ProviderIdValueState == OpcUaVariableValueStatus.Valid;
      }

      public override OpcUaCheckState FailedCheckState { get { return OpcUaCheckState.WARNING; } }
      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_ParameterValueIsAutogenerated;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            return new List<string>()
            {
               Name,
               "SafetyProviderIDConfigured"
            };
         }
      }
   }

   /// <summary>
   /// Both parts must hold to fire. A nonzero ProviderId passes, and so does a zero ProviderId when
   /// the object mapping has a SafetyProviderId entry.
   /// </summary>
   internal class ProviderIdConfiguredValueCheck : FOpcCheck
   {
      public ProviderIdConfiguredValueCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderData ProviderData
      {
         get
         {
            return (IProviderData)Input.BaseData;
         }
      }

      protected override bool TriggerCondition()
      {
         return
            ProviderData.ProviderId == 0 &&       // If the provider ID is configured as zero
            !ProviderData.ObjectMapping.HasSafetyProviderId; // No map entry for the safety provider ID exists
      }

      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_ParameterValueIsNotValid;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            return new List<string>()
            {
               Name,
               "SafetyProviderIDConfigured",
            };
         }
      }
   }

   /// <summary>
   /// Fires when the structure check service rejects DataMember as a provider ID mapping. Unlike
   /// the output-signals check there is no IsUdt guard, so every data member is tested.
   /// </summary>
   internal class IdIsMappedToMatchingTypeCheck : FOpcCheck
   {
      public IdIsMappedToMatchingTypeCheck(ICheckInput input)
         : base(input)
      {
      }

      protected override bool TriggerCondition()
      {
         return !Input.StructureCheckService.IsValidAsProviderIdMapping(DataMember);
      }

      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_IsLocalDataInvalidAsTargetData;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            return new List<string>()
            {
               Input.EndpointType,
               Name,
               Input.Mapping,
            };
         }
      }
   }

   /// <summary>
   /// Auto-value warning for SafetyProviderLevel: it fires on Default access state together with a
   /// Valid value state.
   /// </summary>
   internal class SafetyProviderLevelAutoValueCheck : FOpcCheck
   {
      public SafetyProviderLevelAutoValueCheck(ICheckInput input)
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
         return ProviderStatus.ProviderLevelPropertyState == OpcUaNodeAccessStatus.Default &&
                ProviderStatus.ProviderLevelValueState == OpcUaVariableValueStatus.Valid;
      }

      public override OpcUaCheckState FailedCheckState { get { return OpcUaCheckState.WARNING; } }
      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_ParameterValueIsAutogenerated;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            return new List<string>()
            {
               Name,
               "SafetyProviderLevel",
            };
         }
      }
   }

   /// <summary>
   /// Reads ProviderLevel from the IProviderData cast of BaseData, so the same cast rule as the
   /// other BaseData checks applies.
   /// </summary>
   internal class SafetyProviderLevelValueCheck : FOpcCheck
   {
      public SafetyProviderLevelValueCheck(ICheckInput input)
         : base(input)
      {
      }

      private IProviderData ProviderData
      {
         get
         {
            return (IProviderData)Input.BaseData;
         }
      }

      protected override bool TriggerCondition()
      {
         // Only the value 3 passes. Any other level, such as 1, 2 or 4, makes the check fire.
         return ProviderData.ProviderLevel != 3;
      }

      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_ParameterValueIsNotValid;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            return new List<string>()
            {
               Name,
               "SafetyProviderLevel",
            };
         }
      }
   }

   /// <summary>
   /// Auto-value warning for SafetyPubSubImplemented, following the same Default-access and
   /// Valid-value pattern as the other auto-value checks.
   /// </summary>
   internal class PubSubImplementedAutoValueCheck : FOpcCheck
   {
      public PubSubImplementedAutoValueCheck(ICheckInput input)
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
         return ProviderStatus.PubSubImplementedPropertyState == OpcUaNodeAccessStatus.Default &&
                ProviderStatus.PubSubImplementedValueState == OpcUaVariableValueStatus.Valid;
      }

      public override OpcUaCheckState FailedCheckState { get { return OpcUaCheckState.WARNING; } }
      protected override OpcFeedbackMessage FeedbackMessage
      {
         get
         {
            return OpcFeedbackMessage.S7FOPC_ParameterValueIsAutogenerated;
         }
      }

      protected override List<string> MessageParameters
      {
         get
         {
            return new List<string>()
            {
               Name,
               "SafetyPubSubImplemented",
            };
         }
      }
   }

}
