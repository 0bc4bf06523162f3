/*
 * Builds module structure expectations for modules whose channels run in a single direction, using
 * one I/O cover and no qualifier conversions. The cover block type depends on whether the module
 * has input channels. All constructor dependencies are handed to the base class unchanged.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class SingleDirectionModuleStructureExpectationGenerator : BaseModuleStructureExpectationGenerator
    {
        public SingleDirectionModuleStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory,
                                                                  IDriverTemplateAccess driverTemplateAccess,
                                                                  ICodeTemplateExtendable fobCodeTemplateExtentable,
                                                                  IIoCoverTransformNeededDeterminer coverTransformNeededDeterminer,
                                                                  IIoCoverTemplatesIntegrator ioCoverTemplatesIntegrator,
                                                                  string safetySystemVersion)
            : base(functionalSignatureBlFactory, driverTemplateAccess, fobCodeTemplateExtentable, coverTransformNeededDeterminer, ioCoverTemplatesIntegrator, safetySystemVersion)
        {
        }

        protected override void InitializeCodeGenerators(IDiverseFModule module)
        {
            // Each call adds exactly one cover accessor for the module.
            CoverBlockInfoAccessors.Add(GetCoverBlockInfoAccessor(module));
        }

        /// <summary>
        /// Returning an empty sequence means no QConvert templates are integrated for this cover.
        /// </summary>
        protected override IEnumerable<QConvertInfo> GetQConvertConvertsForCoverBlockIntegration(IDiverseFModule module)
        {
            // single direction cover has no QConvert
            return Enumerable.Empty<QConvertInfo>();
        }

        private IIoCoverBlockInfoAccessor GetCoverBlockInfoAccessor(IDiverseFModule module)
        {
            // A module with any input channels gets a CoverIn block, otherwise CoverOut, and the
            // accessor always targets TargetBlocks.Cover.
            var ioCoverBlockInfoAccessorType = module.HasInputChannels ? BlockType.CoverIn : BlockType.CoverOut;
            return FunctionalSignatureBlFactory.GetCoverBlockInfoAccessor(DriverTemplateAccess, ioCoverBlockInfoAccessorType, TargetBlocks.Cover, module);
        }
    }
}
