/*
 * Reads and writes directed relations between the block info core objects of two IFBlock
 * instances, one in the plain role and one in the coded role, with an always copy or never copy
 * kind in each direction. Every lookup goes through TryResolveLinkedBlock, which follows a
 * relation from the source block info to the linked block info, then to that info's general source
 * data, and wraps the data through the injected factory as a new IFBlock. Writes call AddLink or
 * RemoveLink on the block info core object returned by GetFBlockInfoCoreObject. Adding a plain to
 * coded never copy link and adding a coded to plain always copy link both first check whether the
 * coded block's coded to plain always copy relation resolves, so that relation gates them. Apart
 * from the factory no state is held, and each call reads the object model again.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Link logic between plain block and coded block
    /// </summary>
    internal class PlainCodedLinkLogic : IPlainCodedLinkLogic
    {
        /// <summary>
        /// Used only to wrap resolved source data into IFBlock objects; the constructor guarantees
        /// it is never null.
        /// </summary>
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public PlainCodedLinkLogic(IFailsafeObjectFactory failsafeObjectFactory)
        {
            if(failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// Try to find linked plain block of coded block.
        /// </summary>
        /// <param name="codedBlock"></param>
        /// <param name="fBlock"></param>
        /// <returns></returns>
        public bool TryGetLinkedPlainBlock(IFBlock codedBlock, out IFBlock fBlock)
        {
            // The never copy relation is tried before the always copy relation, and the first one
            // that fully resolves gives the result, so a coded block that has both yields its
            // never copy target.
            return TryResolveLinkedBlock(codedBlock, GetCodedToPlainRelations(), out fBlock);
        }

        /// <summary>
        /// Try to find linked coded block of plain block.
        /// </summary>
        /// <param name="plainBlock"></param>
        /// <param name="fBlock"></param>
        /// <returns></returns>
        public bool TryGetLinkedCodedBlock(IFBlock plainBlock, out IFBlock fBlock)
        {
            // Uses the same order as the coded to plain lookup: never copy first, then always
            // copy.
            return TryResolveLinkedBlock(plainBlock, GetPlainToCodedRelations(), out fBlock);
        }

        /// <summary>
        /// Adds always copy link between plain block and coded block.
        /// </summary>
        /// <param name="plainBlock"></param>
        /// <param name="codedBlock"></param>
        public void AddPlainToCodedAlwaysCopyLink(IFBlock plainBlock, IFBlock codedBlock)
        {
            if (plainBlock == null)
            {
                throw new ArgumentNullException(nameof(plainBlock));
            }
            if (codedBlock == null)
            {
                throw new ArgumentNullException(nameof(codedBlock));
            }
            var codedBlockCoreObject = GetFBlockInfoCoreObject(codedBlock);
            // The relation is stored on the plain block's info object with the coded block's info
            // object as target, so it is found later through FromPlainToCodedAlwaysCopy from the
            // plain side only.
            GetFBlockInfoCoreObject(plainBlock).AddLink(FBlockInfo.FromPlainToCodedAlwaysCopy,codedBlockCoreObject);
        }

        /// <summary>
        /// Adds a link between plain block and coded block only if there is no forgein always copy link to us
        /// from a different plain block.
        /// </summary>
        /// <remarks>
        /// Ensures that client does not break forgein always copy link accidently.
        /// </remarks>
        public void AddPlainToCodedNeverCopy(IFBlock plainBlock, IFBlock codedBlock)
        {
            if (plainBlock == null)
            {
                throw new ArgumentNullException(nameof(plainBlock));
            }
            if (codedBlock == null)
            {
                throw new ArgumentNullException(nameof(codedBlock));
            }
            // The gate checks whether the coded block's coded to plain always copy relation
            // resolves to any plain block, including this one; if it does, no link is added and
            // the caller gets no signal.
            if (HasAlwaysCopyLinkToPlainBlock(codedBlock) == false)
            {
                GetFBlockInfoCoreObject(plainBlock).AddLink(FBlockInfo.FromPlainToCodedNeverCopy, GetFBlockInfoCoreObject(codedBlock));
            }
        }

        /// <summary>
        /// Replaces a plain to coded always copy link with a never copy link, going through
        /// ChangeLink so the new link is added even when no always copy link existed.
        /// </summary>
        public void ChangePlainToCodedLinkToNeverCopy(IFBlock plainBlock, IFBlock codedBlock)
        {
            if (plainBlock == null)
            {
                throw new ArgumentNullException(nameof(plainBlock));
            }
            if (codedBlock == null)
            {
                throw new ArgumentNullException(nameof(codedBlock));
            }
            ChangeLink(GetFBlockInfoCoreObject(plainBlock), GetFBlockInfoCoreObject(codedBlock), FBlockInfo.FromPlainToCodedAlwaysCopy, FBlockInfo.FromPlainToCodedNeverCopy);
        }

        /// <summary>
        /// Removes always copy link between plain block and coded block.
        /// </summary>
        /// <param name="plainBlock"></param>
        public void RemovePlainToCodedAlwaysCopyLink(FBlockExtensions.IFPlainBlock plainBlock)
        {
            if (plainBlock == null)
            {
                throw new ArgumentNullException(nameof(plainBlock));
            }
            var plainBlockCoreObject = GetFBlockInfoCoreObject(plainBlock.FBlock);
            // The target is not passed in; it is taken from the wrapper's CodedBlock, so the link
            // removed is the one to the coded block that the wrapper reports.
            var codedBlock = plainBlock.CodedBlock.FBlock;
            var codedBlockCoreObject = GetFBlockInfoCoreObject(codedBlock);
            plainBlockCoreObject.RemoveLink(FBlockInfo.FromPlainToCodedAlwaysCopy, codedBlockCoreObject);
        }

        /// <summary>
        /// Mirror of ChangePlainToCodedLinkToNeverCopy: an existing never copy link is removed and
        /// an always copy link is always added.
        /// </summary>
        public void ChangePlainToCodedLinkToAlwaysCopy(IFBlock plainBlock, IFBlock codedBlock)
        {
            if (plainBlock == null)
            {
                throw new ArgumentNullException(nameof(plainBlock));
            }
            if (codedBlock == null)
            {
                throw new ArgumentNullException(nameof(codedBlock));
            }
            ChangeLink(GetFBlockInfoCoreObject(plainBlock), GetFBlockInfoCoreObject(codedBlock), FBlockInfo.FromPlainToCodedNeverCopy, FBlockInfo.FromPlainToCodedAlwaysCopy);
        }


        /// <summary>
        /// Adds always copy link between coded block and plain block.
        /// </summary>
        /// <param name="codedBlock">Coded block</param>
        /// <param name="plainBlock">The plain block.</param>
        public void AddCodedToPlainAlwaysCopyLink(IFBlock codedBlock, IFBlock plainBlock)
        {
            if (codedBlock == null)
            {
                throw new ArgumentNullException(nameof(codedBlock));
            }
            if (plainBlock == null)
            {
                throw new ArgumentNullException(nameof(plainBlock));
            }
            // Unlike AddPlainToCodedNeverCopy, an already resolving always copy relation makes
            // this call throw instead of silently skipping, so a coded block whose relation
            // resolves cannot receive a second one through this method.
            if (HasAlwaysCopyLinkToPlainBlock(codedBlock))
            {
                throw new InvalidOperationException("The code block has already a linked plain block!");
            }
            GetFBlockInfoCoreObject(codedBlock).AddLink(FBlockInfo.FromCodedToPlainAlwaysCopy, GetFBlockInfoCoreObject(plainBlock));
        }

        /// <summary>
        /// Checks that a plain block that should be built has an always copy link to the coded block.
        /// </summary>
        /// <param name="codedBlock">Coded block of plain block which should be built</param>
        /// <returns>True if there is an always copy relation; otherwise false.</returns>
        public bool HasAlwaysCopyLinkToPlainBlock(IFBlock codedBlock)
        {
            // Performs the full resolution, factory call included, and discards the block; a
            // relation whose target is a TRef or lacks non-TRef source data therefore counts as
            // absent, and a block without block info gives false.
            return TryResolveLinkedBlock(codedBlock, new[] { FBlockInfo.FromCodedToPlainAlwaysCopy }, out _);
        }

        /// <summary>
        /// This and the next three checks use the same full resolution with one relation kind each;
        /// each returns true only when the target resolves to a wrapped block.
        /// </summary>
        public bool HasAlwaysCopyLinkToCodedBlock(IFBlock plainBlock)
        {
            return TryResolveLinkedBlock(plainBlock, new[] { FBlockInfo.FromPlainToCodedAlwaysCopy }, out _);
        }

        public bool HasNeverCopyLinkToPlainBlock(IFBlock codedBlock)
        {
            return TryResolveLinkedBlock(codedBlock, new[] { FBlockInfo.FromCodedToPlainNeverCopy }, out _);
        }

        public bool HasNeverCopyLinkToCodedBlock(IFBlock plainBlock)
        {
            return TryResolveLinkedBlock(plainBlock, new[] { FBlockInfo.FromPlainToCodedNeverCopy }, out _);
        }

        /// <summary>
        /// The out value is the IFBlock built by the factory from the linked info's source data,
        /// null when the result is false.
        /// </summary>
        public bool TryGetAlwaysCopyLinkedCodedBlockCoreObject(IFBlock plainBlock, out IFBlock codedBlock)
        {
            return TryResolveLinkedBlock(plainBlock, new[] { FBlockInfo.FromPlainToCodedAlwaysCopy }, out codedBlock);
        }

        public bool TryGetNeverCopyLinkedPlainBlockCoreObject(IFBlock codedBlock, out IFBlock plainBlock)
        {
            return TryResolveLinkedBlock(codedBlock, new[] { FBlockInfo.FromCodedToPlainNeverCopy }, out plainBlock);
        }

        #region private members

        /// <summary>
        /// HasRelation only checks whether the source has any relation of the current kind, not one
        /// to this particular target; the removal is then aimed at the target, and the desired link
        /// is added in every case.
        /// </summary>
        private void ChangeLink(ICoreObject source, ICoreObject target, RelationId current, RelationId desired)
        {
            if (ModelUtilities.HasRelation(source, current))
            {
                source.RemoveLink(current, target);
            }
            source.AddLink(desired, target);
        }

        /// <summary>
        /// The never copy relation is yielded first, and because TryResolveLinkedBlock stops at the
        /// first relation that resolves, this order decides which block is returned when both
        /// exist.
        /// </summary>
        private IEnumerable<RelationId> GetCodedToPlainRelations()
        {
            yield return FBlockInfo.FromCodedToPlainNeverCopy;
            yield return FBlockInfo.FromCodedToPlainAlwaysCopy;
        }

        private IEnumerable<RelationId> GetPlainToCodedRelations()
        {
            yield return FBlockInfo.FromPlainToCodedNeverCopy;
            yield return FBlockInfo.FromPlainToCodedAlwaysCopy;
        }

        private bool TryResolveLinkedBlock(IFBlock sourceBlock, IEnumerable<RelationId> relationIds, out IFBlock linkedFBlock)
        {
            // Cleared first, so every false result leaves the out value null.
            linkedFBlock = null;

            foreach (var relationId in relationIds)
            {
                // HasBlockInfo is tested before GetFBlockInfoCoreObject, so a block without block
                // info yields false for every relation instead of throwing; a TRef at either hop
                // rejects that relation and moves on to the next one.
                if (sourceBlock.HasBlockInfo && GetFBlockInfoCoreObject(sourceBlock).TryGetLinkedObject(relationId, out var linkedFBlockInfo) && !linkedFBlockInfo.IsTRef &&
                    linkedFBlockInfo.TryGetLinkedObject(FBlockInfo.BlockInfoToGeneralBlockSourceData, out var linkedFBlockSourceData) && !linkedFBlockSourceData.IsTRef)
                {
                    // The factory runs only for the first relation whose chain fully resolves, and
                    // the break stops the search even if the factory returns null, in which case
                    // the method returns false.
                    linkedFBlock = m_FailsafeObjectFactory.Create<IFBlock>(linkedFBlockSourceData);
                    break;
                }
            }

            return linkedFBlock != null;
        }

        /// <summary>
        /// Unlike TryResolveLinkedBlock, the public add, change and remove methods call this
        /// without checking HasBlockInfo, so they expect blocks that have block info.
        /// </summary>
        private ICoreObject GetFBlockInfoCoreObject(IFBlock fBlock)
        {
            return fBlock.BlockInfo.ExtractEncapsulatedCoreObject();
        }

        #endregion
    }
}
