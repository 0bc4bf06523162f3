/*
 * Finds structured tag access idents whose stored type Rid differs from the type expected for
 * them, logs each one, and on repair overwrites their ImType with that expected type. The expected
 * type comes from the access modifier when one is set, otherwise from the accessed member,
 * otherwise from the ident's own current type. Check rebuilds the shared list of faulty idents on
 * every call. Repair first runs Check without logging, writes the new types inside one
 * transaction, and then logs a success entry for every ident in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairStructuredTagAccess
    {
        /// <summary>
        /// Only the keys are used: an ident whose RefId is a key here is skipped, whatever its
        /// stored result.
        /// </summary>
        private readonly IDictionary<int, IdentCheckResult> m_IndexedCheckResult;
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;
        /// <summary>
        /// Filled by InitializeMembers and cleared at the start of each Check, so Repair and both
        /// log loops work on the idents found by the most recent Check.
        /// </summary>
        private readonly IList<IStructuredTagAccess> m_IdentsWithWrongRid;
        public CheckRepairStructuredTagAccess(IDictionary<int, IdentCheckResult> indexedCheckResult, IIdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger)
        {
            m_IndexedCheckResult = indexedCheckResult;
            m_IdentManager = identManager;
            m_ConsistencyLogger = consistencyLogger;
            m_IdentsWithWrongRid = new List<IStructuredTagAccess>();
        }

        /// <summary>
        /// Returns true when the scan found no ident with a wrong Rid; Repair passes false so that
        /// errors are not logged before the repair entries.
        /// </summary>
        public bool Check(bool logErrors = true)
        {
            InitializeMembers();
            if (logErrors)
            {
                LogErrors();
            }
            return FoundNoInvalidStructuredTagAccess();
        }

        /// <summary>
        /// Returns true both when nothing needed repair and after repairing, so the result never
        /// signals failure.
        /// </summary>
        public bool Repair()
        {
            if (Check(logErrors: false))
            {
                return true;
            }
            // All ImType writes share one transaction; the success entries are written only after
            // it has been disposed.
            using (m_IdentManager.OpenTransaction())
            {
                SetBisRidOnErroneousIdents();
            }
            LogRepair();
            return true;
        }

        private void SetBisRidOnErroneousIdents()
        {
            // The cast to the concrete StructuredTagAccess gives access to the ImType setter and
            // throws InvalidCastException if any listed ident is another implementation of the
            // interface.
            foreach (StructuredTagAccess ident in m_IdentsWithWrongRid.Cast<StructuredTagAccess>())
            {
                SetBisRidOnErroneousIdent(ident);
            }
        }

        private void SetBisRidOnErroneousIdent(StructuredTagAccess ident)
        {
            // The expected type is computed again here rather than kept from the check, using the
            // same rules that flagged the ident.
            ident.ImType = GetExpectedType(ident);
        }

        private bool FoundNoInvalidStructuredTagAccess()
        {
            return m_IdentsWithWrongRid.Any() == false;
        }

        private void InitializeMembers()
        {
            m_IdentsWithWrongRid.Clear();
            foreach (IStructuredTagAccess ident in m_IdentManager.GetIdentsByType(typeof(IStructuredTagAccess), false).Cast<IStructuredTagAccess>())
            {
                CheckStructuredTagAccess(ident);
            }
        }

        private void CheckStructuredTagAccess(IStructuredTagAccess structuredTagIdent)
        {
            if (m_IndexedCheckResult.ContainsKey(structuredTagIdent.RefId))
            {
                return;
            }
            if (IdentContainsWrongRid(structuredTagIdent))
            {
                SaveErroneousStructuredTagAccess(structuredTagIdent);
            }
        }

        private void SaveErroneousStructuredTagAccess(IStructuredTagAccess structuredTagIdent)
        {
            m_IdentsWithWrongRid.Add(structuredTagIdent);
        }

        private bool IdentContainsWrongRid(IStructuredTagAccess structuredTagIdent)
        {
            // Only the Rid is compared, so differences in any other property of the type do not
            // flag an ident.
            return structuredTagIdent.Type.Rid != GetExpectedType(structuredTagIdent).Rid;
        }

        private IImType GetExpectedType(IStructuredTagAccess structuredTagIdent)
        {
            // A set access modifier overrides the member, so an ident with a modifier is never
            // checked against its member's type.
            if (structuredTagIdent.AccessModifier != AccessModifier.NONE)
            {
                return GetExpectedOperandSoftwareTypeFromModifier(structuredTagIdent.AccessModifier);
            }
            return GetExpectedOperandSoftwareTypeFromMember(structuredTagIdent);
        }

        private IImType GetExpectedOperandSoftwareTypeFromMember(IStructuredTagAccess structuredTagIdent)
        {
            // With no member, the expected type is built from the ident's existing Type, so the
            // comparison is against a value derived from the stored type itself.
            IMember member = structuredTagIdent.GetMember();
            if (member != null)
            {
                return ImTypeFactory.CreateImTypeForMember(member);
            }
            return ImTypeFactory.CreateImTypeFromSplType(structuredTagIdent.Type);
        }

        private IImType GetExpectedOperandSoftwareTypeFromModifier(AccessModifier accessModifier)
        {
            // The starting type class is S7Bool, and RecalculateType replaces it through the ref
            // parameter according to the modifier before the ImType is created.
            var operandTypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.S7Bool;
            IdentManagerInternalHelper.RecalculateType(ref operandTypeClass, accessModifier);
            return ImTypeFactory.CreateImTypeFromOperandType(operandTypeClass);
        }

        private void LogErrors()
        {
            foreach (IStructuredTagAccess ident in m_IdentsWithWrongRid)
            {
                LogError(ident);
            }
        }

        private void LogError(IStructuredTagAccess ident)
        {
            m_ConsistencyLogger.LogCheckError_StructuredTagAccessWithWrongRid(ident);
        }

        /// <summary>
        /// Logs only after the writes, using the list gathered by the Check inside Repair.
        /// </summary>
        private void LogRepair()
        {
            foreach (IStructuredTagAccess ident in m_IdentsWithWrongRid)
            {
                LogRepair(ident);
            }
        }

        private void LogRepair(IStructuredTagAccess ident)
        {
            m_ConsistencyLogger.LogRepairSuccess_StructuredTagAccessWithWrongRid(ident);
        }
    }
}
