/*
 * Flags a data member whose UDT does not match the OPC UA non-safety structured data type, but
 * only when no non-safety data placeholder is used. Both private properties read from
 * Input.BaseData, which must be provider or consumer data, or else they throw. TriggerCondition
 * evaluates the placeholder flag first, so an unsupported base data type throws before the UDT
 * test.
 */
using System;
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
   /// <summary>
   /// This check verifies if the data structure of a local data is consistent to the target data structure.
   /// </summary>
   internal class IsNonSafetyUdtIncompatibleToUaStructure : FOpcCheck
   {
      public IsNonSafetyUdtIncompatibleToUaStructure(ICheckInput input) : base(input)
      {
      }

      /// <summary>
      /// Short-circuit order matters: NonSafetyDataType is read only when no placeholder is used
      /// and the member is a UDT, so that getter is skipped otherwise.
      /// </summary>
      protected override bool TriggerCondition() =>
         !IsNonSafetyDataPlaceholderUsed && DataMember.IsUdt &&
         !Input.StructureCheckService.IsValidAsNonSafetyData(DataMember.Udt, NonSafetyDataType);

      private bool IsNonSafetyDataPlaceholderUsed
      {
         get
         {
            // Provider data is tested before consumer data, so an object implementing both reports
            // its provider value.
            if (Input.BaseData is IProviderData providerData)
            {
               return providerData.IsNonSafetyDataPlaceholderUsed;
            }

            if (Input.BaseData is IConsumerData consumerData)
            {
               return consumerData.IsNonSafetyDataPlaceholderUsed;
            }

            // Any other base data type makes the check throw instead of returning a result.
            throw new InvalidOperationException("Can not get IsNonSafetyDataPlaceholderUsed.");
         }
      }

      private OpcUaStructuredDataType NonSafetyDataType
      {
         get
         {
            if (Input.BaseData is IProviderData providerData)
            {
               return providerData.NonSafetyDataType;
            }

            if (Input.BaseData is IConsumerData consumerData)
            {
               return consumerData.NonSafetyDataType;
            }

            throw new InvalidOperationException("Can not get NonSafetyDataType.");
         }
      }

      protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_IsUdtIncompatibleToUaStructure;

      protected override List<string> MessageParameters => new List<string>()
      {
         Input.EndpointType,
         Name,
         Input.Mapping
      };
   }
}
