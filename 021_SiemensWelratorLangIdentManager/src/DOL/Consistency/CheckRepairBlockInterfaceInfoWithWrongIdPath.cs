/*
 * Validates the parameter id paths of block interface info idents against the member structure of
 * the block their type operand points to, and either logs or regenerates the bad paths. Check and
 * Repair share CheckAndRepair, which walks every such ident and filters it through
 * CheckBlockInterfaceIdent and CheckForInvalidBlockParameterInfos. That filtering returns a
 * validity flag plus an InvalidBlockInterfaceInfo that names the failing parameters. Idents whose
 * RefId is already a key in the caller-supplied previous-check dictionary are skipped. Repair runs
 * each ident's fix in its own transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Ident = Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// Checks / repairs BlockInterfaceInfos whose block parameters doesn't have valid IdPath.
    /// </summary>
    internal class CheckRepairBlockInterfaceInfoWithWrongIdPath
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;
        /// <summary>
        /// Keyed by ident RefId. Any ident present here is treated as valid and is neither checked
        /// nor repaired.
        /// </summary>
        private readonly IDictionary<int, IdentCheckResult> m_PreviousCheckResult;

        public CheckRepairBlockInterfaceInfoWithWrongIdPath(IIdentManager identManager, 
                                                            IIdentManagerConsistencyLogger consistencyLogger,
                                                            IDictionary<int, IdentCheckResult> previousCheckResult)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            if (consistencyLogger == null)
            {
                throw new ArgumentNullException("consistencyLogger");
            }

            if (previousCheckResult == null)
            {
                throw new ArgumentNullException("previousCheckResult");
            }

            m_IdentManager = identManager;
            m_ConsistencyLogger = consistencyLogger;
            m_PreviousCheckResult = previousCheckResult;
        }

        public bool Check()
        {
            return CheckAndRepair(repair: false);
        }

        public bool Repair()
        {
            return CheckAndRepair(repair: true);
        }

        /// <summary>
        /// retVal starts true, and only check mode sets it to false. A repair pass therefore
        /// returns true even when idents were invalid.
        /// </summary>
        private bool CheckAndRepair(bool repair)
        {
            bool retVal = true;

            // A null result means there is nothing to inspect, which counts as success.
            var identsWithWrongIdPath = m_IdentManager.GetIdentsByType(typeof(IBlockInterfaceInfo), false, IdentSearchMode.NoFilter);
            if (identsWithWrongIdPath == null)
            {
                return true;
            }

            foreach(var identWithWrongIdPath in identsWithWrongIdPath)
            {
                var checkResult = CheckBlockInterfaceIdent(identWithWrongIdPath);
                bool isValid = checkResult.IsValid;
                InvalidBlockInterfaceInfo invalidBlockInterfaceInfo = checkResult.Info;
                if (!isValid)
                {
                    if(repair)
                    {
                        var invalidIdent = invalidBlockInterfaceInfo.BlockInterfaceInfoIdent;
                        // The transaction covers only this ident's id-path update. The success log
                        // entry is written after the transaction is disposed.
                        using (m_IdentManager.OpenTransaction())
                        {
                            RepairBlockParameters(invalidIdent);
                        }
                        LogRepairSuccess(invalidIdent);
                        retVal = true;
                    }
                    else
                    {
                        retVal = false;
                        // Check mode keeps going after the first failure, so every invalid ident
                        // is logged.
                        LogCheckError(invalidBlockInterfaceInfo);
                    }
                }
            }
            return retVal;
        }

        private (bool IsValid, InvalidBlockInterfaceInfo Info) CheckBlockInterfaceIdent(IIdent biIdent)
        {
            // Skips idents that are not IBlockInterfaceInfo and idents already covered by an
            // earlier check result.
            if (!(biIdent is IBlockInterfaceInfo blockInterfaceInfo)
                || (m_PreviousCheckResult.ContainsKey(blockInterfaceInfo.RefId)))
            {
                return (true, null);
            }
            // Without parameter infos there are no id paths to validate.
            if (blockInterfaceInfo.BlockParameterInfos == null || blockInterfaceInfo.BlockParameterInfos.Count == 0)
            {
                return (true, null);
            }

            // Idents carrying either construction flag are not validated.
            if (blockInterfaceInfo.IdentState.HasFlag(IdentStates.ConstructedInternal)
                || blockInterfaceInfo.IdentState.HasFlag(IdentStates.ConstructedByHardwareCurrent))
            {
                return (true, null);
            }

            return CheckForInvalidBlockParameterInfos(blockInterfaceInfo);
        }

        private (bool IsValid, InvalidBlockInterfaceInfo Info) CheckForInvalidBlockParameterInfos(IBlockInterfaceInfo blockInterfaceInfo)
        {
            // With no structural view of the type operand's block there is nothing to resolve
            // paths against, so the ident is treated as valid.
            IMemberStructuralView memberView = GetMemberStructuralViewOfTypeOperand(blockInterfaceInfo);
            if (memberView == null)
            {
                return (true, null);
            }

            var invalidParams = new List<IBlockParameterInfo>();

            foreach (var paramsInfo in blockInterfaceInfo.BlockParameterInfos)
            {
                // A null or zero-length path is invalid without a lookup. The continue keeps such
                // a path away from Find.
                if (BlockInterfaceInfoIdentHasEmptyIdPath(paramsInfo))
                {
                    invalidParams.Add(paramsInfo);
                    continue;
                }
                // A non-empty path is invalid when the structural view cannot resolve it to a
                // member.
                if (BlockInterfaceInfoIdentHasWrongIdPath(memberView, paramsInfo))
                {
                    invalidParams.Add(paramsInfo);
                }
            }

            if (invalidParams.Count == 0)
            {
                return (IsValid: true, null);
            }

            // Only the failing parameters are carried along, so the log lists just those.
            return (IsValid: false, new InvalidBlockInterfaceInfo(blockInterfaceInfo, invalidParams));
        }

        private static IMemberStructuralView GetMemberStructuralViewOfTypeOperand(IBlockInterfaceInfo blockInterfaceInfo)
        {
            // A null TypeOperand or a failed cast passes null to CreateStructuralView.
            return BlockInterfaceHelper.CreateStructuralView((blockInterfaceInfo as IBlockInterfaceInfoInternal).TypeOperand?.GetBlockBL());
        }

        private void RepairBlockParameters(IBlockInterfaceInfo blockInterfaceInfo)
        {
            (blockInterfaceInfo as IBlockInterfaceInfoPrivate)?.UpdateIdPaths();
        }

        /// <summary>
        /// Writes one entry per invalid parameter, whereas a repair writes one entry per ident.
        /// </summary>
        private void LogCheckError(InvalidBlockInterfaceInfo invalidIdent)
        {
            var blockInterfaceInfo = invalidIdent.BlockInterfaceInfoIdent;
            foreach(var biParamInfo in invalidIdent.InvalidBlockParameterInfo)
            {
                // Ids are joined with commas, so a path of 3 and 7 is logged as "3,7". A null path
                // is logged as an empty string.
                string pathAsString = biParamInfo.IdPath != null ? string.Join(",", biParamInfo.IdPath.Select(id => id.ToString())) : string.Empty;
                m_ConsistencyLogger.LogCheckError_BlockInterfaceInfoWithWrongIdPath(biParamInfo.Name,
                                                                                    pathAsString,
                                                                                    blockInterfaceInfo.RefId,
                                                                                    blockInterfaceInfo.Display(),
                                                                                    blockInterfaceInfo.TypeOperandRefId);
            }
        }

        private void LogRepairSuccess(IBlockInterfaceInfo blockInterfaceInfo)
        {
            m_ConsistencyLogger.LogRepairSuccess_BlockInterfaceInfoWrongIdPath(blockInterfaceInfo.RefId, blockInterfaceInfo.Display(), blockInterfaceInfo.TypeOperandRefId);
        }

        /// <summary>
        /// Both the null case and the zero-length case count as empty.
        /// </summary>
        private bool BlockInterfaceInfoIdentHasEmptyIdPath(IBlockParameterInfo blockParameterInfo)
        {
            if (blockParameterInfo.IdPath == null)
            {
                return true;
            }

            if (blockParameterInfo.IdPath.Length == 0)
            {
                return true;
            }

            return false;
        }

        private bool BlockInterfaceInfoIdentHasWrongIdPath(IMemberStructuralView memberView, IBlockParameterInfo blockParameterInfo)
        {
            var variable = memberView?.Find(blockParameterInfo.IdPath);
            if (variable == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pairs an invalid ident with its failing parameters. The constructor rejects a null ident
        /// and also a null or empty list, throwing ArgumentNullException in every one of these
        /// cases.
        /// </summary>
        private class InvalidBlockInterfaceInfo
        {
            public InvalidBlockInterfaceInfo(IBlockInterfaceInfo blockInterfaceInfo, 
                                             IList<IBlockParameterInfo> invalidBlockParameterInfo)
            {
                BlockInterfaceInfoIdent = blockInterfaceInfo
                                          ?? throw new ArgumentNullException(nameof(blockInterfaceInfo));
                if(invalidBlockParameterInfo == null || !invalidBlockParameterInfo.Any())
                {
                    throw new ArgumentNullException(nameof(invalidBlockParameterInfo));
                }
                InvalidBlockParameterInfo = invalidBlockParameterInfo;
            }
            public IBlockInterfaceInfo BlockInterfaceInfoIdent
            {
                get;
            }
            public IList<IBlockParameterInfo> InvalidBlockParameterInfo
            {
                get;
            }
        }
    }
}
