namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Interface.FOM;

   /// <summary>
   /// Adapter for disable safety mode support block
   /// </summary>
   internal interface IDisableSafetyModeDataProvider
   {
      /// <summary>
      /// Whether the runtime group has a support block for disabling safety mode.
      /// </summary>
      bool HasDisableSafetyModeSupportBlock(IFRuntimegroup runtimegroup);

      /// <summary>
      /// Timeout support of runtimegroup
      /// </summary>
      bool IsTimeoutSupported(IFRuntimegroup runtimegroup);

      /// <summary>
      /// Gets the configurated timeout value in hours for timeout support of runtimegroup
      /// </summary>
      uint GetConfiguratedTimeoutValue(IFRuntimegroup runtimegroup);
   }
}
