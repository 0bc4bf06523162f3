/*
 * Defines a plain system signature extension: a hook receiving the extension context when tree
 * creation starts, three plugin getters, and a Try-pattern lookup of an OPC UA feature filter for
 * a plain tree.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface IPlainSystemSignatureExtension
  {
    void OnStartTreeCreation(IFunctionalSignatureExtensionContext functionalSignatureExtensionContext);

    ISystemCodeStructureExpectationGeneratorPlugin GetCodeStructureExpectationGeneratorPlugin();
    IParameterResolverMappingsPlugin GetParameterResolverMappingsPlugin();
    ISystemSignatureIdentifierAccessorPlugin GetSystemSignatureIdentifierAccessorPlugin();
    bool TryGetPlainTreeBasedFeatureFilterForOpcUa(IPlainTree plainTree, out ICodeExpectationFeatureFilter codeExpectationFeatureFilter);
  }
}
