/*
 * Resolves a string argument by its id and returns it as a string.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
  interface IKbArgumentResolver
  {
    string ResolveStringArgument(string argumentId);
  }
}
