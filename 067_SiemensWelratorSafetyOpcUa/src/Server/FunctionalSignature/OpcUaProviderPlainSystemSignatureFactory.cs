/*
 * Creates the cover accessors and structure expectation generators for OPC UA providers. Every
 * generator shares one transform-needed determiner, created lazily on first use, so a cover
 * handled by one generator also counts as handled for later ones.
 * ResetCalculationRoundtripRelevantInstances drops that determiner, so the next generator starts
 * with an empty record. Each generator gets its own new templates integrator.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal class OpcUaProviderPlainSystemSignatureFactory : IOpcUaProviderPlainSystemSignatureFactory
  {
    public IOpcUaProviderCoverBlockInfoAccessor GetOpcUaProviderCoverBlockInfoAccessor(
      IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory,
      IDriverTemplateAccess driverTemplateAccess,
      BlockType blockType,
      TargetBlocks targetBlock,
      IFOpcUaProvider opcUaProvider)
    {
      return  new OpcUaProviderCoverBlockInfoAccessor(plainFunctionalSignatureBlFactory, driverTemplateAccess, blockType, targetBlock, opcUaProvider);
    }

    public IOpcUaProviderStructureExpectationGenerator GetOpcUaProviderStructureExpectationGenerator(
      IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory,
      IDriverTemplateAccess driverTemplateAccess,
      ICodeTemplateExtendable fobCodeTemplate)
    {
      // Passes itself as the factory the generator uses to create cover accessors.
      return new OpcUaProviderStructureExpectationGenerator(plainFunctionalSignatureBlFactory, (IOpcUaProviderPlainSystemSignatureFactory) this, driverTemplateAccess, fobCodeTemplate, this.FOpcUaProviderCoverTransformNeededDeterminer, new OpcUaProviderCoverTemplatesIntegrator(driverTemplateAccess));
    }

    public void ResetCalculationRoundtripRelevantInstances()
    {
      // Only clears the field; a new determiner is created when the next generator is requested.
      m_FOpcUaProviderCoverTransformNeededDeterminer = (OpcUaProviderCoverTransformNeededDeterminer) null;
    }
    
    private OpcUaProviderCoverTransformNeededDeterminer m_FOpcUaProviderCoverTransformNeededDeterminer;

    private OpcUaProviderCoverTransformNeededDeterminer FOpcUaProviderCoverTransformNeededDeterminer => m_FOpcUaProviderCoverTransformNeededDeterminer ?? (m_FOpcUaProviderCoverTransformNeededDeterminer = new OpcUaProviderCoverTransformNeededDeterminer());
  }
}
