namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface IIdentifierDetermination
   {
      /// <summary>
      /// Gets a parameter determined by ParameterType
      /// </summary>
      uint GetIdentifier(ParameterType parameterType, IIdentifierContext context);

      /// <summary>
      /// Gets Debug Info for ParameterType
      /// </summary>
      string[] GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context);

      /// <summary>
      /// Get the name of the identifier
      /// </summary>
      string GetIdentifierName(ParameterType parameterType, IIdentifierContext context);
   }
}
