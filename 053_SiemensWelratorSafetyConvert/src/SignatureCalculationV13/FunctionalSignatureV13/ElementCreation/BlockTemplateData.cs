/*
 * Holds one block's code template and merges smaller templates from the driver template store into
 * it. The target template is loaded on first access as the first template named for the block type
 * and target block. Covers, channels and qualifier converts are integrated the same way. The code
 * looks up the source block's template mappings, fetches each mapping's source template, attaches
 * the cover, channel or convert info to its first group, and integrates it into the mapping's
 * target group of the local template. Channel mappings are filtered by direction, channel block
 * type and safety system version; cover and convert mappings are filtered only by direction and
 * target block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
  internal class BlockTemplateData : IBlockTemplateData
  {
    #region Static Fields

    /// <summary>
    /// Public lookup from block type to the direction its mappings use; the FOB block maps to
    /// Undefined.
    /// </summary>
    public static readonly IDictionary<BlockType, DirectionType> BlockType2DirectionType =
      new Dictionary<BlockType, DirectionType>
      {
        { BlockType.CoverIn, DirectionType.SingleDirectionIn },
        { BlockType.CoverOut, DirectionType.SingleDirectionOut },
        { BlockType.CoverInoutIn, DirectionType.BiDirectionIn },
        { BlockType.CoverInoutOut, DirectionType.BiDirectionOut },
        { BlockType.FOB, DirectionType.Undefined }
      };

    /// <summary>
    /// Used as an ordered list of predicate and direction pairs and never looked up by key. Exactly
    /// one predicate holds for any channel: inputs split on whether the module also has outputs,
    /// and outputs on whether it also has inputs, so enumeration order cannot change the result.
    /// Example: an input channel on a module that also has outputs gives BiDirectionIn.
    /// </summary>
    private static readonly IDictionary<Predicate<IDiverseFChannel>, DirectionType> s_Channel2DirectionType =
      new Dictionary<Predicate<IDiverseFChannel>, DirectionType>
      {
        {
          c => c.ChannelIsInput && !c.DiverseFModule.HasOutputChannels,
          DirectionType.SingleDirectionIn
        },
        {
          c => c.ChannelIsInput && c.DiverseFModule.HasOutputChannels,
          DirectionType.BiDirectionIn
        },
        {
          c => !c.ChannelIsInput && !c.DiverseFModule.HasInputChannels,
          DirectionType.SingleDirectionOut
        },
        {
          c => !c.ChannelIsInput && c.DiverseFModule.HasInputChannels,
          DirectionType.BiDirectionOut
        }
      };

    #endregion Static Fields

    #region Fields

    private readonly string m_SafetySystemVersion;

    private IChannelBlockResolver m_ChannelBlockResolver;
    private CodeTemplate m_Template;

    #endregion Fields

    #region Properties
    private IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }

    /// <summary>
    /// Created through the factory on first use and then reused for every channel lookup.
    /// </summary>
    private IChannelBlockResolver ChannelBlockResolver =>
      m_ChannelBlockResolver ??
      (m_ChannelBlockResolver = FunctionalSignatureBlFactory.GetChannelBlockResolver());

    private IDriverTemplateAccess DriverTemplateAccess { get; }
    public BlockType LocalBlockType { get; }
    public TargetBlocks LocalTargetBlock { get; }

    /// <summary>
    /// Loaded lazily, and every integration writes into this one cached template.
    /// </summary>
    public CodeTemplate LocalCodeContent
    {
      get
      {
        if (m_Template == null)
        {
          InitializeBlockTemplate();
        }

        return m_Template;
      }
    }

    #endregion Properties

    #region Constructors

    public BlockTemplateData(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
                              IDriverTemplateAccess driverTemplateAccess, BlockType blockType,
                              TargetBlocks targetBlock, string safetySystemVersion)
    {
      m_SafetySystemVersion = safetySystemVersion;
      if (functionalSignatureBlFactory == null)
      {
        throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
      }

      if (driverTemplateAccess == null)
      {
        throw new ArgumentNullException(nameof(driverTemplateAccess));
      }

      FunctionalSignatureBlFactory = functionalSignatureBlFactory;
      DriverTemplateAccess = driverTemplateAccess;
      LocalBlockType = blockType;
      LocalTargetBlock = targetBlock;
    }

    #endregion Constructors

    #region IBlockTemplateData Methods

    public void IntegrateCover(ICoverBlockInfoAccessor cover)
    {
      IntegrateCoverTemplates(cover);
    }

    /// <summary>
    /// The accessor supplies each channel's qualifier-convert info, so the convert infos must
    /// already be available to it when this runs.
    /// </summary>
    public void IntegrateChannels(IEnumerable<IDiverseFChannel> channels,
                                  IQConvertInfoAccessor qConvertInfoAccessor)
    {
      foreach (var channel in channels)
      {
        IntegrateChannelTemplates(channel, qConvertInfoAccessor);
      }
    }

    public void IntegrateQConverts(IEnumerable<QConvertInfo> qualifierConvertInfos)
    {
      foreach (var qualifierConvertInfo in qualifierConvertInfos)
      {
        IntegrateQConvertTemplate(qualifierConvertInfo);
      }
    }

    #endregion

    #region Methods

    private void InitializeBlockTemplate()
    {
      var blockTemplate = DriverTemplateAccess.GetBlockByType(LocalBlockType);
      var templateNames = DriverTemplateAccess.GetTemplateNamesForTargetBlock(blockTemplate, LocalTargetBlock);
      // First throws InvalidOperationException when no template name exists for the block and
      // target block; m_Template then stays null, so the next access tries again.
      m_Template = DriverTemplateAccess.GetTemplateByName(blockTemplate, templateNames
                                                                           .First());
    }

    private void IntegrateChannelTemplates(IDiverseFChannel channel, IQConvertInfoAccessor qConvertInfoAccessor)
    {
      foreach (var templateMapping in GetChannelCodeTemplateMappings(channel))
      {
        IntegrateTemplateMapping(templateMapping, channel, qConvertInfoAccessor);
      }
    }

    private void IntegrateTemplateMapping(TemplateMapping templateMapping,
                                          IDiverseFChannel channel,
                                          IQConvertInfoAccessor qConvertInfoAccessor)
    {
      // The source template comes from the channel's own block, resolved by name, not from the
      // local block.
      var channelBlockTemplate = GetChannelBlockTemplate(channel);
      var template = DriverTemplateAccess.GetTemplateByName(channelBlockTemplate, templateMapping.SourceTemplate);
      // Only the first group of the fetched template receives the channel, and a convert info is
      // attached only when the accessor finds one for this channel.
      template.Groups.First()
              .SetChannel(channel);
      if (qConvertInfoAccessor.TryGetQConvertInfoFor(channel, out var qConvertInfo))
      {
        template.Groups.First()
                .SetQConvertInfo(qConvertInfo);
      }

      // Channel and convert templates are integrated with reverse search set, while cover
      // templates use the default of false.
      IntegrateTemplate(template, templateMapping.TargetGroup, true);
    }

    private void IntegrateQConvertTemplate(QConvertInfo qualifierConvertInfo)
    {
      foreach (var templateMapping in GetQConvertTemplateMappings(qualifierConvertInfo))
      {
        IntegrateTemplateMapping(templateMapping, qualifierConvertInfo);
      }
    }

    private void IntegrateTemplateMapping(TemplateMapping templateMapping,
                                          QConvertInfo qualifierConvertInfo)
    {
      var qConvertBlockTemplate = GetQConvertBlockTemplate();
      var template = DriverTemplateAccess.GetTemplateByName(qConvertBlockTemplate, templateMapping.SourceTemplate);
      template.Groups.First().SetQConvertInfo(qualifierConvertInfo);

      IntegrateTemplate(template, templateMapping.TargetGroup, true);
    }

    private void IntegrateTemplate(CodeTemplate template, TargetGroup targetGroup, bool reverseSearch = false)
    {
      // Reading LocalCodeContent here loads the local template first if it is not yet loaded.
      LocalCodeContent.Integrate(template, targetGroup, reverseSearch);
    }

    private IEnumerable<TemplateMapping> GetChannelCodeTemplateMappings(IDiverseFChannel channel)
    {
      var channelBlockTemplate = GetChannelBlockTemplate(channel);
      var directionType = DetermineDirectionType(channel);
      var criteria = DetermineChannelCriteria(channel);
      // Unlike cover and convert mappings, channel mappings also pass the channel's block type as
      // criteria, together with the safety system version.
      return DriverTemplateAccess.GetTemplateMappings(channelBlockTemplate, directionType, LocalTargetBlock, criteria, m_SafetySystemVersion);
    }

    private IEnumerable<TemplateMapping> GetQConvertTemplateMappings(
      QConvertInfo qualifierConvertInfo)
    {
      var qConvertBlockTemplate = GetQConvertBlockTemplate();
      var directionType = qualifierConvertInfo.DirectionType;
      // The direction comes from the convert info itself rather than from the channel predicates.
      return DriverTemplateAccess.GetTemplateMappings(qConvertBlockTemplate,
                                               directionType, LocalTargetBlock, string.Empty, string.Empty);
    }

    private BlockTemplate GetChannelBlockTemplate(IDiverseFChannel channel)
    {
      var name = ChannelBlockResolver.GetChannelBlockName(channel);
      return DriverTemplateAccess.GetChannelBlockByName(name);
    }

    private string DetermineChannelCriteria(IDiverseFChannel channel)
    {
      return ChannelBlockResolver.GetChannelBlockType(channel);
    }

    private DirectionType DetermineDirectionType(IDiverseFChannel channel)
    {
      // First would throw InvalidOperationException if no predicate matched, which the exhaustive
      // predicates rule out.
      return s_Channel2DirectionType.First(t => t.Key(channel))
                                    .Value;
    }

    private void IntegrateCoverTemplates(ICoverBlockInfoAccessor cover)
    {
      foreach (var templateMapping in GetTemplateMappings(cover))
      {
        IntegrateTemplateMapping(templateMapping, cover);
      }
    }

    private void IntegrateTemplateMapping(TemplateMapping templateMapping, ICoverBlockInfoAccessor cover)
    {
      var blockTemplate = GetBlockTemplate(cover);
      var template = DriverTemplateAccess.GetTemplateByName(blockTemplate, templateMapping.SourceTemplate);
      template.Groups.First()
              .SetCover(cover);
      IntegrateTemplate(template, templateMapping.TargetGroup);
    }

    private IEnumerable<TemplateMapping> GetTemplateMappings(ICoverBlockInfoAccessor cover)
    {
      var blockTemplate = GetBlockTemplate(cover);
      // The cover supplies both its block type, which selects the source block, and its direction
      // type.
      return DriverTemplateAccess.GetTemplateMappings(blockTemplate, cover.GetDirectionType(),
                                               LocalTargetBlock, string.Empty, string.Empty);
    }

    private BlockTemplate GetBlockTemplate(ICoverBlockInfoAccessor cover)
    {
      return DriverTemplateAccess.GetBlockByType(cover.GetBlockType());
    }
    private BlockTemplate GetQConvertBlockTemplate()
    {
      // All qualifier-convert templates come from the single QConvert block.
      return DriverTemplateAccess.GetBlockByType(BlockType.QConvert);
    }

    #endregion Methods
  }
}
