/*
 * Describes one OPC UA provider's cover block to the functional signature code. The base accessor
 * receives the block type and target block, plus the safety system version read from the
 * provider's F-CPU program settings. The constructor then loads the matching block template data
 * once, and the cover's code content is read from that data. The name comes from the provider's
 * schema, the identifier name from its instance, and the direction is always output.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.BlockTemplateDatas;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal class OpcUaProviderCoverBlockInfoAccessor : BaseBlockInfoAccessor, IOpcUaProviderCoverBlockInfoAccessor, IBaseOpcUaCoverBlockInfoAccessor, IBlockInfoAccessor
  {
    public OpcUaProviderCoverBlockInfoAccessor(
      IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
      IDriverTemplateAccess driverTemplateAccess,
      BlockType blockType,
      TargetBlocks targetBlock,
      IFOpcUaProvider opcUaProvider)
      : base(functionalSignatureBlFactory, driverTemplateAccess, blockType, targetBlock, opcUaProvider.FCpu.FProgramSettings.SafetySystemVersion)
    {
      m_OpcUaProvider = opcUaProvider ?? throw new ArgumentNullException(nameof (opcUaProvider));
      // Relies on the factory, template access, block type, target block and version set by the
      // base constructor; the data is fetched once and reused by LocalCodeContent.
      LocalTemplateData = FunctionalSignatureBlFactory.GetBlockTemplateData(m_DriverTemplateAccess, LocalBlockType, LocalTargetBlock, m_SafetySystemVersion);
    }

    public IBlockTemplateData LocalTemplateData { get; }

    public override CodeTemplate LocalCodeContent => LocalTemplateData.LocalCodeContent;

    /// <summary>
    /// The schema name is returned here, while GetIdentifierName below returns the instance name,
    /// so the two can differ.
    /// </summary>
    public override string GetName() => m_OpcUaProvider.Schema.Name;

    public override BlockType GetBlockType() => LocalBlockType;

    public DirectionType GetDirectionType() => DirectionType.Output;

    public IFOpcUaProvider GetOpcUaProvider() => m_OpcUaProvider;

    public string GetIdentifierName() => m_OpcUaProvider.Instance.Name;

    private readonly IFOpcUaProvider m_OpcUaProvider;
  }
}
