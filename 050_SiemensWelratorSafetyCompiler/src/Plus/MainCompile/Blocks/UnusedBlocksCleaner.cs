/*
 * Deletes blocks in the program's safety folders that nothing keeps alive, following a
 * mark-then-filter approach. It first marks every block reachable from the roots, which are user
 * plain source blocks and coded code blocks that are either know-how protected or linked to a type
 * library. Reachability follows call references and multi-instance blocks recursively. Next it
 * keeps any block that is used, protected, a cover block, a FOB split, a user plain, a called IDB,
 * marked or linked to a type library. The rest, together with the instance data blocks of any
 * function block among them, is deleted in one factory call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal class UnusedBlocksCleaner : IUnusedBlocksCleaner
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        /// <summary>
        /// Shared between the marking pass and BlockCanBeDeleted; CleanUpUnusedBlocks clears it
        /// first, so each run starts from an empty set.
        /// </summary>
        private readonly HashSet<IOfflineBlockBase> m_VisitedReferencedBlocks = new HashSet<IOfflineBlockBase>();

        public UnusedBlocksCleaner(IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public void CleanUpUnusedBlocks(IFProgram fProgram)
        {
            m_VisitedReferencedBlocks.Clear();
            
            // Materialized up front, so the candidate list is fixed before marking and deletion
            // begin.
            var allSafetyBlocks = AllSafetyFolders(fProgram).SelectMany(t => t.FailsafeBlocks).ToList();
            GetAllReferencedBlocksOfUserAndCodedBlocks(fProgram.GetAllFBlocks());
            var blocksToDelete = allSafetyBlocks.Where(t => BlockCanBeDeleted(t)).ToList();
            AddRelatedInstanceDataBlocks(blocksToDelete);
            m_FailsafeObjectFactory.Delete(blocksToDelete);
        }

        private void GetAllReferencedBlocksOfUserAndCodedBlocks(IEnumerable<IFBlock> allFBlocks)
        {
            foreach (var fBlock in allFBlocks)
            {
                if (IsRelevantCodedBlock(fBlock.FBlockExtension) || IsPlainUserBlock(fBlock.FBlockExtension))
                {
                    HandleReferenceBlocks(fBlock);
                }
            }
        }

        private bool IsRelevantCodedBlock(IFBlockExtension blockExtension)
        {
            var codedBlock = blockExtension as IFCodedBlock;
            return codedBlock != null && IsCodedCodeBlock(codedBlock) && (codedBlock.IsPlainCodeBlockUserKnowHowProtected || HasTypeLibraryConnection(codedBlock.FBlock));
        }
        
        private void HandleReferenceBlocks(IOfflineBlockBase block)
        {
            // HashSet.Add returns false for a block seen before, which stops the recursion on
            // shared or cyclic references.
            if (m_VisitedReferencedBlocks.Add(block))
            {
                // Only code blocks are walked further; data blocks reached through a reference are
                // marked but have no outgoing references followed.
                var codeBlock = block as IFCodeBlock;
                if (codeBlock != null)
                {
                    // Call references are resolved for either the coded or the plain side
                    // depending on this block's role, and interface children that are
                    // multi-instances with an assigned block are added as well.
                    var references = codeBlock.UsedReferences(BlockReferenceType.Call, false).AllFBlocksFor(codeBlock.FBlockExtension is IFCodedBlock).Concat((from t in block.BlockInterface.Children
                        where t.IsMultiInstance && t.HasMultiInstanceBlock
                        select t.MultiInstanceBlock));

                    foreach (var reference in references)
                    {
                        HandleReferenceBlocks(reference);
                    }
                }
            }
        }
        
        private void AddRelatedInstanceDataBlocks(List<IFBlock> blocksToDelete)
        {
            // ToList finishes enumerating blocksToDelete before AddRange changes it; adding while
            // enumerating the same list would throw. These IDBs are added regardless of the checks
            // in BlockCanBeDeleted.
            blocksToDelete.AddRange(CollectInstanceDataBlocks(blocksToDelete).ToList());
        }

        private IEnumerable<IFBlock> CollectInstanceDataBlocks(IEnumerable<IFBlock> invalidCodedBlocks)
        {
            foreach (var functionBlock in invalidCodedBlocks.OfType<IFFunctionBlock>())
            {
                foreach (var instanceDataBlock in functionBlock.InstanceDataBlocks)
                {
                    yield return instanceDataBlock;
                }
            }
        }

        private IEnumerable<IFolder> AllSafetyFolders(IFProgram fProgram)
        {
            return fProgram.FCpu.ProgamBlockFolder.AllSafetyFolders;
        }

        private bool BlockCanBeDeleted(IFBlock fBlock)
        {
            var blockExtension = fBlock.FBlockExtension;
            // Any single keep condition prevents deletion. Example: an unreachable coded FB whose
            // plain is connected to a type library still returns false through
            // HasTypeLibraryConnection.
            if (fBlock.UsedInFProgram || IsCodedBlockUserKnowHowProtected(blockExtension)
                || IsValidCoverBlock(blockExtension) || IsFobSplit(blockExtension) || IsPlainUserBlock(blockExtension) || IsUsedInstanceDataBlock(fBlock)
                || m_VisitedReferencedBlocks.Contains(fBlock) || HasTypeLibraryConnection(fBlock))
            {
                return false;
            }
            return true;
        }
        
        private bool IsValidCoverBlock(IFBlockExtension blockExtension)
        {
            // Any block flagged as a cover block is kept.
            return blockExtension.IsCoverBlock;
        }

        private bool IsCodedBlockUserKnowHowProtected(IFBlockExtension blockExtension)
        {
            var codedBlock = blockExtension as IFCodedBlock;
            return codedBlock != null && codedBlock.IsPlainCodeBlockUserKnowHowProtected;
        }
        
        private bool HasTypeLibraryConnection(IFBlock fBlock)
        {
            var codedBlock = fBlock.FBlockExtension as IFCodedBlock;
            // True only when the coded has a plain that is a code block and that plain's type
            // library connection reports connected.
            return codedBlock != null && codedBlock.HasPlainBlock && codedBlock.PlainBlock.FBlock is IFCodeBlock && ((IFCodeBlock) codedBlock.PlainBlock.FBlock).TypeLibraryConnection.IsConnected;
        }
        
        private bool IsFobSplit(IFBlockExtension blockExtension)
        {
            return blockExtension.Group == BlockGroup.FobSplit;
        }

        private bool IsUsedInstanceDataBlock(IFBlock fBlock)
        {
            var idb = fBlock as IFInstanceDataBlock;
            // An instance data block with a caller is kept even when it sits in a safety folder
            // and was not marked.
            return idb != null && idb.HasCaller;
        }

        private bool IsPlainUserBlock(IFBlockExtension blockExtension)
        {
            return blockExtension is IFPlainSourceBlock && blockExtension.Origin == BlockOrigin.User;
        }

        private bool IsCodedCodeBlock(IFBlockExtension fBlockExtension)
        {
            // Requires both the coded role and a code block, so coded data blocks never act as
            // roots for the marking pass.
            return fBlockExtension.Role == BlockMainRole.Coded && fBlockExtension.FBlock is IFCodeBlock;
        }
    }
}
