/*
 * Takes a code template and returns one with unused features filtered out.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface ICodeExpectationFeatureFilter
   {
      CodeTemplate FilterByUnusedFeature(CodeTemplate codeTemplate);
   }
}
