/*
 * For a plus failsafe CPU, detaches each library failsafe code block from its global context
 * correction block. Each pair is recorded in the storage list the caller passes in, so the
 * relation is kept. Sources older than V173 use the raw core-object relation, while newer ones use
 * the block properties and the coded-correction link logic. IsPreV17 picks the path at every point
 * where the two differ.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common.CoreDataModel.Common;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.ObjectStructures.CorrectionStructures;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Convert.Shared.Tasks;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PreConvert
{
    internal class PreserveLibGctxBlocksTask : BaseConvertTask<PreConvertContext>
    {
        public PreserveLibGctxBlocksTask(IList<LibBlockGctxRelation> gctxRelationStorage, IFailsafeObjectFactory failsafeObjectFactory, IInterfaceCommonFactory interfaceCommonFactory)
        {
            m_GctxRelationStorage = gctxRelationStorage;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_InterfaceCommonFactory = interfaceCommonFactory;
        }

        public override void Run()
        {
            if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
            {
                PreserveLibGctxBlocksOfPlc(Context.FCpu);
            }
        }

        /// <summary>
        /// Compares the source version against V173. The same answer drives the lookup, the filter
        /// and the link removal, so each block takes one path throughout.
        /// </summary>
        private bool IsPreV17 => FromVersion < ConvertFromVersion.V173;

        private void PreserveLibGctxBlocksOfPlc(IFCpu fCpu)
        {
            foreach (var libBlock in GetLibraryCodeBlocksWithGlobalContextCorrectionBlocks(fCpu))
            {
                // The relation is stored before the link is removed, while the correction block
                // can still be reached from the code block.
                var globalContextCorrectionBlock = IsPreV17 ? GetGlobalContextCorrectionBlock(libBlock) : libBlock.GlobalContextCorrectionBlock;
                m_GctxRelationStorage.Add(new LibBlockGctxRelation(fCpu, libBlock.Name, libBlock.BlockNumber, globalContextCorrectionBlock));
                RemoveLibBlockGctxBlockLinks(libBlock, globalContextCorrectionBlock);
            }
        }

        private IFDataBlock GetGlobalContextCorrectionBlock(IFCodeBlock codeBlock)
        {
            // Single throws InvalidOperationException when the code block has more than one such
            // link. The filter has already ensured there is at least one.
            return m_FailsafeObjectFactory.Create<IFDataBlock>(codeBlock.ExtractEncapsulatedCoreObject()
                                                                        .GetLinkedObjects(GeneralBlockSourceData.FromCodedToCorrectionElementsNeverCopy)
                                                                        .ToListAndDispose()
                                                                        .Single());
        }

        private IEnumerable<IFCodeBlock> GetLibraryCodeBlocksWithGlobalContextCorrectionBlocks(IFCpu fCpu)
        {
            // Only library-origin extension blocks whose block is a code block with a correction
            // block pass this query.
            return fCpu.FailsafeProgram.GetAllFExtensionBlocks()
                       .Where(t => t.Origin == BlockOrigin.Library)
                       .Select(t => t.FBlock)
                       .OfType<IFCodeBlock>()
                       .Where(HasGlobalContextCorrectionBlock);
        }

        private void RemoveLibBlockGctxBlockLinks(IFCodeBlock codeBlock, IFDataBlock gctxBlock)
        {
            // Older sources remove the raw relation between the two core objects. Later versions
            // go through the link logic from the interface factory.
            if (IsPreV17)
            {
                var codeBlockCoreObject = codeBlock.ExtractEncapsulatedCoreObject();
                var gctxCoreObject = gctxBlock.ExtractEncapsulatedCoreObject();
                codeBlockCoreObject.RemoveLinksBetween(GeneralBlockSourceData.FromCodedToCorrectionElementsNeverCopy, gctxCoreObject);
            }
            else
            {
                m_InterfaceCommonFactory.CreateCodedCorrectionLinkLogic().RemoveLinkToCorrectionElement(codeBlock, gctxBlock);
            }
        }

        private bool HasGlobalContextCorrectionBlock(IFCodeBlock codeBlock)
        {
            return IsPreV17 ? codeBlock.ExtractEncapsulatedCoreObject().HasLinkedObjects(GeneralBlockSourceData.FromCodedToCorrectionElementsNeverCopy) : codeBlock.HasGlobalContextCorrectionBlock;
        }

        private readonly IList<LibBlockGctxRelation>      m_GctxRelationStorage;
        private readonly IFailsafeObjectFactory           m_FailsafeObjectFactory;
        private readonly IInterfaceCommonFactory          m_InterfaceCommonFactory;
    }
}
