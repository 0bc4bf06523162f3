using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Server;

namespace Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck
{
   /// <summary>
   /// Checks if the cpu hardware is compatible to OPC UA.
   /// </summary>
   internal class InvalidCpuFamilyCheck : FOpcCheck
   {
      /// <summary>
      /// Initializes an instance.
      /// </summary>
      public InvalidCpuFamilyCheck(ICheckInput input) : base(input)
      {
      }

      /// <summary>
      /// Runs check
      /// </summary>
      /// <returns>
      /// Instance of OpcUaFeedbackResult
      /// </returns>
      public override OpcUaFeedbackResult Run()
      {
         // Any status that contains the cpu-family flag fails this check, even when other flags
         // are set as well.
         if (Input.FCpu.FOpcUaFeatureStatus().HasFlag(FeatureStatus.NotSupportedByCpuFamily))
         {
            return OpcUaFeedbackResult.From(FailedCheckState, FeedbackMeta);
         }

         return OpcUaFeedbackResult.Ok;
      }

      /// <summary>
      /// Returns the feedback meta
      /// </summary>
      protected override OpcUaFeedbackMeta FeedbackMeta
      {
         get
         {
            return OpcUaFeedbackMeta.From(ServiceId, 
               OpcFeedbackMessage.S7FOPC_CpuFamilyIsInvalid.ToString(), 
               GetLocationNavigator(FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(FCpu), FCpu), 
               FCpu.Name, FCpu.TypeInformation.TargetFamily);
         }
      }
   }

   /// <summary>
   /// Checks if the firmware version is compatible to OPC UA.
   /// </summary>
   internal class InvalidFirmwareVersionCheck : FOpcCheck
   {
      /// <summary>
      /// Initializes an instance.
      /// </summary>
      public InvalidFirmwareVersionCheck(ICheckInput input) : base(input)
      {
      }

      /// <summary>
      /// Runs check
      /// </summary>
      /// <returns>
      /// Instance of OpcUaFeedbackResult
      /// </returns>
      public override OpcUaFeedbackResult Run()
      {
         // A cpu without a firmware version never fails here, so the FirmwareVersion read in
         // FeedbackMeta only happens when a version exists.
         if (FCpu.TypeInformation.HasFirmwareVersion && FCpu.FOpcUaFeatureStatus().HasFlag(FeatureStatus.NotSupportedByFirmwareVersion))
         {
            return OpcUaFeedbackResult.From(FailedCheckState, FeedbackMeta);
         }

         return OpcUaFeedbackResult.Ok;
      }

      /// <summary>
      /// Returns the feedback meta
      /// </summary>
      protected override OpcUaFeedbackMeta FeedbackMeta
      {
         get
         {
            return OpcUaFeedbackMeta.From(ServiceId, 
               OpcFeedbackMessage.S7FOPC_FirmwareVersionIsInvalid.ToString(), 
               GetLocationNavigator(FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(FCpu), FCpu), FCpu.Name, FCpu.TypeInformation.FirmwareVersion.ToString());
         }
      }
   }

   /// <summary>
   /// Checks if the safety system version is compatible to OPC UA
   /// </summary>
   internal class InvalidSafetySystemVersionCheck : FOpcCheck
   {
      /// <summary>
      /// Initializes an instance.
      /// </summary>
      public InvalidSafetySystemVersionCheck(ICheckInput input) : base(input)
      {
      }

      /// <summary>
      /// Runs check
      /// </summary>
      /// <returns>
      /// Instance of OpcUaFeedbackResult
      /// </returns>
      public override OpcUaFeedbackResult Run()
      {
         // The FProgramSettings guard keeps the SafetySystemVersion read in FeedbackMeta away from
         // cpus without program settings.
         if (FCpu.HasFProgramSettings && FCpu.FOpcUaFeatureStatus().HasFlag(FeatureStatus.NotSupportedBySafetySystemVersion))
         {
            return OpcUaFeedbackResult.From(FailedCheckState, FeedbackMeta);
         }

         return OpcUaFeedbackResult.Ok;
      }

      /// <summary>
      /// Returns the feedback meta
      /// </summary>
      protected override OpcUaFeedbackMeta FeedbackMeta
      {
         get
         {
            return OpcUaFeedbackMeta.From(ServiceId, 
               OpcFeedbackMessage.S7FOPC_SafetySystemVersionIsInvalid.ToString(), 
               GetLocationNavigator(FeedbackEditorDefinitionFactory.CreateSAEDefinition(FCpu, FailsafeLeaf.CPUProperties), FCpu),
               FCpu.Name, FCpu.FProgramSettings.SafetySystemVersion);
         }
      }
   }
   
   /// <summary>
   /// This check verifies if the fail-safe client object of an Opc UA communication is resolvable from the client model structure.
   /// </summary>
   /// <remarks>This check is used in the "CheckFailSafeObjectChange" callback (background check).</remarks>
   internal class InvalidConsumerModelCheck : FOpcCheck
   {
      public InvalidConsumerModelCheck(ICheckInput input) : base(input)
      {
      }

      public override OpcUaFeedbackResult Run()
      {
         // A cpu without an encapsulated core object is not checked and passes.
         var directConsumer = FCpu?.ExtractEncapsulatedCoreObject();
         if (directConsumer != null &&
             !Input.ClientModel.TryResolveObjectLinks(directConsumer))
         {
            return OpcUaFeedbackResult.From(FailedCheckState, FeedbackMeta);
         }

         return OpcUaFeedbackResult.Ok;
      }

      protected override OpcUaFeedbackMeta FeedbackMeta => OpcUaFeedbackMeta.From(ServiceId,
         OpcFeedbackMessage.S7FOPC_ClientCannotResolveObjectLinks.ToString(),
         GetLocationNavigator(
            FeedbackEditorDefinitionFactory.CreateSAEDefinition(FCpu, FailsafeLeaf.CPUProperties), FCpu), FCpu.Name);
   }
}
