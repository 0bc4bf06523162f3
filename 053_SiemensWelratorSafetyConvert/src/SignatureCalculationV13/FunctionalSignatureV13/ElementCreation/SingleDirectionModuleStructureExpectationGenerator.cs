/*
 * Builds the code expectations for a module that runs in one direction by registering exactly one
 * cover-block generator, whose block type depends on whether the module has input channels. It
 * fills both hooks from the base generator and returns no QConvert entries for cover block
 * integration.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.FunctionTreeUtil;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Modules;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
  internal class SingleDirectionModuleStructureExpectationGenerator : BaseModuleStructureExpectationGenerator
  {
    public SingleDirectionModuleStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, IFobCodeExpectationGenerator fobCodeExpectationGenerator, ICoverTransformNeededDeterminer coverTransformNeededDeterminer) : base(functionalSignatureBlFactory, driverTemplateAccess, fobCodeExpectationGenerator, coverTransformNeededDeterminer) {
    }

    /// <summary>
    /// Each call appends one more generator to the inherited CoverCodeExpectationGenerators
    /// collection; it does not clear earlier entries.
    /// </summary>
    protected override void InitializeCodeGenerators(IDiverseFModule module)
    {
      CoverCodeExpectationGenerators.Add(GetCoverExpectationGenerator(module));
    }

    /// <summary>
    /// Returns an empty sequence on every call, so this generator contributes no QConvert entries.
    /// </summary>
    protected override IEnumerable<QConvertInfo> GetQConvertConvertsForCoverBlockIntegration(IDiverseFModule module) => Enumerable.Empty<QConvertInfo>();

    private ICodeExpectationGenerator GetCoverExpectationGenerator(IDiverseFModule module)
    {
      // A module with input channels gets CoverIn; any other module, including one with no
      // channels, gets CoverOut.
      var coverBlockType = module.HasInputChannels ? BlockType.CoverIn : BlockType.CoverOut;
      return FunctionalSignatureBlFactory.GetCoverBlockCodeExpectationGenerator(DriverTemplateAccess, coverBlockType, TargetBlocks.Cover, module);
    }
  }
}
