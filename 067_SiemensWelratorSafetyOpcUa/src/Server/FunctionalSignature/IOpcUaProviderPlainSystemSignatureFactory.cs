/*
 * Builds the per-provider pieces of a plain signature: a cover block info accessor for one block
 * type, target block and provider, and a structure expectation generator bound to a code template.
 * Both take the same plain Bl factory and driver template access.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal interface IOpcUaProviderPlainSystemSignatureFactory
  {
    IOpcUaProviderCoverBlockInfoAccessor GetOpcUaProviderCoverBlockInfoAccessor(IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, BlockType blockType, Core.SignatureService.FunctionalSignature.ElementCreation.TargetBlocks targetBlock, IFOpcUaProvider opcUaProvider);

    IOpcUaProviderStructureExpectationGenerator GetOpcUaProviderStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, ICodeTemplateExtendable fobCodeTemplate);

    /// <summary>
    /// It takes no arguments and returns nothing, so it can only act on state that the factory
    /// holds itself.
    /// </summary>
    void ResetCalculationRoundtripRelevantInstances();
  }
}
