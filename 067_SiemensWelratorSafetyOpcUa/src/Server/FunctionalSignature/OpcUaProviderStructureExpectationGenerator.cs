/*
 * Builds the expected structure of one OPC UA provider in the functional signature. For each call
 * it creates a Cover3000 cover accessor and merges the safety data UDT members into the cover's
 * own code content. It then merges the cover templates into the F-OB code template for the
 * Provider target block. Finally it transforms the cover's code content into functional elements
 * below the parent element. The shared determiner skips only that last step for a cover equal to
 * one already finished; both merge steps run on every call.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal class OpcUaProviderStructureExpectationGenerator : IOpcUaProviderStructureExpectationGenerator
  {
    public OpcUaProviderStructureExpectationGenerator(
      IPlainFunctionalSignatureBlFactory plainFunctionalSignatureBlFactory,
      IOpcUaProviderPlainSystemSignatureFactory opcUaFunctionalSignaturePlainFactory,
      IDriverTemplateAccess driverTemplateAccess,
      ICodeTemplateExtendable fobCodeTemplateExtentable,
      IOpcUaProviderCoverTransformNeededDeterminer opcUaProviderCoverTransformNeededDeterminer,
      IOpcUaProviderCoverTemplatesIntegrator opcUaProviderCoverTemplatesIntegrator)
    {
      m_PlainFunctionalSignatureBlFactory = plainFunctionalSignatureBlFactory;
      m_OpcUaFunctionalSignaturePlainFactory = opcUaFunctionalSignaturePlainFactory ?? throw new ArgumentNullException(nameof (opcUaFunctionalSignaturePlainFactory));
      m_DriverTemplateAccess = driverTemplateAccess ?? throw new ArgumentNullException(nameof (driverTemplateAccess));
      m_FobCodeTemplateExtentable = fobCodeTemplateExtentable ?? throw new ArgumentNullException(nameof (fobCodeTemplateExtentable));
      m_OpcUaProviderCoverTransformNeededDeterminer = opcUaProviderCoverTransformNeededDeterminer ?? throw new ArgumentNullException(nameof (opcUaProviderCoverTransformNeededDeterminer));
      m_OpcUaProviderCoverTemplatesIntegrator = opcUaProviderCoverTemplatesIntegrator ?? throw new ArgumentNullException(nameof (opcUaProviderCoverTemplatesIntegrator));
    }

    public void GenerateForOpcUaProvider(IContainerFunctionalElement parentElement, IFOpcUaProvider opcUaProvider, string safetySystemVersion)
    {
      BlockType local = BlockType.Cover3000;
      // The accessor is created for the Cover target block, and its code content comes from that
      // block's template data.
      IOpcUaProviderCoverBlockInfoAccessor coverBlockInfoAccessor = m_OpcUaFunctionalSignaturePlainFactory.GetOpcUaProviderCoverBlockInfoAccessor(m_PlainFunctionalSignatureBlFactory, m_DriverTemplateAccess, local, TargetBlocks.Cover, opcUaProvider);
      // This must run before the transform below, because the transform reads the same
      // LocalCodeContent that this merge extends.
      m_OpcUaProviderCoverTemplatesIntegrator.IntegrateUdtMembers(coverBlockInfoAccessor.LocalTargetBlock, coverBlockInfoAccessor.LocalCodeContent, coverBlockInfoAccessor);
      // The cover templates go into the F-OB's template, not the cover's, and
      // TargetBlocks.Provider selects which mappings apply.
      m_OpcUaProviderCoverTemplatesIntegrator.IntegrateCoverTemplates(m_FobCodeTemplateExtentable.LocalCodeContent, TargetBlocks.Provider, coverBlockInfoAccessor, safetySystemVersion);
      TransformCoverToFunctionalElements(parentElement, coverBlockInfoAccessor);
    }
    
    private void TransformCoverToFunctionalElements(
      IContainerFunctionalElement parentElement,
      IOpcUaProviderCoverBlockInfoAccessor coverBlockInfoAccessor)
    {
      // Checked before any context is built, so a repeated cover adds no functional elements at
      // all.
      if (m_OpcUaProviderCoverTransformNeededDeterminer.CoverAlreadyHandled(coverBlockInfoAccessor))
        return;
      ICollection<IContextElement> contextElements = (ICollection<IContextElement>) new List<IContextElement>()
      {
        // The accessor is registered under both interface types; the second entry passes false as
        // an extra argument.
        ContextElement.CreateContextElement(typeof (IBlockInfoAccessor), (object) coverBlockInfoAccessor),
        ContextElement.CreateContextElement(typeof (IOpcUaProviderCoverBlockInfoAccessor), (object) coverBlockInfoAccessor, false)
      };
      m_PlainFunctionalSignatureBlFactory.GetExpectationsToFunctionalElementsTransformer().Transform(parentElement, coverBlockInfoAccessor.LocalCodeContent, contextElements);
      // Recorded only after Transform returns, so if Transform throws the cover stays unmarked and
      // a later call tries again.
      m_OpcUaProviderCoverTransformNeededDeterminer.CoverFinished(coverBlockInfoAccessor);
    }
    
    private readonly IPlainFunctionalSignatureBlFactory m_PlainFunctionalSignatureBlFactory;
    private readonly IOpcUaProviderPlainSystemSignatureFactory m_OpcUaFunctionalSignaturePlainFactory;
    private readonly IDriverTemplateAccess m_DriverTemplateAccess;
    private readonly ICodeTemplateExtendable m_FobCodeTemplateExtentable;
    private readonly IOpcUaProviderCoverTransformNeededDeterminer m_OpcUaProviderCoverTransformNeededDeterminer;
    private readonly IOpcUaProviderCoverTemplatesIntegrator m_OpcUaProviderCoverTemplatesIntegrator;
  }
}
