/*
 * Builds the expected code for one safety module by driving a set of cover-block generators and
 * one FOB generator, then turning the cover results into functional elements under a parent.
 * GenerateForModule fixes the order of steps. A subclass first fills
 * CoverCodeExpectationGenerators, and each cover then receives the module's channels plus the
 * qualifier-convert infos for its direction. Next, the FOB generator receives every cover and then
 * its own impacts, and finally each cover not yet handled is transformed. Qualifier-convert infos
 * group the channels that need conversion by their qualifier byte index, numbered in ascending
 * byte order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DataClasses;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using ProfisafeDataType = global::Siemens.Welrator.Safety.Interface.FOM.ProfisafeDataType;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
  internal abstract class BaseModuleStructureExpectationGenerator : IModuleStructureExpectationGenerator
  {
    #region Fields

    private readonly ICoverTransformNeededDeterminer m_CoverTransformNeededDeterminer;

    /// <summary>
    /// Chooses the channels a cover of a given direction handles: single-direction covers take all
    /// channels, while bidirectional covers take only the inputs or only the outputs.
    /// DirectionType.Undefined has no entry, so looking it up throws KeyNotFoundException.
    /// </summary>
    private static readonly IDictionary<DirectionType,
                                         Func<IDiverseFModule, IEnumerable<IDiverseFChannel>>>
      s_ChannelToCoverFilters =
        new Dictionary<DirectionType, Func<IDiverseFModule, IEnumerable<IDiverseFChannel>>>
        {
          { DirectionType.SingleDirectionIn,  m => m.DiverseFChannels },
          { DirectionType.SingleDirectionOut, m => m.DiverseFChannels },
          { DirectionType.BiDirectionIn,      m => m.DiverseFChannels.Where(t => t.ChannelIsInput) },
          { DirectionType.BiDirectionOut,     m => m.DiverseFChannels.Where(t => !t.ChannelIsInput) }
      };

    #endregion Fields
    protected IPlainFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get;  }
    protected IDriverTemplateAccess DriverTemplateAccess { get; }
    private IFobCodeExpectationGenerator FobCodeExpectationGenerator { get; }
    /// <summary>
    /// Filled by InitializeCodeGenerators; every entry must also implement ICoverBlockInfoAccessor,
    /// because the later steps cast to it.
    /// </summary>
    protected IList<ICodeExpectationGenerator> CoverCodeExpectationGenerators { get; } =
      new List<ICodeExpectationGenerator>();

    #region Constructors

    protected BaseModuleStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
                                                       IDriverTemplateAccess driverTemplateAccess,
                                                       IFobCodeExpectationGenerator fobCodeExpectationGenerator,
                                                       ICoverTransformNeededDeterminer coverTransformNeededDeterminer)
    {
      if (functionalSignatureBlFactory == null)
      {
        throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
      }

      if (driverTemplateAccess == null)
      {
        throw new ArgumentNullException(nameof(driverTemplateAccess));
      }

      if (fobCodeExpectationGenerator == null)
      {
        throw new ArgumentNullException(nameof(fobCodeExpectationGenerator));
      }

      FunctionalSignatureBlFactory = functionalSignatureBlFactory;
      DriverTemplateAccess = driverTemplateAccess;
      FobCodeExpectationGenerator = fobCodeExpectationGenerator;
      m_CoverTransformNeededDeterminer = coverTransformNeededDeterminer;
    }

    #endregion Constructors

    #region IExpectationGenerator methods

    public void GenerateForModule(IContainerFunctionalElement parentElement,
                                   IDiverseFModule module)
    {
      // Covers must exist before they receive impacts and before they are handed to the FOB
      // generator, and the transform reads each cover's LocalCodeContent after its impacts are
      // integrated.
      InitializeCodeGenerators(module);
      GenerateForCoverBlocks(module);
      GenerateForFob(module);
      TransformCoverToFunctionalElements(parentElement);
    }

    protected abstract void InitializeCodeGenerators(IDiverseFModule module);

    /// <summary>
    /// Called only from GenerateForFob; its result goes, together with all module channels, to the
    /// FOB generator.
    /// </summary>
    protected abstract IEnumerable<QConvertInfo> GetQConvertConvertsForCoverBlockIntegration(IDiverseFModule module);

    #endregion

    #region Methods

    private void GenerateForFob(IDiverseFModule module)
    {
      // ToList casts every generator before any is handed over, so an entry lacking
      // ICoverBlockInfoAccessor throws InvalidCastException before the FOB generator is touched.
      foreach (var codeGenerator in CoverCodeExpectationGenerators.Cast<ICoverBlockInfoAccessor>()
                                                                  .ToList())
      {
        FobCodeExpectationGenerator.IntegrateCover(codeGenerator);
      }

      FobCodeExpectationGenerator.IntegrateImpacts(module.DiverseFChannels, GetQConvertConvertsForCoverBlockIntegration(module));
    }

    private void GenerateForCoverBlocks(IDiverseFModule module)
    {
      foreach (var codeGenerator in CoverCodeExpectationGenerators)
      {
        codeGenerator
          .IntegrateImpacts(module.DiverseFChannels, GetQConvertConverts(module,
                                                                         ((ICoverBlockInfoAccessor)codeGenerator)
                                                                         .GetDirectionType()));
      }
    }

    /// <summary>
    /// Runs lazily as an iterator, so filtering happens when the caller enumerates, and each
    /// enumeration restarts the index at zero. Example: qualifying channels at byte indices 3, 1
    /// and 3 give byte 1 with index 0 and one channel, then byte 3 with index 1 and two channels.
    /// </summary>
    protected IEnumerable<QConvertInfo> GetQConvertConverts(
      IDiverseFModule
        module, DirectionType directionType)
    {
      var filteredChannels = s_ChannelToCoverFilters[directionType](module)
                             .Where(ChannelNeedsQConvert);
      uint qConvertIndex = 0;
      // Sorting before grouping yields the groups in ascending byte order, since GroupBy keeps the
      // order in which keys first appear.
      foreach (var directionIndex in filteredChannels.OrderBy(t => t.ByteIndexForQualifiersInProfisafeArray)
                                                 .GroupBy(t => t.ByteIndexForQualifiersInProfisafeArray))
      {
        var byteIndex = directionIndex.Key;
        var assignedChannels = directionIndex.ToList();
        yield return new QConvertInfo(byteIndex, assignedChannels, qConvertIndex++, directionType);
      }
    }

    private bool ChannelNeedsQConvert(IDiverseFChannel t)
    {
      // A channel needs conversion only when its module has qualifiers and supports the F-CRC
      // seed, and the channel's PROFIsafe data type is not None.
      return t.DiverseFModule.HasQualifiers 
             && t.DiverseFModule.FCrcSeedSupported 
             && t.ProfisafeDataType != ProfisafeDataType.None;
    }

    private void TransformCoverToFunctionalElements(IContainerFunctionalElement parentElement)
    {
      foreach (var codeGenerator in CoverCodeExpectationGenerators)
      {
        var coverCodeGenerator = (ICoverBlockInfoAccessor)codeGenerator;
        // Covers the determiner reports as handled are skipped, and each newly transformed cover
        // is reported finished so later calls skip it too.
        if (!m_CoverTransformNeededDeterminer.CoverAlreadyHandled(codeGenerator, coverCodeGenerator))
        {
          FunctionalSignatureBlFactory.GetExpectationsToFunctionalElementsTransformer()
                                                 .Transform(parentElement, codeGenerator.LocalCodeContent,
                                                            coverCodeGenerator);
          m_CoverTransformNeededDeterminer.CoverFinished(codeGenerator, coverCodeGenerator);
        }
      }
    }

    #endregion
  }
}
