/*
 * Returns the block filter, supported macro type, system concept data block and group rules
 * plugins of a coded system signature extension.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface ICodedSystemSignatureExtension
  {
    ISystemSignatureBlockFilterPlugin GetBlockFilterPlugin();
    ISystemSignatureSupportedMacroTypeProviderPlugin GetSystemSignatureSupportedMacroTypeProviderPlugin();
    ISystemConceptDataBlocksProviderPlugin GetSystemConceptDataBlocksProviderPlugin();
    IGroupRulesProviderPlugin GetGroupRulesProviderPlugin();
  }
}
