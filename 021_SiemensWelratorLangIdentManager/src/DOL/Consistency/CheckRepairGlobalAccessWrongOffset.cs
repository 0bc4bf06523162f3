/*
 * Recomputes the absolute offset of each global access ident from its member's memory layout and
 * access path. Idents whose stored AbsOffset differs are collected together with the expected
 * value. Idents already in the shared check-result dictionary, and members without offsets, are
 * skipped. Check must run before Repair and LogCheckError, since both index the collected
 * dictionary. Repair keeps the old offset in a single field, so LogRepairSuccess must follow
 * Repair for the same ident before the next one is repaired.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairGlobalAccessWrongOffset
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;
        private readonly IDictionary<int, IdentCheckResult> m_CheckResult;
        /// <summary>
        /// Filled by Check and never cleared in this class, so entries accumulate across calls.
        /// </summary>
        private IDictionary<GlobalAccess, uint> m_WrongGlobalAccessOffsets = new Dictionary<GlobalAccess, uint>();
        /// <summary>
        /// Holds only the offset replaced by the most recent Repair call.
        /// </summary>
        private uint m_OldOffset;

        public CheckRepairGlobalAccessWrongOffset(IIdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger,
            IDictionary<int, IdentCheckResult> checkResult)
        {
            if (checkResult == null)
            {
                throw new ArgumentNullException("checkResult");
            }
            m_IdentManager = identManager;
            m_ConsistencyLogger = consistencyLogger;
            m_CheckResult = checkResult;
        }

        public IDictionary<GlobalAccess, uint> WrongGlobalAccessOffsets => m_WrongGlobalAccessOffsets;

        public void Check()
        {
            foreach (GlobalAccess globalAccessIdent in m_IdentManager.GetIdentsByType(typeof(IGlobalAccess), false))
            {
                // A RefId that already has a check result in the shared dictionary is not examined
                // again.
                if (m_CheckResult.ContainsKey(globalAccessIdent.RefId))
                {
                    continue;
                }
                IMember member = globalAccessIdent.GetMember();
                // The ?. makes a null member or a null memory layout skip the ident, the same as a
                // layout without offsets.
                if (member?.MemoryLayout == null || !member.MemoryLayout.HasOffsets)
                {
                    continue;
                }
                uint bitOffset;
                uint byteOffset;
                HasIndex hasIndex;
                // The access objects are converted to path elements. The resulting bit and byte
                // offsets are then combined by CalculateAbsOffset into the value AbsOffset is
                // compared against.
                globalAccessIdent.BaseIdentManagerPrivate.CalculateOffsets(member,
                    IdentManagerStaticHelper.AccessObjects2PathElements(globalAccessIdent.AccessObjects), true, globalAccessIdent.TempIdentState,
                    out bitOffset, out byteOffset, out hasIndex);
                var expectedAbsOffset = globalAccessIdent.CalculateAbsOffset(bitOffset, byteOffset);
                if (globalAccessIdent.AbsOffset != expectedAbsOffset)
                {
                    m_WrongGlobalAccessOffsets.Add(globalAccessIdent, expectedAbsOffset);
                }
            }
        }

        public void Repair(GlobalAccess globalAccess)
        {
            m_OldOffset = globalAccess.AbsOffset;
            // The indexer raises KeyNotFoundException for an ident that Check did not collect.
            globalAccess.AbsOffset = m_WrongGlobalAccessOffsets[globalAccess];
        }

        public void LogRepairSuccess(GlobalAccess globalAccess)
        {
            m_ConsistencyLogger.LogRepairSuccess_GlobalAccess_WrongOffset(globalAccess.RefId, m_OldOffset, globalAccess.AbsOffset);
        }

        public void LogCheckError(GlobalAccess globalAccess)
        {
            // Logs the expected offset from Check followed by the currently stored one.
            m_ConsistencyLogger.LogCheckError_GlobalAccess_WrongOffset(globalAccess.RefId, globalAccess.Display, m_WrongGlobalAccessOffsets[globalAccess], globalAccess.AbsOffset);
        }
    }
}
