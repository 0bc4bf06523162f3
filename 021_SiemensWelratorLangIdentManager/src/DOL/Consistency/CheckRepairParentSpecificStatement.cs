/*
 * Finds access idents whose stored ParentSpecificStatement differs from the value implied by their
 * member or tag type, and can rewrite them. Check scans data-type, global, interface and
 * structured-tag accesses through their member, and simple accesses through their referenced tag.
 * It collects each mismatch with its expected value in a dictionary that every call rebuilds, then
 * logs the collected entries if asked. Repair runs Check silently and, if anything was found,
 * writes the expected values inside one ident-manager transaction, logging each change. Idents
 * whose ref id is in the check-result map are examined only in certain states.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using IIdentManager = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairParentSpecificStatement
    {
        // members

        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;

        /// <summary>
        /// Only key membership is used here: an ident whose RefId is a key is checked only in the
        /// states accepted by CanIdentBeChecked, and any other ident is always checked.
        /// </summary>
        private readonly IDictionary<int, IdentCheckResult> m_CheckResult;
        /// <summary>
        /// Filled only by Check and replaced on every call; Repair relies on the contents left by
        /// its own Check(false). Keys are the mismatched idents, values the statement each should
        /// carry.
        /// </summary>
        private IDictionary<ISimaticStorage, ParentSpecificStatement> m_WelratorStoragesToRepair;

        // constructors

        public CheckRepairParentSpecificStatement(IIdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger, IDictionary<int, IdentCheckResult> checkResult)
        {
            // Only checkResult is validated; identManager and consistencyLogger are stored as
            // given.
            if (checkResult == null)
            {
                throw new ArgumentNullException("checkResult");
            }

            m_IdentManager = identManager;
            m_ConsistencyLogger = consistencyLogger;
            m_CheckResult = checkResult;
        }

        // methods

        public bool Check(bool logErrors = true)
        {
            // A fresh dictionary, so a repeated Check never reports entries from an earlier run.
            m_WelratorStoragesToRepair = new PEDictionary<ISimaticStorage, ParentSpecificStatement>();
            // A compound &= always evaluates its right side, so every ident is examined and
            // collected even after the first mismatch.
            bool identsAreConsistent = true;

            // The explicit loop variable type casts each returned ident, so every ident of these
            // categories must be a SimaticStorage or an InvalidCastException is thrown.
            foreach (SimaticStorage access in ((IIdentManagerExternal)m_IdentManager).GetIdentsByType(typeof(IDataTypeAccess)))
            {
                identsAreConsistent &= CheckForMemberRelatedAccess(access);
            }

            foreach (SimaticStorage access in ((IIdentManagerExternal)m_IdentManager).GetIdentsByType(typeof(IGlobalAccess)))
            {
                identsAreConsistent &= CheckForMemberRelatedAccess(access);
            }

            foreach (SimaticStorage access in ((IIdentManagerExternal)m_IdentManager).GetIdentsByType(typeof(IInterfaceAccess)))
            {
                identsAreConsistent &= CheckForMemberRelatedAccess(access);
            }

            foreach (SimaticStorage access in ((IIdentManagerExternal)m_IdentManager).GetIdentsByType(typeof(IStructuredTagAccess)))
            {
                identsAreConsistent &= CheckForMemberRelatedAccess(access);
            }

            // Simple accesses take the tag path, because their expected value comes from the tag
            // they reference rather than from a member.
            foreach (SimpleAccess access in ((IIdentManagerExternal)m_IdentManager).GetIdentsByType(typeof(ISimpleAccess)))
            {
                identsAreConsistent &= CheckForTagRelatedAccess(access);
            }

            // Logging runs only after all five categories are scanned, with one entry per
            // collected ident giving its stored and expected value.
            if (logErrors)
            {
                foreach(KeyValuePair<ISimaticStorage, ParentSpecificStatement> welratorStorage in m_WelratorStoragesToRepair)
                {
                    int refId = welratorStorage.Key.RefId;
                    string identCategory = welratorStorage.Key.GetType().Name;
                    string currentValue  = welratorStorage.Key.ParentSpecificStatement.ToString();
                    string expectedValue = welratorStorage.Value.ToString();

                    m_ConsistencyLogger.LogCheckError_ParentSpecificStatement(refId, identCategory, currentValue, expectedValue);
                }
            }

            // True only if no ident mismatched; skipped idents and idents whose member or tag
            // cannot be resolved count as consistent.
            return identsAreConsistent;
        }

        /// <summary>
        /// Records the ident and returns false when its stored value differs from the one derived
        /// from its member.
        /// </summary>
        private bool CheckForMemberRelatedAccess(SimaticStorage welratorStorage)
        {
            if (!CanIdentBeChecked(welratorStorage))
            {
                return true;
            }

            var currentValue  = welratorStorage.ParentSpecificStatement;
            var member = welratorStorage.GetMember();
            if (member == null)
            {
                return true;
            }
            var expectedValue = GetExpectedParentSpecificStatement(member);

            if (expectedValue != currentValue)
            {
                AddIdentToRepairList(welratorStorage, expectedValue);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A member whose own type is TIMER or COUNTER gets IEC_TIMER or IEC_COUNTER directly. Any
        /// other member inherits a statement only if its name is in the
        /// IsMemberPotentialChildOfIECTimerCounter list or its type is CHAR or WCHAR. Its parent
        /// member's type then decides, or the root block's type if the parent is not relevant.
        /// Example: "ET" inside an IEC_LTIMER member gives IEC_TIMER, and a CHAR inside a WSTRING
        /// member gives STRING_WSTRING.
        /// </summary>
        private ParentSpecificStatement GetExpectedParentSpecificStatement(IMember member)
        {
            var operandType = member.TypeData.OperandType;
            if (operandType == TypeClass.TIMER)
            {
                return ParentSpecificStatement.IEC_TIMER;
            }
            else if (operandType == TypeClass.COUNTER)
            {
                return ParentSpecificStatement.IEC_COUNTER;
            }
            else if (!IsMemberPotentialChildOfIECTimerCounter(member.Name)
                && !IsMemberPotentialChildOfStringWString(operandType))
            {
                return ParentSpecificStatement.None;
            }

            var parent = member.Parent;
            if (IsParentMemberParentSpecificStatementRelevant(parent))
            {
                return GetParentSpecificStatementForType(parent.TypeData.OperandType);
            }


            // Reached when the parent is a section or a member of an irrelevant type, e.g. "Q"
            // declared directly in a function block interface, where the block's own operand type
            // decides.
            return GetParentSpecificStatementForRoot(member.MemberView.BlockBL);
        }

        private ParentSpecificStatement GetParentSpecificStatementForRoot(IIECPLObject root)
        {
            if (root == null)
            {
                return ParentSpecificStatement.None;
            }

            // ERROR maps to None in GetParentSpecificStatementForType, so any root that is neither
            // a function block nor a UDT yields None.
            TypeClass parent = TypeClass.ERROR;
            if (root.Blocktype == BlockClass.IEC_FUNCTION_BLOCK)
            {
                parent = root.GetOperandTypeOfIecplObjectBlock();
            }

            if(root.Blocktype == BlockClass.IEC_UDT)
            {
                // For a UDT the operand type is read from the object it was generated from, not
                // from the UDT itself.
                parent = root.GetGeneratedFromMasterCoreObject().GetOperandTypeOfIecplObjectBlock();
            }

            return GetParentSpecificStatementForType(parent);
        }

        private bool IsParentMemberParentSpecificStatementRelevant(IMemberContainer parentMemberContainer)
        {
            // Sections and containers that are not members are never relevant, which sends the
            // search on to the root block.
            if (!(parentMemberContainer is IMember) || parentMemberContainer.IsSection)
            {
                return false;
            }

            var parentType = parentMemberContainer.TypeData.OperandType;
            if(IsParentSpecificStatementRelevantType(parentType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps two timer classes, eight counter classes and STRING/WSTRING; every other class,
        /// including ERROR, gives None.
        /// </summary>
        private ParentSpecificStatement GetParentSpecificStatementForType(TypeClass operandType)
        {
            if (IsTimerType(operandType))
            {
                return ParentSpecificStatement.IEC_TIMER;
            }

            if (IsCounterType(operandType))
            {
                return ParentSpecificStatement.IEC_COUNTER;
            }

            if (IsStringType(operandType))
            {
                return ParentSpecificStatement.STRING_WSTRING;
            }

            return ParentSpecificStatement.None;
        }

        /// <summary>
        /// Accepts exactly the type classes that GetParentSpecificStatementForType maps to a value
        /// other than None.
        /// </summary>
        private bool IsParentSpecificStatementRelevantType(TypeClass operandType)
        {
            if(IsTimerType(operandType)
                || IsCounterType(operandType)
                || IsStringType(operandType))
            {
                return true;
            }

            return false;
        }

        private bool IsTimerType(TypeClass operandType)
        {
            if (operandType == TypeClass.IEC_TIMER
                || operandType == TypeClass.IEC_LTIMER)
            {
                return true;
            }

            return false;
        }

        private bool IsCounterType(TypeClass operandType)
        {
            if(operandType == TypeClass.IEC_COUNTER 
                || operandType == TypeClass.IEC_SCOUNTER
                || operandType == TypeClass.IEC_DCOUNTER
                || operandType == TypeClass.IEC_LCOUNTER
                || operandType == TypeClass.IEC_UCOUNTER
                || operandType == TypeClass.IEC_USCOUNTER
                || operandType == TypeClass.IEC_UDCOUNTER
                || operandType == TypeClass.IEC_ULCOUNTER)
            {
                return true;
            }

            return false;
        }

        private bool IsStringType(TypeClass operandType)
        {
            if(operandType == TypeClass.STRING
                || operandType == TypeClass.WSTRING)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tag path of the check: the expected value comes from the tag the simple access
        /// references, and an ident is recorded only on a mismatch.
        /// </summary>
        private bool CheckForTagRelatedAccess(SimpleAccess simpleAccess)
        {
            if (!CanIdentBeChecked(simpleAccess))
            {
                return true;
            }

            var currentValue  = simpleAccess.ParentSpecificStatement;

            // Assumes the ident manager's factory implements IBaseIdentFactoryPrivate, since the
            // cast throws otherwise; it supplies the SPL tag service used to resolve the tag.
            var baseIdentManagerPrivate = (IBaseIdentFactoryPrivate)m_IdentManager.IdentFactory;

            var tagCoreObject = simpleAccess.TagRef;
            // An access with no tag, or whose tag cannot be resolved below, is treated as
            // consistent.
            if(tagCoreObject == null)
            {
                return true;
            }

            var imTag = ImTagFactory.GetImTag(tagCoreObject, baseIdentManagerPrivate.TagServiceSubsystem.GetSplTagService());
            if(imTag == null)
            {
                return true;
            }

            var expectedValue = GetExpectedParentSpecificStatementValue(imTag);

            if (expectedValue != currentValue)
            {
                AddIdentToRepairList(simpleAccess, expectedValue);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Structured tags keep ERROR and so get None; only TIMER and COUNTER tags get a statement,
        /// and STRING_WSTRING never arises on this path.
        /// </summary>
        private static ParentSpecificStatement GetExpectedParentSpecificStatementValue(IImTag tag)
        {
            var operandType = TypeClass.ERROR;
            if (!tag.IsStructured)
            {
                operandType = tag.DataType.Type;
            }

            if(operandType == TypeClass.TIMER)
            {
                return ParentSpecificStatement.IEC_TIMER;
            }

            if (operandType == TypeClass.COUNTER)
            {
                return ParentSpecificStatement.IEC_COUNTER;
            }

            return ParentSpecificStatement.None;
        }

        /// <summary>
        /// Idents outside the check-result map are always checked; those inside it only in the
        /// states below.
        /// </summary>
        bool CanIdentBeChecked(SimaticStorage welratorStorage)
        {
            if (!m_CheckResult.ContainsKey(welratorStorage.RefId))
            {
                return true;
            }

            // Both conditions must hold, e.g. NORMAL with NOT_MODIFIED is checked, while any other
            // temporary or modification state skips the ident.
            bool check1 = welratorStorage.TempIdentState == IdentStates.NORMAL || welratorStorage.TempIdentState == IdentStates.USING_ON_WRITE;
            bool check2 = welratorStorage.IdentModifiedState == IdentModified.NOT_MODIFIED || welratorStorage.IdentModifiedState == IdentModified.ID_MOD;
            return check1 && check2;
        }

        void AddIdentToRepairList(SimaticStorage welratorStorage, ParentSpecificStatement newValue)
        {
            m_WelratorStoragesToRepair.Add(welratorStorage, newValue);
        }

        /// <summary>
        /// Exact, case-sensitive comparison of the member name.
        /// </summary>
        private bool IsMemberPotentialChildOfIECTimerCounter(string memberName)
        {
            return memberName == "ET"
                || memberName == "Q"
                || memberName == "CD"
                || memberName == "CU"
                || memberName == "LD"
                || memberName == "QD"
                || memberName == "QU"
                || memberName == "R";
        }

        /// <summary>
        /// Character elements are the only candidates for a STRING/WSTRING parent.
        /// </summary>
        private bool IsMemberPotentialChildOfStringWString(TypeClass identType)
        {
            return identType == TypeClass.CHAR || identType == TypeClass.WCHAR;
        }

        /// <summary>
        /// Returns true without opening a transaction when nothing is inconsistent; otherwise
        /// writes every value collected by Check(false).
        /// </summary>
        public bool Repair()
        {
            if (Check(false))
            {
                return true;  // no repair necessary
            }

            // All writes share one transaction, which is disposed when the block ends, after the
            // return value is produced.
            using (((IIdentManagerExternal)m_IdentManager).OpenTransaction())
            {
                foreach (KeyValuePair<ISimaticStorage, ParentSpecificStatement> pair in m_WelratorStoragesToRepair)
                {
                    SimaticStorage welratorStorage = (SimaticStorage)pair.Key;

                    int refId = welratorStorage.RefId;
                    string identCategory = welratorStorage.GetType().Name;
                    string currentValue  = welratorStorage.ParentSpecificStatement.ToString();
                    string expectedValue = pair.Value.ToString();

                    // The expected value computed during the check overwrites the stored one; it
                    // is not recomputed here.
                    welratorStorage.ParentSpecificStatement = pair.Value;

                    m_ConsistencyLogger.LogRepairSuccess_ParentSpecificStatement(refId, identCategory, expectedValue, currentValue);
                }

                return true;
            }
        }
    }
}
