/*
 * Fills one block's code template with channel and qualifier-convert content, as the shared base
 * for concrete generators. The template data is created lazily through the factory from the driver
 * templates, block type, target block and safety system version given at construction, and is then
 * reused. IntegrateImpacts first stores and integrates the qualifier-convert infos. It then
 * integrates the channels, passing itself as the accessor, so the template data can look up each
 * channel's convert info in the list just stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
  internal abstract class BaseCodeExpectationGenerator : ICodeExpectationGenerator, IQConvertInfoAccessor
  {
    #region Fields

    private readonly string m_SafetySystemVersion;

    private readonly IDriverTemplateAccess m_DriverTemplateAccess;
    private IBlockTemplateData m_LocalTemplateData;
    /// <summary>
    /// Set only by IntegrateQConverts and null until IntegrateImpacts has run, so
    /// TryGetQConvertInfoFor must not be called before that.
    /// </summary>
    private IList<QConvertInfo> m_QConvertInfos;

    #endregion Fields

    #region Properties
    private IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }
    protected BlockType LocalBlockType { get; }
    private TargetBlocks LocalTargetBlock { get; }

    /// <summary>
    /// Built through the factory on first access and cached in m_LocalTemplateData, so every later
    /// read, including LocalCodeContent, uses the same template data.
    /// </summary>
    public IBlockTemplateData LocalTemplateData =>
      m_LocalTemplateData ??
      (m_LocalTemplateData =
        FunctionalSignatureBlFactory.GetBlockTemplateData(m_DriverTemplateAccess, LocalBlockType,
                                                          LocalTargetBlock, m_SafetySystemVersion));

    public CodeTemplate LocalCodeContent => LocalTemplateData.LocalCodeContent;
    #endregion

    #region Constructors

    protected BaseCodeExpectationGenerator(
      IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess,
      BlockType blockType,
      TargetBlocks targetBlock, string safetySystemVersion)
    {
      if (functionalSignatureBlFactory == null)
      {
        throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
      }

      if (driverTemplateAccess == null)
      {
        throw new ArgumentNullException(nameof(driverTemplateAccess));
      }

      FunctionalSignatureBlFactory = functionalSignatureBlFactory;
      m_DriverTemplateAccess = driverTemplateAccess;
      LocalBlockType = blockType;
      LocalTargetBlock = targetBlock;
      m_SafetySystemVersion = safetySystemVersion;
    }

    #endregion Constructors

    #region ICodeExpectationGenerator methods

    public void IntegrateImpacts(IEnumerable<IDiverseFChannel> channels,
                                 IEnumerable<QConvertInfo> qualifierConvertInfos)
    {
      // Must run before the channels are integrated, because IntegrateChannels calls back into
      // TryGetQConvertInfoFor, which reads the list stored here.
      IntegrateQConverts(qualifierConvertInfos);
      LocalTemplateData.IntegrateChannels(channels, this);
    }
    #endregion

    #region IQConvertInfoAccessor methods
    public bool TryGetQConvertInfoFor(IDiverseFChannel diverseFChannel, out QConvertInfo qConvertInfo)
    {
      // SingleOrDefault returns null when no info lists the channel and throws
      // InvalidOperationException when more than one does, so a channel may belong to at most one
      // convert info.
      qConvertInfo = m_QConvertInfos.SingleOrDefault(t => t.AssignedChannels.Contains(diverseFChannel));
      return qConvertInfo != null;
    }
    #endregion

    #region Methods
    private void IntegrateQConverts(IEnumerable<QConvertInfo> qualifierConvertInfos)
    {
      // Materialized once so that the same list is both integrated and later searched, without
      // enumerating the caller's sequence twice.
      m_QConvertInfos = qualifierConvertInfos.ToList();
       LocalTemplateData.IntegrateQConverts(m_QConvertInfos);
    }
    #endregion
  }
}
