/*
 * Resolves a field name to a string using a parameter list and an identifier context.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;

   internal interface IParameterResolver
   {
      string Resolve(string fieldName, List<Parameter> parameters, IIdentifierContext context);
   }
}
