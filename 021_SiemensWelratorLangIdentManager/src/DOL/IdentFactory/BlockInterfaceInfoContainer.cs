/*
 * Builds new block interface info idents for a code block operand, or reuses existing ones.
 * CreateBlockInterfaceInfo first rejects three inputs, each with its own evaluation and a null
 * ident: a null operand, an operand whose ident manager has a different external context object,
 * and a block class that the block subsystem refuses. It then scans the ident manager's existing
 * interface infos for one with the same operand ref id, creation id, block class and parameter
 * list. On a hit it only adds the cross-reference location to that info; otherwise it fills
 * temporary data and asks the block subsystem to create a new info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    internal class BlockInterfaceInfoContainer
    {
        private readonly Workflow.IdentManager m_IdentManager;

        public BlockInterfaceInfoContainer(Workflow.IdentManager identManager)
        {
            m_IdentManager = identManager;
        }

        public IBlockInterfaceInfoCreationResult CreateBlockInterfaceInfo(
            CrossRefLocation crossReference,
            ICodeBlockOperand codeBlockIdent,
            IEnumerable<IBlockParameterInfo> blockParameterInfos,
            BlockClass codeBlockType,
            long creationId)
        {
            if (codeBlockIdent == null)
            {
                return new BlockInterfaceInfoCreationResult(BlockInterfaceCreationEvaluation.NoCodeBlockIdentAvailable, null);
            }

            // object.Equals treats two null context objects as equal and otherwise uses the
            // context object's own Equals, so an operand from another context is refused before
            // any lookup or creation happens.
            if (object.Equals(m_IdentManager.ExternalContext.ContextObject, codeBlockIdent.IdentManager.ExternalContext.ContextObject) == false)
            {
                return new BlockInterfaceInfoCreationResult(BlockInterfaceCreationEvaluation.DifferentIdentManagerSelected,
                    null);
            }

            if (m_IdentManager.MyIdentFactory.BlockSubsystem.VerifyCodeBlockType(codeBlockType) == false)
            {
                return new BlockInterfaceInfoCreationResult(BlockInterfaceCreationEvaluation.NotBlockInterface, null);
            }

            // The caller's list is reused when it already is a List, so for a new info the
            // caller's own List instance can end up attached as its parameter list.
            List<IBlockParameterInfo> blockParameterInfoList = blockParameterInfos as List<IBlockParameterInfo> ?? blockParameterInfos.ToList();

            IBlockInterfaceInfo blockInterfaceInfo = LookForExistingBlockInterfaceInfo(codeBlockIdent, codeBlockType, creationId, blockParameterInfoList);

            if (blockInterfaceInfo != null)
            {
                // A match counts as success, and the result carries the existing ident, not a new
                // object.
                return HandleFoundBlockInterfaceInfoWithMatchingParameters(crossReference, blockInterfaceInfo);
            }

            blockInterfaceInfo = CreateNewBlockInterfaceInfo(crossReference, codeBlockIdent, blockParameterInfoList, codeBlockType, creationId);

            return new BlockInterfaceInfoCreationResult(BlockInterfaceCreationEvaluation.Success, blockInterfaceInfo);
        }

        /// <summary>
        /// Returns the first existing info whose operand ref id, creation id and block class equal
        /// the request and whose parameters match in order. It returns null when the ident manager
        /// supplies no enumeration or when nothing matches.
        /// </summary>
        private IBlockInterfaceInfo LookForExistingBlockInterfaceInfo(ICodeBlockOperand codeBlockIdent, BlockClass codeBlockType, long creationId,
            IList<IBlockParameterInfo> blockParameterInfos)
        {
            IEnumerable<IIdent> enumerableForFindBlockInterfaceInfo = m_IdentManager.GetEnumeratorForFindBlockInterfaceInfo(false);

            if (enumerableForFindBlockInterfaceInfo == null)
            {
                return null;
            }

            // Cast throws if the enumeration yields anything other than a BlockInterfaceInfo. The
            // cheap equality checks run before the parameter comparison, so parameters are only
            // compared for candidates that already agree on id and class.
            return enumerableForFindBlockInterfaceInfo.Cast<BlockInterfaceInfo>()
                .FirstOrDefault(
                    ident =>
                        (ident.TypeOperandRefId == codeBlockIdent.RefId) &&
                        ident.CreationId == creationId &&
                        ident.BlockType == codeBlockType &&
                        ParametersDoesMatch(ident, blockParameterInfos));
        }

        private static IBlockInterfaceInfoCreationResult HandleFoundBlockInterfaceInfoWithMatchingParameters(CrossRefLocation crossReference,
            IBlockInterfaceInfo blockInterfaceInfo)
        {
            blockInterfaceInfo.AddLocation(crossReference);
            return new BlockInterfaceInfoCreationResult(BlockInterfaceCreationEvaluation.Success, blockInterfaceInfo);
        }

        /// <summary>
        /// Compares the stored parameters with the requested ones position by position and also
        /// requires equal counts. With 2 stored parameters len is 1: a third requested parameter
        /// hits i &gt; len and fails, and a single requested parameter ends with i = 1, which is
        /// not len + 1 = 2. A null request is treated as empty, so it matches only an info with no
        /// parameters (len = -1, i = 0).
        /// </summary>
        private static bool ParametersDoesMatch(IBlockInterfaceInfo blockInterfaceInfo, IEnumerable<IBlockParameterInfo> blockParameterInfos)
        {
            if (blockParameterInfos == null)
            {
                blockParameterInfos = new List<IBlockParameterInfo>();
            }

            int i = 0;
            int len = blockInterfaceInfo.BlockParameterInfos.Count - 1;

            foreach (IBlockParameterInfo blockParameterInfo in blockParameterInfos)
            {
                if (i > len)
                {
                    return false;
                }

                if (BlockParametersHaveDifferentContent(blockInterfaceInfo.BlockParameterInfos[i], blockParameterInfo))
                {
                    return false;
                }

                i++;
            }

            return i == len + 1;
        }

        /// <summary>
        /// Reports a difference when the required flag, the section, the type Rid or the name
        /// differ. Names are compared ignoring case with the invariant culture, so "Start" and
        /// "START" count as the same parameter.
        /// </summary>
        private static bool BlockParametersHaveDifferentContent(IBlockParameterInfo blockParameterInfo1, IBlockParameterInfo blockParameterInfo2)
        {
            if (blockParameterInfo1.IsRequired != blockParameterInfo2.IsRequired)
            {
                return true;
            }

            if (blockParameterInfo1.Section != blockParameterInfo2.Section)
            {
                return true;
            }

            if (blockParameterInfo1.Type.Rid != blockParameterInfo2.Type.Rid)
            {
                return true;
            }

            if (blockParameterInfo1.Name.Equals(blockParameterInfo2.Name, StringComparison.InvariantCultureIgnoreCase) == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the info through the block subsystem. Only when the result has exactly one
        /// location and is not in the Deleted state does it attach the given parameter list and
        /// call SetParentOfBlockParameters through the private interface. In every other case the
        /// info keeps whatever parameters the subsystem gave it.
        /// </summary>
        private IBlockInterfaceInfo CreateNewBlockInterfaceInfo(CrossRefLocation crossReference,
            ICodeBlockOperand codeBlockIdent, List<IBlockParameterInfo> blockParameterInfos, BlockClass codeBlockType, long creationId)
        {
            TempBlockInterfaceInfoData tempBlockInterfaceInfoData = GetTempBlockInterfaceInfoData(codeBlockIdent, blockParameterInfos, codeBlockType, creationId);

            IBlockInterfaceInfo blockInterfaceInfo = m_IdentManager.MyIdentFactory.BlockSubsystem.CreateBlockInterfaceInfo(crossReference, codeBlockIdent, tempBlockInterfaceInfoData);

            bool isOptimized = blockInterfaceInfo.Locations.Count() != 1 || blockInterfaceInfo.IdentState == IdentStates.Deleted;

            if (isOptimized == false)
            {
                ((IBlockInterfaceInfoPrivate)blockInterfaceInfo).BlockParameterInfos = blockParameterInfos;
                ((IBlockInterfaceInfoPrivate)blockInterfaceInfo).SetParentOfBlockParameters();
            }

            return blockInterfaceInfo;
        }

        /// <summary>
        /// Gets base temp data from the block subsystem, stamped with the current enhanced UTC time
        /// and the operand's StructureModified value. It then stores a copy of the parameter list
        /// so the temp data does not share the caller's list; a null list leaves the subsystem's
        /// list as it is. Creation id and block class are set last.
        /// </summary>
        private TempBlockInterfaceInfoData GetTempBlockInterfaceInfoData(
            ICodeBlockOperand codeBlockIdent,
            IEnumerable<IBlockParameterInfo> blockParameterInfos,
            BlockClass codeBlockType,
            long creationId)
        {
            TempBlockInterfaceInfoData tempBlockInterfaceInfoData = m_IdentManager.MyIdentFactory.BlockSubsystem.GetTempBlockInterfaceInfoData(
                codeBlockIdent,
                DateTimeExtensions.EnhancedUtcNow,
                codeBlockIdent.StructureModified);

            if (blockParameterInfos != null)
            {
                tempBlockInterfaceInfoData.BlockParameterInfoList = new List<IBlockParameterInfo>(blockParameterInfos);
            }

            tempBlockInterfaceInfoData.CreationId = creationId;
            tempBlockInterfaceInfoData.BlockType = codeBlockType;
            return tempBlockInterfaceInfoData;
        }
    }
}
