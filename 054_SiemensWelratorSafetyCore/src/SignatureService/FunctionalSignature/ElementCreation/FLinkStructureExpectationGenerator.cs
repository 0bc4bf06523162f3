/*
 * Builds functional-signature expectations for one F-link communication. It picks the cover block
 * type from the direction and obtains a cover accessor from the factory. It then integrates UDT
 * member templates into the cover's own code content and cover templates into the FOB code
 * content. Finally, it transforms the cover's code content into functional elements under the
 * parent element. The transformation runs only once per distinct cover, tracked by the injected
 * determiner, so a repeated cover still has its templates integrated but is not transformed again.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class FLinkStructureExpectationGenerator : IFLinkStructureExpectationGenerator
    {
        private readonly IPlainFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
        private readonly IDriverTemplateAccess m_DriverTemplateAccess;
        /// <summary>
        /// Supplies the FOB code content that receives the cover templates.
        /// </summary>
        private readonly ICodeTemplateExtendable m_FobCodeTemplateExtentable;

        private readonly IFLinkCoverTransformNeededDeterminer m_FLinkCoverTransformNeededDeterminer;
        private readonly IFLinkCoverTemplatesIntegrator m_FLinkCoverTemplatesIntegrator;
        

        public FLinkStructureExpectationGenerator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, IDriverTemplateAccess driverTemplateAccess, 
            ICodeTemplateExtendable fobCodeTemplateExtentable, 
            IFLinkCoverTransformNeededDeterminer fLinkCoverTransformNeededDeterminer,
            IFLinkCoverTemplatesIntegrator fLinkCoverTemplatesIntegrator)
        {
            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory
                                                ?? throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
            m_DriverTemplateAccess = driverTemplateAccess ?? throw new ArgumentNullException(nameof(driverTemplateAccess));
            m_FobCodeTemplateExtentable = fobCodeTemplateExtentable ?? throw new ArgumentNullException(nameof(fobCodeTemplateExtentable));
            m_FLinkCoverTransformNeededDeterminer = fLinkCoverTransformNeededDeterminer
                                                    ?? throw new ArgumentNullException(nameof(fLinkCoverTransformNeededDeterminer));
            m_FLinkCoverTemplatesIntegrator = fLinkCoverTemplatesIntegrator
                                                    ?? throw new ArgumentNullException(nameof(fLinkCoverTemplatesIntegrator));
        }

        public void GenerateForFLinkCommunication(IContainerFunctionalElement parentElement, IFCommunication communication,
                                string safetySystemVersion)
        {
            // Any direction other than sending is given the receiving cover block type.
            var coverBlockType = communication.Direction == Direction.Send
                                    ? BlockType.ComCoverSend
                                    : BlockType.ComCoverRec;

            // The accessor is created for target block Cover; its local target block and code
            // content serve as the destination for member templates.
            IFLinkCoverBlockInfoAccessor coverBlockInfoAccessor = m_FunctionalSignatureBlFactory
                                                       .GetFLinkCoverBlockInfoAccessor(m_DriverTemplateAccess, coverBlockType,
                                                                            TargetBlocks.Cover, communication);

            // Member templates must be merged into the cover's local code content before the
            // transformation below reads that content.
            m_FLinkCoverTemplatesIntegrator.IntegrateUdtMembers(coverBlockInfoAccessor.LocalTargetBlock, coverBlockInfoAccessor.LocalCodeContent, coverBlockInfoAccessor, communication);

            // Cover templates go into the FOB's code content rather than the cover's own, and are
            // selected by safety system version.
            m_FLinkCoverTemplatesIntegrator.IntegrateCoverTemplates(m_FobCodeTemplateExtentable.LocalCodeContent, TargetBlocks.FOB, coverBlockInfoAccessor, safetySystemVersion);

            TransformCoverToFunctionalElements(parentElement, coverBlockInfoAccessor);
        }

        private void TransformCoverToFunctionalElements(IContainerFunctionalElement parentElement, IFLinkCoverBlockInfoAccessor coverBlockInfoAccessor)
        {
            // A cover with the same template, UDT name and direction that has already been
            // transformed is skipped entirely.
            if(!m_FLinkCoverTransformNeededDeterminer.CoverAlreadyHandled(coverBlockInfoAccessor))
            {
                // The context registers the same three element types that cover templates receive
                // in their first group, again marking IBlockInfoAccessor as overwritable.
                IEnumerable<IContextElement> context = new List<IContextElement>()
                {
                    ContextElement.CreateContextElement(typeof (IBlockInfoAccessor), coverBlockInfoAccessor, overwritable: true),
                    ContextElement.CreateContextElement(typeof (IFLinkCoverBlockInfoAccessor), coverBlockInfoAccessor),
                    ContextElement.CreateContextElement(typeof (IFCommunication), coverBlockInfoAccessor.GetCommunication()),
                };
                
                m_FunctionalSignatureBlFactory.GetExpectationsToFunctionalElementsTransformer().Transform(parentElement, coverBlockInfoAccessor.LocalCodeContent, context);

                // Marked finished only after Transform returns; if Transform throws, the cover
                // stays unmarked and a later call tries it again.
                m_FLinkCoverTransformNeededDeterminer.CoverFinished(coverBlockInfoAccessor);
            }
        }
    }
}
