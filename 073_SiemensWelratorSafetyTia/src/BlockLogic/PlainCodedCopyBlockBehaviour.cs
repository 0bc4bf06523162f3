/*
 * Copy behaviour for a plain F block that has an always-copy link to a coded block, applied only
 * when the copy target lies in the compliant domain. It first copies any blocks queued in shared
 * copy storage into the folder of the copied plain block. If the coded block still has no copy, it
 * then copies the blocks a collector gathers for the plain block. Finally it links the copied
 * plain block to the copied coded block and relinks correction data blocks to their copies. The
 * shared storage is cleared only when the method runs to its end.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.BlockLogic.Hook;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    internal class PlainCodedCopyBlockBehaviour : ICopyBehaviour
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;
        /// <summary>
        /// Copy context of the current operation: it maps source core objects to their copies, and
        /// its target parent's context performs the extra copies.
        /// </summary>
        private readonly ICopyContext m_CopyContext;
        private readonly ICodedCopyCollectorFactory m_CodedCopyCollectorFactory;
        private readonly ICodedCorrectionLinkLogic m_CodedCorrectionLinkLogic;

        public PlainCodedCopyBlockBehaviour(IFailsafeObjectFactory failsafeObjectFactory,
                                            IPlainCodedLinkLogic plainCodedLinkLogic,
                                            ICopyContext copyContext,
                                            ICodedCopyCollectorFactory codedCopyCollectorFactory,
                                            ICodedCorrectionLinkLogic codedCorrectionLinkLogic)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_PlainCodedLinkLogic = plainCodedLinkLogic;
            m_CopyContext = copyContext;
            m_CodedCopyCollectorFactory = codedCopyCollectorFactory;
            m_CodedCorrectionLinkLogic = codedCorrectionLinkLogic;
        }

        public void DoCopyActions(ICoreObject sourceObject, ICoreObject targetObject, IClassifier classifier, IFailsafeBasicBlockLogic failsafeBlockLogic)
        {
            // Targets outside the compliant domain get no coded-block handling at all.
            if (classifier.IsInDomain(targetObject.GetTarget()) != ClassifierResult.CompliantInDomain)
            {
                return;
            }

            IFBlock sourcePlainBlock, targetPlainBlock, sourceCodedBlock;
            // Stops unless both objects wrap as F blocks and the source plain block has an
            // always-copy link that resolves to a coded block.
            if (!TryGetFBlocksForCopyProcess(sourceObject, targetObject, out sourcePlainBlock, out targetPlainBlock, out sourceCodedBlock))
            {
                return;
            }

            // Queued blocks are copied first, into the folder of the copied plain block.
            if (!CopyProcessBlockStorage.Instance.IsNullOrEmpty())
            {
                var blocksToCopy = CopyProcessBlockStorage.Instance.GeBlocksToCopy(m_CopyContext);
                CopyCodedAndCorrectionBlocks(targetPlainBlock.Folder, blocksToCopy.ToArray());
            }

            ICoreObject codedCopyCoreObject;
            // The collector runs only if the coded block has no copy yet after the queued copies,
            // so the coded block is not copied twice.
            if (!TryGetCopyOfFBlock(sourceCodedBlock, out codedCopyCoreObject))
            {
                var collectedBlocks = m_CodedCopyCollectorFactory.CreateCopyCollector(sourcePlainBlock).CollectBlocksToCopy();
                CopyCodedAndCorrectionBlocks(targetPlainBlock.Folder, collectedBlocks.ToArray());
            }

            // Precondition: by now the coded block and its correction blocks have copies in the
            // copy context.
            RelinkCodedBlocksToCopiedPlainBlock(sourceCodedBlock, targetPlainBlock);
            // Reached only on this path; the early returns above leave the storage as it was.
            CopyProcessBlockStorage.Instance.Clear();
        }

        private void RelinkCodedBlocksToCopiedPlainBlock(IFBlock sourceCodedBlock, IFBlock targetPlainBlock)
        {
            var targetCodedBlock = GetCopyOfFBlock(sourceCodedBlock);
            m_PlainCodedLinkLogic.AddPlainToCodedAlwaysCopyLink(targetPlainBlock, targetCodedBlock);
            RelinkTargetCorrectionElementForCodedCodeBlocks(sourceCodedBlock, targetCodedBlock);
        }

        private void RelinkTargetCorrectionElementForCodedCodeBlocks(IFBlock sourceCodedBlock, IFBlock targetCodedBlock)
        {
            // Only coded code blocks carry correction elements; other coded blocks keep just the
            // plain-to-coded link.
            var codedCodeBlock = sourceCodedBlock as IFCodeBlock;
            if (codedCodeBlock is null)
            {
                return;
            }

            IReadOnlyList<IFDataBlock> correctionElements;
            if (!m_CodedCorrectionLinkLogic.TryGetLinkedCorrectionElements(codedCodeBlock, out correctionElements))
            {
                return;
            }

            var xDbsToRelink = new List<IFDataBlock>();
            foreach (IFDataBlock db in correctionElements)
            {
                // Each correction data block's copy is looked up in the copy context and linked to
                // the target coded block.
                var copiedXDb = (IFDataBlock)GetCopyOfFBlock(db);
                xDbsToRelink.Add(copiedXDb);
                m_CodedCorrectionLinkLogic.AddLinkToCorrectionElement(targetCodedBlock as IFCodeBlock, copiedXDb);
            }

            // After linking, all copied correction blocks are moved together into the
            // related-blocks folder of the target's CPU.
            targetCodedBlock.FCpu.ProgamBlockFolder.MoveBlocksToFolder(xDbsToRelink, FailsafeProgramFolderType.RelatedBlocks);
        }

        /// <summary>
        /// Looks up the copy without wrapping it, so a missing copy yields false instead of an F
        /// block.
        /// </summary>
        private bool TryGetCopyOfFBlock(IFBlock sourceFBlock, out ICoreObject copiedCoreObject)
        {
            var sourceCodedBlockCoreObject = sourceFBlock.ExtractEncapsulatedCoreObject();
            copiedCoreObject = m_CopyContext.GetCopy(sourceCodedBlockCoreObject);
            return copiedCoreObject != null;
        }

        private IFBlock GetCopyOfFBlock(IFBlock sourceFBlock)
        {
            var sourceCodedBlockCoreObject = sourceFBlock.ExtractEncapsulatedCoreObject();
            var copiedCoreObject = m_CopyContext.GetCopy(sourceCodedBlockCoreObject);
            return m_FailsafeObjectFactory.Create<IFBlock>(copiedCoreObject);
        }

        /// <summary>
        /// The conditions run in order and stop at the first failure, so the link lookups happen
        /// only when both objects wrap as F blocks.
        /// </summary>
        private bool TryGetFBlocksForCopyProcess(ICoreObject sourceObject,
                                                 ICoreObject targetObject,
                                                 out IFBlock sourcePlainBlock,
                                                 out IFBlock targetPlainBlock,
                                                 out IFBlock sourceCodedBlock)
        {
            sourcePlainBlock = null;
            targetPlainBlock = null;
            sourceCodedBlock = null;

            return m_FailsafeObjectFactory.TryCreate<IFBlock>(sourceObject, out sourcePlainBlock)
                && m_FailsafeObjectFactory.TryCreate<IFBlock>(targetObject, out targetPlainBlock)
                && m_PlainCodedLinkLogic.HasAlwaysCopyLinkToCodedBlock(sourcePlainBlock)
                && m_PlainCodedLinkLogic.TryGetAlwaysCopyLinkedCodedBlockCoreObject(sourcePlainBlock, out sourceCodedBlock);
        }

        private void CopyCodedAndCorrectionBlocks(IFolder targetFolder, params IFBlock[] additionalObjectsToCopy)
        {
            // Null or empty lists skip the copy. Otherwise all blocks are copied in one call, as
            // core objects, under the target folder.
            if (additionalObjectsToCopy == null || additionalObjectsToCopy.Length == 0)
            {
                return;
            }

            m_CopyContext.TargetParent.Context.CopyObjects(
                additionalObjectsToCopy.Select(t => t.ExtractEncapsulatedCoreObject()).ToArray(),
                targetFolder.ExtractEncapsulatedCoreObject());
        }
    }
}
