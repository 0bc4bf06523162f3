/*
 * One identifier source for parameter types: IsResponsibleFor says which types it serves, and the
 * other members return a numeric identifier or debug text within a context.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface IIdentifierAccessor
   {
      uint GetIdentifierForInstance(ParameterType parameterType, IIdentifierContext context);

      bool IsResponsibleFor(ParameterType parameterType);

      string GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context);
   }
}
