/*
 * Sets up a bidirectional module as two linked covers: an in-direction cover aimed at the Cover
 * target and an out-direction cover aimed at the shadow CoverSH target. Each cover points at the
 * other as its partner. Only output-direction channels feed QConvert data into the FOB.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class BiDirectionModuleStructureExpectationGenerator : BaseModuleStructureExpectationGenerator
    {
        public BiDirectionModuleStructureExpectationGenerator(
            IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IDriverTemplateAccess driverTemplateAccess,
            ICodeTemplateExtendable fobCodeTemplateExtentable,
            IIoCoverTransformNeededDeterminer coverTransformNeededDeterminer,
            IIoCoverTemplatesIntegrator ioCoverTemplatesIntegrator,
            string safetySystemversion) : base(functionalSignatureBlFactory, driverTemplateAccess,
            fobCodeTemplateExtentable, coverTransformNeededDeterminer, ioCoverTemplatesIntegrator, safetySystemversion)
        {
        }

        /// <summary>
        /// Adds the own cover first, so the base class loops handle it before the shadow cover.
        /// Both partner links are set only after both covers exist. The casts throw
        /// InvalidCastException if the factory returns another IIoCoverBlockInfoAccessor
        /// implementation.
        /// </summary>
        protected override void InitializeCodeGenerators(IDiverseFModule module)
        {
            var ownCover = FunctionalSignatureBlFactory.GetCoverBlockInfoAccessor(
                DriverTemplateAccess,
                BlockType.CoverInoutIn,
                TargetBlocks.Cover, module);

            CoverBlockInfoAccessors.Add(ownCover);

            var shadowCover = FunctionalSignatureBlFactory.GetCoverBlockInfoAccessor(
                DriverTemplateAccess,
                BlockType.CoverInoutOut,
                TargetBlocks.CoverSH, module);

            CoverBlockInfoAccessors.Add(shadowCover);

            ((IoCoverBlockInfoAccessor)ownCover).PartnerCover = shadowCover;
            ((IoCoverBlockInfoAccessor)shadowCover).PartnerCover = ownCover;
        }

        protected override System.Collections.Generic.IEnumerable<QConvertInfo>
            GetQConvertConvertsForCoverBlockIntegration(IDiverseFModule module)
        {
            // Passes BiDirectionOut, so the FOB gets only non-input channels needing a QConvert,
            // while each cover still gets its own direction's channels.
            return GetQConvertConverts(module, DirectionType.BiDirectionOut);
        }
    }
}
