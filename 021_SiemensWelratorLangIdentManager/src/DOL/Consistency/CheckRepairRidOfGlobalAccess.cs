/*
 * Compares the type Rid of a global access ident with the software type derived from its member,
 * and on repair replaces the ident's type with that derived type. Check and Repair are
 * independent: each takes the ident and member from the caller, and Repair does not check again
 * first. Only idents that are SimaticStorage objects are changed or logged.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using IEC_Modifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairRidOfGlobalAccess
    {
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;

        public CheckRepairRidOfGlobalAccess(IIdentManagerConsistencyLogger consistencyLogger)
        {
            m_ConsistencyLogger = consistencyLogger;
        }

        /// <summary>
        /// Returns true (consistent) when no member is given or the Rids match; logError false lets
        /// a caller check silently before repairing.
        /// </summary>
        public bool Check(IGlobalAccess globalAccessIdent, IMember member, bool logError = true)
        {
            if (member == null)
            {
                return true;
            }

            bool errorFound = IdentContainsWrongRid(globalAccessIdent, member);

            if (errorFound && logError)
            {
                LogError(globalAccessIdent, member);
            }

            return !errorFound;
        }

        /// <summary>
        /// A null member returns false, so the caller can tell nothing was done; otherwise the type
        /// is overwritten whether or not Check found a mismatch.
        /// </summary>
        public bool Repair(IGlobalAccess globalAccessIdent, IMember member)
        {
            if (member == null)
            {
                return false;
            }

            RepairRidOnErroneousIdent(globalAccessIdent, member);
            LogRepair(globalAccessIdent, member);

            return true;
        }

        private bool IdentContainsWrongRid(IGlobalAccess globalAccessIdent, IMember member)
        {
            // Only idents without an access modifier are compared; with any modifier the ident
            // never counts as wrong, whatever its Rid.
            return (globalAccessIdent.AccessModifier == IEC_Modifier.NONE) &&
                   ((TypeDataUtilities.OperandSoftwareType(member.TypeData).Rid) !=
                    (globalAccessIdent.Type.Rid));
        }

        private void RepairRidOnErroneousIdent(IGlobalAccess globalAccessIdent, IMember member)
        {
            // Idents that are not WelratorStorage are left untouched, yet Repair still logs
            // nothing for them and returns true.
            SimaticStorage welratorStorage =  globalAccessIdent as SimaticStorage;
            if (welratorStorage != null) 
            {
                // Replaces the whole type object with the member's software type, not only its
                // Rid.
                welratorStorage.Type = TypeDataUtilities.OperandSoftwareType(member.TypeData);
            }
        }

        private void LogError(IGlobalAccess globalAccessIdent, IMember member)
        {
            SimaticStorage welratorStorage = globalAccessIdent as SimaticStorage;
            if (welratorStorage != null)
            {
                // Logs the ref id, the ident's current type serialized, and the expected type
                // serialized from the member.
                m_ConsistencyLogger.LogCheckError_WelratorStorageRid(welratorStorage.RefId,
                                                                    welratorStorage.Type.Serialize(),
                                                                    TypeDataUtilities.OperandSoftwareType(member.TypeData).Serialize());
            }
        }

        private void LogRepair(IGlobalAccess globalAccessIdent, IMember member)
        {
            SimaticStorage welratorStorage = globalAccessIdent as SimaticStorage;
            if (welratorStorage != null)
            {
                m_ConsistencyLogger.LogRepairSuccess_WelratorStorageRid(welratorStorage.RefId,
                                                                       welratorStorage.Type.Serialize(),
                                                                       TypeDataUtilities.OperandSoftwareType(member.TypeData).Serialize());
            }
        }
    }
}
