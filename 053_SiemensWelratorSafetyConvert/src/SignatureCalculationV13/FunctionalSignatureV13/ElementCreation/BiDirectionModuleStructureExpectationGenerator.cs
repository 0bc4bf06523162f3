/*
 * Builds the expected cover-block code for a module whose data flows both ways. Two cover
 * generators come from the factory: one for the in half (CoverInoutIn, placed in Cover) and one
 * for the out half (CoverInoutOut, placed in CoverSH). Both are registered with the base class and
 * linked to each other as partners. Q conversions for cover integration are looked up with the
 * outgoing direction.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    using System.Collections.Generic;

    using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
    using Siemens.Welrator.Safety.Core.Parser.Structures;
    using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

    internal class BiDirectionModuleStructureExpectationGenerator : BaseModuleStructureExpectationGenerator
    {
        public BiDirectionModuleStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, IFobCodeExpectationGenerator fobCodeExpectationGenerator, ICoverTransformNeededDeterminer coverTransformNeededDeterminer)
            : base(functionalSignatureBlFactory, driverTemplateAccess, fobCodeExpectationGenerator, coverTransformNeededDeterminer)
        {
        }

        protected override void InitializeCodeGenerators(IDiverseFModule module)
        {
            var coverInOut = this.FunctionalSignatureBlFactory.GetCoverBlockCodeExpectationGenerator(
                this.DriverTemplateAccess,
                BlockType.CoverInoutIn,
                TargetBlocks.Cover,
                module);

            this.CoverCodeExpectationGenerators.Add(coverInOut);

            var coverInOutOut = this.FunctionalSignatureBlFactory.GetCoverBlockCodeExpectationGenerator(
                this.DriverTemplateAccess,
                BlockType.CoverInoutOut,
                TargetBlocks.CoverSH,
                module);

            // Both generators must exist before the partner links below are set, since each points
            // at the other. The casts throw unless the factory returns
            // CoverBlockCodeExpectationGenerator instances.
            this.CoverCodeExpectationGenerators.Add(coverInOutOut);

            ////set the partner cover relation
            ((CoverBlockCodeExpectationGenerator)coverInOut).PartnerCover = coverInOutOut as ICoverBlockInfoAccessor;
            ((CoverBlockCodeExpectationGenerator)coverInOutOut).PartnerCover = coverInOut as ICoverBlockInfoAccessor;
        }

        protected override IEnumerable<QConvertInfo> GetQConvertConvertsForCoverBlockIntegration(IDiverseFModule module)
        {
            // The conversion lookup passes BiDirectionOut as the direction for this module.
            return GetQConvertConverts(module, DirectionType.BiDirectionOut);
        }
    }
}
