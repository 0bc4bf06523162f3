/*
 * Checks whether one actual operand may be passed to one formal parameter of a block call or
 * instruction call, and returns an int verdict. The public CheckParameterType and
 * CheckIsIdentValid overloads first load per-call state into fields: the ident manager, actual
 * operand, block interface or expanded library parameter, formal type and section, data type
 * conditions and call info. Only then do they run CheckType, which walks a fixed sequence of
 * sub-checks; CI_UNDEF means no verdict yet, and the first other code ends the walk, or a final
 * strong or weak type comparison decides. Most sub-checks hand the work to ISyntaxCheckInternal
 * and log an ErrorInfo into the call info's error object, returning CI_LOGGED_ERROR, while others
 * return a BlockLogicError value cast to int without logging. The formal section and callee type
 * live in static fields, so every instance shares them and each call rewrites them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Utilities;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Block;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.Block;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using DataTypeCondition = Siemens.Welrator.PlcLanguages.PLInterface.DataTypeConditions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// All state of a check lives in fields that each entry method overwrites, so one instance must
    /// not run two checks at once. The private checks only make sense after an entry method has set
    /// ActPara, FormalType and FormalSection.
    /// </summary>
    public sealed class AWLCheck : IAWLCheck, Siemens.Welrator.Lang.CodeGenClassic.DOLInternal.IAwlCheckUpload
    {
        // definition of CheckParameterType return codes:
        // positive values: syntax check errors
        private const int CI_UNDEF = -1;
        /// <summary>
        /// Verdict "compatible". When a sub-check returns it, CheckType stops at once and skips
        /// every later sub-check, so a sub-check returning CI_OK accepts the parameter as a whole.
        /// </summary>
        private const int CI_OK = 0;
        /// <summary>
        /// Means the problem was already written to CallInfo.ErrorObject, so the caller must not
        /// log it a second time.
        /// </summary>
        public const int CI_LOGGED_ERROR = 2;
        /// <summary>
        /// Produced only through the accessibilityError out value of CheckAccessibility, when a
        /// passing check still logged a hint with a HelpId. CheckType returns it in place of CI_OK
        /// after a passing strong or weak comparison.
        /// </summary>
        public const int CI_LOGGED_WARNING = 3;
        private const int CI_PARA = 4;
        /// <summary>
        /// CheckType maps any non-CI_UNDEF result of the identifier check onto this code.
        /// </summary>
        public const int CI_IDENT_INVALID = 5;

        /// <summary>
        /// Compared with Instruction.LibraryObjectId.ToString(). Guid.ToString() gives lowercase
        /// hexadecimal with hyphens, so this literal must stay in that form for the exact string
        /// match in CheckParameterAssignmentIsValid, CheckAccessibility and CheckDbAny to succeed.
        /// </summary>
        private const string C_AssignmentAttemptTypeGuid = "c9d0297d-fd87-44e2-9371-86a885e253cf";

        /// <summary>
        /// Set only by the overloads that receive an ICallInfo; the ref-id overload leaves it null.
        /// Most sub-checks then return CI_UNDEF at once, because they need it to find the actual
        /// operand's UId and the formal parameter symbol.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal m_CallInfo;

        /// <summary>
        /// Static, so all AWLCheck instances share the value; each entry call sets it before
        /// CheckType reads it through FormalSection.
        /// </summary>
        private static Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section s_FormalSection = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Undef;

        /// <summary>
        /// Static like s_FormalSection. Holds the type class of the called block, or T_BLOCK_FB,
        /// T_BLOCK_FC or T_UNDEF for generic instructions. It is passed to several syntax-check
        /// calls and read by CheckStringLength.
        /// </summary>
        private static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass s_CalleeType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_UNDEF;

        /// <summary>
        /// Null means "no conditions", and every reader checks for null before calling Contains.
        /// UpdateDataTypeConditions replaces the list, and AddConditionReferenceAllowed extends it
        /// in place.
        /// </summary>
        private System.Collections.Generic.IList<Siemens.Welrator.PlcLanguages.PLInterface.DataTypeConditions> m_DataTypeConditions;

        private Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager m_IdentManager = null;
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand m_ActPara = null;
        /// <summary>
        /// Holds the formal type class from before a D3_CONCRETIZE pass swaps the formal type for
        /// ANY. CheckActParaConstant then requires the ANY constant's datatyp to equal this value.
        /// </summary>
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass m_OriginalType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_UNDEF;

        /// <summary>
        /// Formal type after HWOperandTypeMapping.HWTypeToBaseType; the class comparisons of the
        /// strong and weak checks read this one.
        /// </summary>
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType m_FormalType = null;
        /// <summary>
        /// Formal type exactly as the interface delivered it. Checks that test FormalTypeHW, for
        /// example for T_HW_ANY, alarm types, T_TAG or T_ANY_REMOTE, see the class before the
        /// base-type mapping.
        /// </summary>
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType m_FormalTypeHW = null;
        /// <summary>
        /// Actual type after the same base-type mapping, rebuilt from the operand's Rid and Name.
        /// CheckInputtypeEqualsOutputtype may overwrite it with a type derived for reference or DB
        /// accesses, and later sub-checks then see that derived type.
        /// </summary>
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType m_ActualType = null;
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo m_BlockInterface = null;
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockParameterInfo m_BlockParameter = null;
        private Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheckInternal m_SyntaxCheck;
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction m_Instruction = null;

        /// <summary>
        /// One-based position of the formal parameter. BlockParameterInfos and
        /// LibraryParameterExpanded are indexed with ParaPos - 1, while CallInfo.GetActPara and
        /// GetFormalParaSymbol receive the value unchanged.
        /// </summary>
        private int m_ParaPos = 0;

        /// <summary>
        /// Cached from the PLC of the ident manager's context in the IdentManager setter; it picks
        /// the stricter or looser rule in many checks.
        /// </summary>
        private bool m_IsPlusTarget = false;

        #region CTORs

        public AWLCheck()
        {
        }

        public AWLCheck(Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheckInternal syntaxCheck)
        {
            this.m_SyntaxCheck = syntaxCheck;
        }

        #endregion CTORs

        #region Properties

        /// <summary>
        /// Setting a different manager re-reads IsPlusPLC; setting the same instance again returns
        /// early and keeps the cached flag.
        /// </summary>
        private Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }

            set
            {
                if (m_IdentManager == value)
                {
                    return;
                }

                m_IdentManager = value;
                // Reads through ExternalContext.ContextBL.PLC of the new manager; IsPlusTarget is
                // only correct after this setter has run.
                m_IsPlusTarget = m_IdentManager.ExternalContext.ContextBL.PLC.IsPlusPLC;
            }
        }
        /// <summary>
        /// Assigning the actual operand also recomputes ActType through its setter, so after the
        /// assignment both describe the same operand.
        /// </summary>
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand ActPara
        {
            get
            {
                return m_ActPara;
            }

            set
            {
                m_ActPara = value;
                ActType = m_ActPara.Type;
            }
        }

        /// <summary>
        /// Classifies where the actual operand lives. Simple accesses report their own Range,
        /// except that address-of accesses turn POE into LCLPTR and IOE into GLOBPTR. Constants
        /// report CC and everything else reports UNDEF. CheckType uses LCLPTR and GLOBPTR for its
        /// pointer-section rule, and the strong and weak checks use CC to tell constants apart.
        /// </summary>
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange ActRange
        {
            get
            {
                if (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess)
                {
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess sAccess = ActPara as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange range = sAccess.Range;

                    // Example: a simple access with the Address modifier and range POE yields
                    // LCLPTR, while the same access without the modifier keeps POE.
                    if (sAccess.SimAccModifier == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier.Address)
                    {
                        if (range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.POE)
                        {
                            range = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.LCLPTR;
                        }
                        else if (range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.IOE)
                        {
                            range = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.GLOBPTR;
                        }
                    }

                    return range;
                }
                else if (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)
                {
                    return Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC;
                }

                return Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.UNDEF;
            }
        }

        /// <summary>
        /// Section of the actual operand as seen by the access-section and type-parameter checks.
        /// Storage operands start from their own Section. For interface accesses that are not
        /// multi-instance accesses and have more than one access object, the base member's section
        /// takes over when it is defined.
        /// </summary>
        private Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section ActSection
        {
            get
            {
                Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Undef;

                if (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)
                {
                    section = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)ActPara).Section;

                    if (!(ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IMultInstAccess)
                        && ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess
                        && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)ActPara).AccessObjects != null
                        && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)ActPara).AccessObjects.Length > 1)
                    {
                        Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section baseMemberSection = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.GetBaseMemberSection(((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)ActPara).GetMember());
                        if (baseMemberSection != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Undef)
                        {
                            return baseMemberSection;
                        }
                        else if (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)
                        {
                            // When no base section is found and the top of the access is an FB or
                            // SFB instance, plus targets treat the access as Temp; other targets
                            // keep the operand's own section.
                            if (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)ActPara).TopType == TypeClass.T_FB
                                || ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)ActPara).TopType == TypeClass.T_SFB)
                            {
                                if (IsPlusTarget)
                                {
                                    section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Temp;
                                }
                            }
                        }
                    }
                }

                return section;
            }
        }

        /// <summary>
        /// Wraps the given type in a new ISplSwType whose class is mapped to its base type but
        /// whose Rid and Name are kept. Class comparisons therefore see base types, while name
        /// comparisons still see the declared name.
        /// </summary>
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType ActType
        {
            get
            {
                return m_ActualType;
            }
            set
            {
                m_ActualType = GetSplType(value.Rid, Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType(value.TypeClass), value.Name);
            }
        }

        /// <summary>
        /// Stores the given value unchanged as FormalTypeHW and a base-type-mapped wrapper as
        /// FormalType. The two must stay paired, which is why AdaptBCDTypes and the concretize path
        /// write both fields directly.
        /// </summary>
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType FormalType
        {
            get
            {
                return m_FormalType;
            }
            set
            {
                m_FormalTypeHW = value;
                m_FormalType = GetSplType(value.Rid, Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType(value.TypeClass), value.Name);
            }
        }

        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType FormalTypeHW
        {
            get
            {
                return m_FormalTypeHW;
            }
        }

        /// <summary>
        /// Reads and writes the static s_FormalSection, so the section belongs to the most recent
        /// entry call of any instance.
        /// </summary>
        private Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section FormalSection
        {
            get { return s_FormalSection; }
            set { s_FormalSection = value; }
        }

        /// <summary>
        /// Shared in the same static way as FormalSection.
        /// </summary>
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass CalleeType
        {
            get { return s_CalleeType; }
            set { s_CalleeType = value; }
        }

        private System.Collections.Generic.IList<Siemens.Welrator.PlcLanguages.PLInterface.DataTypeConditions> DataTypeConditions
        {
            get
            {
                return m_DataTypeConditions;
            }

            set
            {
                m_DataTypeConditions = value;
            }
        }

        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockParameterInfo BlockParameter
        {
            get { return m_BlockParameter; }
            set { m_BlockParameter = value; }
        }

        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo BlockInterface
        {
            get { return m_BlockInterface; }
            set { m_BlockInterface = value; }
        }

        /// <summary>
        /// Fetches the STX syntax-check language service from the ident manager's context when no
        /// checker exists or its WorkingContext is gone, then hands it the current ident manager.
        /// It therefore needs IdentManager to be set first. A checker passed to the constructor is
        /// reused while its WorkingContext is non-null.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheckInternal SyntaxCheckInternal
        {
            get
            {
                // a new syntax check instance is loaded when none exists yet or its working context is missing
                if (m_SyntaxCheck == null || m_SyntaxCheck.WorkingContext == null)
                {
                    var context = IdentManager.ExternalContext.ContextBL;
                    m_SyntaxCheck = context.GetLanguageService(typeof(Siemens.Welrator.PlcLanguages.StatementTextEditor.ISTXSyntaxCheck)) as Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheckInternal;
                    // A hard cast: the internal ident manager must also implement
                    // IIdentManagerExternal, or an InvalidCastException is thrown.
                    m_SyntaxCheck.IdentManager = (Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal)IdentManager;
                }

                return m_SyntaxCheck;
            }
        }

        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction Instruction
        {
            get
            {
                return m_Instruction;
            }
            set
            {
                m_Instruction = value;
            }
        }

        private int ParaPos
        {
            get { return m_ParaPos; }
            set { m_ParaPos = value; }
        }

        private Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal CallInfo
        {
            get { return m_CallInfo; }
            set { m_CallInfo = value; }
        }

        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass OriginalType
        {
            get
            {
                return m_OriginalType;
            }
            set
            {
                m_OriginalType = value;
            }
        }

        private bool IsPlusTarget
        {
            get
            {
                return m_IsPlusTarget;
            }
        }

        #endregion Properties

        #region IAWLCheck Implementation

        // IAWLCheck implementation
        public int CheckParameterType(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager, int blockInterfaceRefId, int paraPos, int actParaRefId, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction instruction)
        {
            // Convenience overload that runs the full check and drops the error list.
            List<ErrorInfo> errorInfoList;
            return CheckParameterType(identManager, blockInterfaceRefId, paraPos, actParaRefId, instruction, out errorInfoList);
        }

        /// <summary>
        /// Entry point for calls described by ref ids. It resolves the actual operand and block
        /// interface through the ident manager, picks the formal parameter at paraPos and runs
        /// CheckType. No CallInfo is set, so sub-checks that need a call info skip. It returns
        /// CI_UNDEF for a missing actual, -2 for a missing interface or parameter list, and -99 for
        /// paraPos outside 1..Count. Example: with 3 parameters, paraPos 4 gives -99 and paraPos 3
        /// selects index 2.
        /// </summary>
        public int CheckParameterType(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager, int blockInterfaceRefId, int paraPos, int actParaRefId, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction instruction, out List<ErrorInfo> errorInfoList)
        {
            IdentManager = identManager as Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;
            if (IdentManager == null)
            {
                // The internal IIdentManager is required; an external-only manager is rejected
                // with this exception.
                throw new InvalidOperationException("IdentManager is null");
            }

            // A fresh list so the out value is set on every early return. CheckType later replaces
            // it with the list from the identifier check, which is null when no CallInfo is set,
            // as in this overload.
            errorInfoList = new List<ErrorInfo>();

            ActPara = IdentManager.Get(actParaRefId) as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand;
            BlockInterface = IdentManager.Get(blockInterfaceRefId) as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo;

            ParaPos = paraPos;
            // Resets the call-specific fields so values from an earlier call on this instance do
            // not leak into the checks.
            Instruction = null;   //no instruction
            DataTypeConditions = null;
            CallInfo = null;
            
            if (ActPara == null)
            {
                return CI_UNDEF;
            }
            if (BlockInterface == null || BlockInterface.BlockParameterInfos == null)
            {
                return -2;
            }

            if ((paraPos < 1) || (paraPos > BlockInterface.BlockParameterInfos.Count))
            {
                return -99;
            }

            // paraPos is one-based, so position 1 is element 0.
            BlockParameter = BlockInterface.BlockParameterInfos[paraPos - 1];
            var calleeTypeIdent = IdentManager.Get(BlockInterface.TypeOperandRefId);
            // T_UNDEF when the type operand ref id does not resolve to an IOperand.
            CalleeType = calleeTypeIdent is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand ? ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)calleeTypeIdent).Type.TypeClass : TypeClass.T_UNDEF;

            FormalType = BlockParameter.Type;

            // For an INT actual on the first parameter of the instruction with this VersionId,
            // only m_FormalType is forced to INT, bypassing the setter. FormalTypeHW keeps the
            // interface's type, so checks on the unmapped type still see the declared formal.
            if (instruction != null && ActType.TypeClass == TypeClass.T_INT && paraPos == 1 &&
                instruction.VersionId == new Guid("946649c2-0a0e-4a65-bff8-d1257527d189"))
            {
                this.m_FormalType = GetSplType(0, TypeClass.T_INT, TypeClass.T_INT.ToString());
            }

            // Set after FormalType because CheckType reads both.
            FormalSection = BlockParameter.Section;

            return CheckType(out errorInfoList);
        }

        public int CheckParameterType(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager, int blockInterfaceRefId, int paraPos, int actParaRefId, out List<ErrorInfo> errorInfoList)
        {
            // Passes null as instruction, so the INT special case of the main overload never
            // applies here.
            return CheckParameterType(identManager, blockInterfaceRefId, paraPos, actParaRefId, null, out errorInfoList);
        }

        /// <summary>
        /// Checks ICallInfo
        /// </summary>
        /// <param name="callInfo"></param>
        /// <param name="paraPos"></param>
        /// <param name="actPara"></param>
        /// <returns></returns>
        public int CheckParameterType(Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo, int paraPos, IReference actPara, out List<ErrorInfo> errorInfoList)
        {
            // Entry point for calls described by an ICallInfo. It handles two cases. In an
            // ordinary block call without a generic interface, the formal comes from
            // BlockParameterInfos. In a generic instruction call, it comes from
            // LibraryParameterExpanded together with instruction-specific data type conditions.
            // When neither case applies, it returns -2.
            errorInfoList = new List<ErrorInfo>();

            // An instruction given as the actual is rejected before any field is touched.
            if (actPara != null && actPara.Operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction)
            {
                return (int)Siemens.Welrator.PlcLanguages.BlockLogic.STL.Converter.AWLErrorCode.CI_INVALID_ACT_PARA;
            }

            // Missing or non-operand actuals give CI_UNDEF. These tests run before the null check
            // of callInfo, so a null callInfo with a null actual returns CI_UNDEF instead of
            // throwing.
            if (actPara == null || actPara.Operand == null || !(actPara.Operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand))
            {
                return CI_UNDEF;
            }

            if (callInfo == null)
                throw new ArgumentNullException("callInfo");

            // A hard cast: callInfo must implement ICallInfoInternal to supply the ident manager.
            IdentManager = ((Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal)callInfo).IdentManager;
            BlockInterface = callInfo.BlockInterfaceInfo;
            ActPara = (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)actPara.Operand;
            // A placeholder until a block interface or the generic branch sets a real callee type.
            CalleeType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_INVALID;

            ParaPos = paraPos;

            Instruction = null;
            DataTypeConditions = null;
            CallInfo = callInfo as Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal;

            if (BlockInterface != null)
            {
                if (BlockInterface.BlockParameterInfos != null)
                {
                    // The same one-based range rule as in the ref-id overload. Example: with 2
                    // parameters, paraPos 0 or 3 gives -99.
                    if ((paraPos < 1) || (paraPos > BlockInterface.BlockParameterInfos.Count))
                    {
                        return -99;
                    }
                    BlockParameter = BlockInterface.BlockParameterInfos[paraPos - 1];
                }

                var calleeTypeIdent = IdentManager.Get(BlockInterface.TypeOperandRefId);
                CalleeType = calleeTypeIdent is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand ? ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)calleeTypeIdent).Type.TypeClass : TypeClass.T_UNDEF;
            }
            else
            {
                // Cleared so that a BlockParameter from an earlier call is not reused by
                // CheckReference, CheckFBT or CheckItems.
                BlockParameter = null;
            }

            // Ordinary block call: formal type and section come from the selected block parameter.
            // No data type conditions are used, apart from D25 that CheckType adds for REF
            // formals.
            if (callInfo.GenericInterface == null && BlockInterface != null && BlockInterface.BlockParameterInfos != null && BlockParameter != null)
            {
                FormalType = BlockParameter.Type;
                FormalSection = BlockParameter.Section;
                return CheckType(out errorInfoList);
            }
            else if (callInfo.GenericInterface != null && callInfo.LibraryParameterExpanded != null)
            {
                if ((paraPos < 1) || (paraPos > callInfo.LibraryParameterExpanded.Length))
                {
                    return -99;
                }

                // Instructions that need an instance are treated as FB calls, others as FC calls.
                // CheckStringLength, for example, applies its exact-length rule only when the
                // callee is an FB or SFB block.
                CalleeType = callInfo.GenericInterface.NeedsInstance() ? Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_BLOCK_FB : Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_BLOCK_FC;
                // special check for FM
                var fmExtImpl = callInfo.GenericInterface.GetInstructionUsageForLocation(callInfo.CompileUnit.RefID, callInfo.UId)?.InstructionImplementation;
                // Instructions implemented as function modules get T_UNDEF as callee type instead.
                if (fmExtImpl != null
                  && fmExtImpl.GetImplementationDetails().Implementation
                  == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TypeOfInstructionImplementation.FUNCTION_MODULE)
                {
                    CalleeType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_UNDEF;
                }

                Instruction = callInfo.GenericInterface;
                // The expanded list is indexed one-based, like the block parameters.
                ILibraryParameterInfo tmpLibraryParam = callInfo.LibraryParameterExpanded[paraPos - 1];

                FormalType = tmpLibraryParam.Type;
                FormalSection = tmpLibraryParam.Section;
                // A formal type that cannot be resolved ends the check with the converter's
                // CI_PARA code, before any condition is loaded.
                if (this.FormalType.TypeClass == TypeClass.T_UNDEF)
                {
                    return (int)Siemens.Welrator.PlcLanguages.BlockLogic.STL.Converter.AWLErrorCode.CI_PARA;
                }
                // A template operation whose value reads UNDEF in any casing also ends the check
                // with CI_PARA.
                foreach (var opDef in callInfo.TemplateOperation.Values)
                {
                    if (opDef.ToUpperInvariant() == "UNDEF")
                    {
                        return (int)Siemens.Welrator.PlcLanguages.BlockLogic.STL.Converter.AWLErrorCode.CI_PARA;
                    }
                }
                // Replaces DataTypeConditions with the instruction-specific list for this
                // parameter.
                UpdateDataTypeConditions(callInfo, tmpLibraryParam);

                // Adds D25_REF_TO_ALLOWED before the first pass, so AdaptBCDTypes and both passes
                // see it; CheckType would add it again only if it were missing.
                if (tmpLibraryParam.Type.TypeClass == TypeClass.T_REF)
                {
                    AddConditionReferenceAllowed();
                }

                int res = AWLCheck.CI_OK;
                // BCD formals are turned into bit-string formals before either pass.
                this.AdaptBCDTypes();
                // An ANY actual under D3_CONCRETIZE skips the first pass and leaves res at CI_OK,
                // so only the ANY pass below runs.
                if (!(this.ActType.TypeClass == TypeClass.T_ANY && this.DataTypeConditions != null && this.DataTypeConditions.Contains(DataTypeCondition.D3_CONCRETIZE)))
                {
                    res = CheckType(out errorInfoList);
                }

                // any type actual inputs are concretized
                if (res == CI_OK && this.DataTypeConditions != null && this.DataTypeConditions.Contains(DataTypeCondition.D3_CONCRETIZE))
                {
                    // Second pass under D3_CONCRETIZE: the original formal class is saved, and the
                    // formal becomes ANY in both fields. Example: with formal INT and an ANY
                    // constant actual, the first pass is skipped and OriginalType becomes T_INT.
                    // CheckActParaConstant then accepts only an ANY constant with count 1 and
                    // datatyp (int)T_INT.
                    this.OriginalType = this.m_FormalType.TypeClass;
                    this.m_FormalType = this.m_FormalTypeHW = GetSplType(0, TypeClass.T_ANY, TypeClass.T_ANY.ToString());

                    res = CheckType(out errorInfoList);
                }

                return res;
            }

            // Reached when the call has no generic interface and the block call lacks a parameter
            // list or a block parameter. It is also reached when a generic interface exists
            // without expanded parameters.
            return -2;
        }

        /// <summary>
        /// Maps BCD formal types to bit strings: BCD8 to BYTE, BCD16 to WORD, BCD32 to DWORD and
        /// BCD64 to LWORD. The new type, with Rid 0, is written to both the mapped field and the HW
        /// field, and other classes are left untouched. The switch tests the formal type.
        /// </summary>
        private void AdaptBCDTypes()
        {
            TypeClass actualTypeClass = m_FormalType.TypeClass;
            switch (actualTypeClass)
            {
                case TypeClass.T_BCD8: m_FormalType = m_FormalTypeHW = GetSplType(0, TypeClass.T_BYTE, TypeClass.T_BYTE.ToString()); break;
                case TypeClass.T_BCD16: m_FormalType = m_FormalTypeHW = GetSplType(0, TypeClass.T_WORD, TypeClass.T_WORD.ToString()); break;
                case TypeClass.T_BCD32: m_FormalType = m_FormalTypeHW = GetSplType(0, TypeClass.T_DWORD, TypeClass.T_DWORD.ToString()); break;
                case TypeClass.T_BCD64: m_FormalType = m_FormalTypeHW = GetSplType(0, TypeClass.T_LWORD, TypeClass.T_LWORD.ToString()); break;
            }
        }

        /// <summary>
        /// Runs the sub-checks in a fixed order and returns the first result other than CI_UNDEF.
        /// Some sub-checks accept outright by returning CI_OK and so skip all later checks:
        /// CheckAlarm for HW_ANY with DWORD, CheckNullAddress, CheckTypeParameter, CheckFBT and
        /// CheckDbAny. If every sub-check passes, the pointer-section rule and the operand-kind
        /// checks run, and the strong or weak comparison gives the final result. The out list is
        /// the one from the identifier check.
        /// </summary>
        private int CheckType(out List<ErrorInfo> errorInfoList)
        {
            errorInfoList = new List<ErrorInfo>();
            // An actual whose type could not be resolved is rejected before any syntax-check call.
            if (this.ActType.TypeClass == TypeClass.T_UNDEF)
            {
                return (int)Siemens.Welrator.PlcLanguages.BlockLogic.STL.Converter.AWLErrorCode.CI_INVALID_ACT_PARA;
            }
            // REF formals need D25_REF_TO_ALLOWED in the conditions for the identifier and
            // null-address checks further down.
            if (this.FormalType.TypeClass == TypeClass.T_REF)
            {
                this.AddConditionReferenceAllowed();
            }
            TokenProperty operandProperty;
            // Any code other than CI_UNDEF becomes CI_IDENT_INVALID. Without CallInfo the
            // identifier check returns CI_UNDEF, and the chain continues.
            int errorCharacter = CheckIsIdentValid(ActPara, out operandProperty, out errorInfoList);
            if (errorCharacter != CI_UNDEF)
            {
                return CI_IDENT_INVALID;
            }
            errorCharacter = CheckAlarm();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckAccessSection();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckFailSafeAccess();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckStringCharAccess();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckIfOnlyArrayOfChars();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckIfOnlyArrayElements();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckNullAddress();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckPointer();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckAny();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckRemote();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            // The accessibility check may log a hint but still pass. The resulting warning code is
            // held until the final comparison and returned only when that comparison yields CI_OK.
            int accessibilityError;
            errorCharacter = CheckAccessibility(out accessibilityError);
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckVariant();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckTypeParameter();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }

            errorCharacter = CheckInputtypeEqualsOutputtype();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }

            errorCharacter = CheckInputLenEqualsOutputLen();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }

            errorCharacter = CheckPartQualifiedAccess();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }

            errorCharacter = CheckFBT();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }

            errorCharacter = CheckBlock_FBFCDB();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckReference();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            errorCharacter = CheckDbAny();
            if (errorCharacter != CI_UNDEF)
            {
                return errorCharacter;
            }
            // Address-of operands are limited by section: a local pointer (LCLPTR) only fits an
            // Input formal, and a global pointer (GLOBPTR) only fits an Output or Return formal.
            // Example: the address of a POE operand passed to an InOut formal gives
            // INCOMPAT_DATA_TYPES. Plus targets skip this rule for VARIANT formals.
            if (!IsPlusTarget || FormalType.TypeClass != TypeClass.T_VARIANT)
            {
                if (
                    ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.LCLPTR &&
                    FormalSection != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input)
                {
                    return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                }
                if (
                    ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.GLOBPTR &&
                    FormalSection != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output &&
                    FormalSection != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Return)
                {
                    return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                }
            }
            // A DB actual whose BlockType is MC8 is accepted outright for DB or MC8 formals.
            if (this.FormalType.TypeClass == TypeClass.T_BLOCK_DB || this.FormalType.TypeClass == TypeClass.T_BLOCK_MC8)
            {
                if (this.ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock &&
                    (this.ActPara as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock).BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.T_MC8)
                {
                    return CI_OK;
                }
            }

            // Local-scope operands that are neither addresses nor constants are judged only by
            // CheckActParaScopeLocal. They pass with CI_OK when it returns CI_UNDEF, and the
            // strong and weak checks do not run for them.
            if (this.ActPara.Scope == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.LOCAL &&
                !(this.ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAddress) &&
                !(this.ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant))
            {
                errorCharacter = CheckActParaScopeLocal();
                if (errorCharacter != CI_UNDEF)
                {
                    return errorCharacter;
                }
            }
            else if (FormalTypeHW.TypeClass == TypeClass.T_TAG)
            {
                errorCharacter = CheckTypeID();
                if (errorCharacter != CI_UNDEF)
                {
                    return errorCharacter;
                }
            }
            else
            {
                // For the remaining operands, access-specific prechecks run first and may switch
                // the final comparison to the weak, size-based variant.
                bool doWeakCheck = false;
                if (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess)
                {
                    errorCharacter = CheckActaParaSimpleAccess(ref doWeakCheck);
                    if (errorCharacter != CI_UNDEF)
                    {
                        return errorCharacter;
                    }
                }
                else if (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess)
                {
                    errorCharacter = CheckActaParaGlobalAccess(ref doWeakCheck);
                    if (errorCharacter != CI_UNDEF)
                    {
                        return errorCharacter;
                    }
                }
                else if (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAddress && ActType.TypeClass != TypeClass.T_ANY)
                {
                    errorCharacter = CheckActaParaAddress();
                    if (errorCharacter != CI_UNDEF)
                    {
                        return errorCharacter;
                    }
                }
                else if (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)
                {
                    errorCharacter = CheckActParaConstant();
                    if (errorCharacter != CI_UNDEF)
                    {
                        return errorCharacter;
                    }
                }

                int res;
                if (!doWeakCheck)
                {
                    res = AlStrongCheck();
                }
                else
                {
                    res = AlWeakCheck();
                }
                // A failing comparison wins. Otherwise accessibilityError is returned, which is 0
                // (equal to CI_OK) or CI_LOGGED_WARNING.
                return res != CI_OK ? res : accessibilityError;
            }
            return CI_OK;
        }

        /// <summary>
        /// True only on PLCs that support non-persistent FBT references, and only when the actual
        /// is not acceptable for the DB_ANY formal of the assignment-attempt instruction.
        /// </summary>
        private bool CheckAssignmentAttemptParameterIsInvalid()
        {
            return IsNonPersistentFbtReferenceSupported() &&
                IsInputInvalidForAssignmentAttempt(ActPara, FormalTypeHW);
        }

        /// <summary>
        /// Instance DBs of an FBT, meaning AufDB blocks that InstanceDBUtil recognises, are
        /// accepted. Otherwise the input is invalid when the formal is DB_ANY and the actual is
        /// neither DB_ANY nor NIL. Example: a DB_ANY formal with an INT actual gives true, and with
        /// a NIL actual gives false.
        /// </summary>
        private static bool IsInputInvalidForAssignmentAttempt(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand actualType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType formalType)
        {
            if ((actualType is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAufDBBlock) &&
                (InstanceDBUtil.IsIdentOfDataBlockOfFbt(actualType)))
            {
                return false;
            }

            return ((formalType.TypeClass == TypeClass.T_DB_ANY &&
              actualType.Type.TypeClass != TypeClass.T_DB_ANY) &&
                  actualType.Type.TypeClass != TypeClass.T_NIL);
        }

        /// <summary>
        /// Reads the internal feature set of the PLC behind the current ident manager anew on each
        /// call.
        /// </summary>
        private bool IsNonPersistentFbtReferenceSupported()
        {
            var featureSet = this.IdentManager.ExternalContext.ContextBL.PLC.GetFeatureSet<IInternalFeatureSet>();
            return featureSet.IsNonPersistentFbtReferenceSupported();
        }

        /// <summary>
        /// Public identifier check for one parameter of a call. It sets the ident manager, position
        /// and call info, and loads the instruction's data type conditions when the call has a
        /// generic interface with expanded parameters. It then adds D25 for REF formals and runs
        /// the ident-only check. It returns -99 for a position outside the expanded list, and
        /// unlike CheckParameterType it does not set ActPara or the formal type.
        /// </summary>
        public int CheckIsIdentValid(Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo, int paraPos, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType, out TokenProperty operandProperty, out List<ErrorInfo> errorInfoList)
        {
            operandProperty = TokenProperty.Operand;
            errorInfoList = new List<ErrorInfo>();

            // Thrown before any field is changed.
            if (callInfo == null)
                throw new ArgumentNullException("callInfo");
            IdentManager = ((Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal)callInfo).IdentManager;

            ParaPos = paraPos;
            Instruction = null;   //no instruction
            DataTypeConditions = null;
            CallInfo = callInfo as Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal;

            if (callInfo.GenericInterface != null && callInfo.LibraryParameterExpanded != null)
            {
                if ((paraPos < 1) || (paraPos > callInfo.LibraryParameterExpanded.Length))
                {
                    return -99;
                }

                Instruction = callInfo.GenericInterface;
                ILibraryParameterInfo tmpLibraryParam = callInfo.LibraryParameterExpanded[paraPos - 1];
                UpdateDataTypeConditions(callInfo, tmpLibraryParam);
            }

            if (formalType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_REF)
            {
                AddConditionReferenceAllowed();
            }

            return CheckIsIdentValid(ident, out operandProperty, out errorInfoList);
        }

        /// <summary>
        /// Replaces, rather than merges, any earlier list.
        /// </summary>
        private void UpdateDataTypeConditions(Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo, Siemens.Welrator.PlcLanguages.PLInterface.ILibraryParameterInfo param)
        {
            DataTypeConditions = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.CompilerUtility.GetDataTypeConditions(callInfo, param);
        }

        /// <summary>
        /// Ensures D25_REF_TO_ALLOWED is present exactly once. A null list becomes a new list
        /// holding only it, and an existing list object is extended in place.
        /// </summary>
        private void AddConditionReferenceAllowed()
        {
            if (DataTypeConditions == null)
            {
                DataTypeConditions = new System.Collections.Generic.List<Siemens.Welrator.PlcLanguages.PLInterface.DataTypeConditions>() { DataTypeCondition.D25_REF_TO_ALLOWED };
            }
            else
            {
                if (!DataTypeConditions.Contains(DataTypeCondition.D25_REF_TO_ALLOWED))
                {
                    DataTypeConditions.Add(DataTypeCondition.D25_REF_TO_ALLOWED);
                }
            }
        }

        /// <summary>
        /// Checks only Ident
        /// </summary>
        public int CheckIsIdentValid(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, out TokenProperty operandProperty, out List<ErrorInfo> errorInfoList)
        {
            // Asks the STL syntax check whether the identifier is valid as the actual operand of
            // CallInfo at ParaPos, and logs the findings into CallInfo.ErrorObject. It returns
            // CI_LOGGED_ERROR if the identifier stays invalid, else CI_UNDEF. Without CallInfo
            // there is nothing to check, and errorInfoList stays null.
            operandProperty = TokenProperty.Operand;
            errorInfoList = null;
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            //use the instruction id to find ident and check it

            int refOperandId = CallInfo.GetActPara(ParaPos).UId;

            bool valid;

            bool isCompile = CallInfo.IsCompile;
            bool errorFound = false;
            bool hasActParaIdentInvalidError = false;

            // The syntax check supplies operandProperty and errorInfoList directly; the code below
            // may adjust both.
            valid = SyntaxCheckInternal.CheckIsIdentValidSTL(refOperandId, ident, false, DataTypeConditions, isCompile, true, out errorInfoList, out operandProperty); // all blocks states are allowed

            if (!valid)
            {
                // Findings are dropped for a simple access in the ENO range: the identifier then
                // counts as valid and the list is cleared. A label-state DB or code-block operand
                // is handled as a normal finding even in that range.
                if (!(ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess) || ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess)ident).Range != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.ENO ||
                    (ident.IdentState == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IDENT_LABEL
                    && (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock || ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ICodeBlockOperand)))
                {
                    // Block-state errors (ALL_BLOCKSTATES_ARE_ALOWED) are logged only for
                    // identifiers that are not interface accesses; every other error is logged.
                    foreach (var errorInfo in errorInfoList)
                    {
                        if (errorInfo.BlockLogicError == BlockLogicError.ALL_BLOCKSTATES_ARE_ALOWED)
                        {
                            if (!(ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess))
                            {
                                this.CallInfo.ErrorObject.LogError(errorInfo);
                                errorFound = true;
                                hasActParaIdentInvalidError = true;
                            }
                        }
                        else
                        {
                            this.CallInfo.ErrorObject.LogError(errorInfo);
                            errorFound = true;
                        }
                    }

                    if (hasActParaIdentInvalidError)
                        operandProperty = TokenProperty.Operand;
                    // If nothing was logged, for instance when there were only block-state errors
                    // on an interface access, the identifier counts as valid.
                    if (!errorFound)
                    {
                        valid = true;
                        operandProperty = TokenProperty.Operand;
                    }
                }
                else
                {
                    valid = true;
                    errorInfoList.Clear();
                }
            }

            // Only an identifier that is still invalid yields CI_LOGGED_ERROR; CI_UNDEF lets
            // CheckType continue.
            if (valid == false)
            {
                return CI_LOGGED_ERROR;
            }

            return CI_UNDEF;
        }

        /// <summary>
        /// Applies only when CallInfo and data type conditions exist. It asks the syntax check
        /// whether the actual is an array element or a struct member as the conditions demand. Only
        /// an Output formal counts as OUT here; every other section, including Return, passes
        /// Undefined.
        /// </summary>
        private int CheckIfOnlyArrayElements()
        {
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            ErrorInfo errorInfo;
            //use the instruction id to find ident and check it
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;
            if (DataTypeConditions == null)
            {
                return CI_UNDEF;
            }
            PinDirection pinDirection = PinDirection.Undefined;
            if (FormalSection == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output)
            {
                pinDirection = PinDirection.OUT;
            }

            TypeClass dataType = TypeClass.T_UNDEF;
            // Under D23_IGNORE_INPUT_PARA_TYPE, the expected type is the formal type of the
            // partner parameter that FindCorrespondingParameterForEqualType finds.
            if (DataTypeConditions != null && DataTypeConditions.Contains(DataTypeCondition.D23_IGNORE_INPUT_PARA_TYPE))
            {
                int parameterPos = CompilerUtility.FindCorrespondingParameterForEqualType(ParaPos, CallInfo, DataTypeCondition.D23_IGNORE_INPUT_PARA_TYPE);
                ISplSwType formalType = CallInfo.GetFormalSWType(parameterPos);
                dataType = formalType.TypeClass;
            }

            if (!(SyntaxCheckInternal.CheckIsIdentArrayElementOrStructMember(refOperandId,
                ActPara, DataTypeConditions,
                pinDirection, dataType, out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }

            return CI_UNDEF;
        }

        /// <summary>
        /// Only actuals typed as FB, FC or DB blocks are checked, through CheckFBFCAsParameter, and
        /// only when CallInfo exists.
        /// </summary>
        private int CheckBlock_FBFCDB()
        {
            if (ActType.TypeClass != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_BLOCK_FB
                && ActType.TypeClass != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_BLOCK_FC
                && ActType.TypeClass != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_BLOCK_DB)
            {
                return CI_UNDEF;
            }
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            // Skipped when D24_EXPANDED_PARA_IS_BLOCK is set and the unmapped formal is a TAG.
            if (DataTypeConditions != null
                && DataTypeConditions.Contains(DataTypeCondition.D24_EXPANDED_PARA_IS_BLOCK)
                && FormalTypeHW.TypeClass == TypeClass.T_TAG)
            {
                return CI_UNDEF;
            }

            //use the instruction id to find ident and check it
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;
            ErrorInfo errorInfo;
            if (!(SyntaxCheckInternal.CheckFBFCAsParameter(refOperandId, ActPara, out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// When CallInfo and conditions exist, lets the syntax check enforce array-of-char
        /// conditions against the mapped formal type.
        /// </summary>
        private int CheckIfOnlyArrayOfChars()
        {
            if (DataTypeConditions == null)
            {
                return CI_UNDEF;
            }
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            ErrorInfo errorInfo;
            //use the instruction id to find ident and check it
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;
            ISplSwType[] expectedType = new ISplSwType[1] { FormalType };
            if (!(SyntaxCheckInternal.CheckOnlyArrayOfCharType(DataTypeConditions,
                ActPara, refOperandId, expectedType,
                out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Handles only TYPE formals, tested on the unmapped type. Success returns CI_OK rather
        /// than CI_UNDEF, so a passing TYPE formal is accepted and the remaining sub-checks are
        /// skipped.
        /// </summary>
        private int CheckTypeParameter()
        {
            if (CallInfo == null || FormalTypeHW.TypeClass != TypeClass.T_TYPE)
            {
                return CI_UNDEF;
            }
            ErrorInfo errorInfo;
            //use the instruction id to find ident and check it
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;

            string paraName = CallInfo.GetFormalParaSymbol(ParaPos);

            ISplSwType[] expectedType = new ISplSwType[1] { FormalType };
            if (!(SyntaxCheckInternal.CheckParameterType(ActPara,
                refOperandId, ActType.TypeClass, ActSection, paraName, out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }

            return CI_OK;
        }

        /// <summary>
        /// Validates an actual passed to a TAG formal. Its type class is derived with no gate
        /// exceptions and checked together with the parameter name and the data type conditions. It
        /// returns CI_LOGGED_ERROR after logging, else CI_UNDEF, and it reads CallInfo directly.
        /// </summary>
        private int CheckTypeID()
        {
            int result;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent baseIdent = this.ActPara;
            //use the instruction id to find ident and check it
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;

            string paraName = CallInfo.GetFormalParaSymbol(ParaPos);
            TypeClass typeClass = IdentInfo.TypeFromIdentForSyntaxCheck(baseIdent, IsPlusTarget, GateCheckExceptionRule.NO_EXCEPTION);

            result = CI_UNDEF;
            ErrorInfo errInfo;
            if (!(SyntaxCheckInternal.CheckTypeIdType(baseIdent, refOperandId, typeClass,
                paraName, DataTypeConditions, out errInfo)))
            {
                CallInfo.ErrorObject.LogError(errInfo);
                result = CI_LOGGED_ERROR;
            }

            return result;
        }

        /// <summary>
        /// Plus-target check for variable input arrays. When both D23_IGNORE_INPUT_PARA_TYPE and
        /// D22_VARIABLE_INPUT_ARRAY_TYPE are set, the actual must pass CheckArrayDataType against a
        /// generic ARRAY type. The partner parameter's formal type and this formal's pin direction
        /// are passed along.
        /// </summary>
        private int CheckInputLenEqualsOutputLen()
        {
            if (DataTypeConditions == null)
            {
                return CI_UNDEF;
            }

            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            if (!IsPlusTarget)
            {
                return CI_UNDEF;
            }

            if (DataTypeConditions.Contains(DataTypeCondition.D23_IGNORE_INPUT_PARA_TYPE) &&
                DataTypeConditions.Contains(DataTypeCondition.D22_VARIABLE_INPUT_ARRAY_TYPE))
            {
                int parameterPos = CompilerUtility.FindCorrespondingParameterForEqualType(ParaPos, CallInfo, DataTypeCondition.D23_IGNORE_INPUT_PARA_TYPE);
                int refOperandId = CallInfo.GetActPara(ParaPos).UId;
                ISplSwType currentType = CallInfo.GetFormalSWType(parameterPos);
                IMember member = null;

                PinDirection direction = GetPinDirection();
                string paraName = CallInfo.GetFormalParaSymbol(ParaPos);
                ErrorInfo errorInfo;
                if (!SyntaxCheckInternal.CheckArrayDataType(refOperandId, ActPara, new ISplSwType[] { Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.ToOperandSoftwareType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_ARRAY, false) },
                    member, GateCheckExceptionRule.NO_EXCEPTION, IsPlusTarget, direction, DataTypeConditions, paraName, currentType, out errorInfo))
                {
                    CallInfo.ErrorObject.LogError(errorInfo);
                    return CI_LOGGED_ERROR;
                }
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Plus-target check for instructions that need the same type on two parameters
        /// (D2_EQUAL_TYPES_NEEDED). It finds the partner parameter and compares against the
        /// partner's actual operand. MOVE and COMPTYPE, matched by display name ignoring case, get
        /// special rules. The final comparison at the end runs only for the lower of the two
        /// positions, so each pair is compared once.
        /// </summary>
        private int CheckInputtypeEqualsOutputtype()
        {
            if (DataTypeConditions == null)
            {
                return CI_UNDEF;
            }

            if (!IsPlusTarget)
            {
                return CI_UNDEF;
            }

            if (DataTypeConditions.Contains(DataTypeCondition.D2_EQUAL_TYPES_NEEDED))
            {
                bool isMove = Instruction.Display().Equals("MOVE", StringComparison.InvariantCultureIgnoreCase);
                bool isCompare = Instruction.Display().Equals("COMPTYPE", StringComparison.InvariantCultureIgnoreCase);

                int parameterPos = CompilerUtility.FindCorrespondingParameterForEqualType(ParaPos, CallInfo, DataTypeCondition.D2_EQUAL_TYPES_NEEDED);
                IReference refOperand = CallInfo.GetActPara(parameterPos);
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand correspondingIdent = refOperand == null ? null : refOperand.Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand;

                if (refOperand == null && isMove)
                {
                    //If there is no corrensponding Ident, it is because it is the return of an assignment attempt with an adapted return type. 
                    return CI_OK;
                }

                // MOVE uses REMOVE_ALL_REFERENCES and COMPTYPE uses
                // REMOVE_ALL_REFERENCES_TEMP_IN_OUT when types are derived below; other
                // instructions use no exception.
                var exceptionRule = GateCheckExceptionRule.NO_EXCEPTION;
                if (isMove)
                    exceptionRule = GateCheckExceptionRule.REMOVE_ALL_REFERENCES;
                else if (isCompare)
                    exceptionRule = GateCheckExceptionRule.REMOVE_ALL_REFERENCES_TEMP_IN_OUT;

                // Once a partner operand exists, formalType holds the partner's actual type. For
                // reference accesses and SDT or UDT DBs it is rebuilt from the class that
                // TypeFromIdentForSyntaxCheck derives with the chosen rule.
                var formalType = FormalType;
                if (correspondingIdent != null)
                {
                    formalType = correspondingIdent.Type;
                    if (IdentInfo.IsRefToAccess(correspondingIdent) ||
                        formalType.TypeClass == TypeClass.T_SDT_DB ||
                        formalType.TypeClass == TypeClass.T_UDT_DB)
                    {
                        formalType = GetSplType(correspondingIdent.Type.Rid, IdentInfo.TypeFromIdentForSyntaxCheck(correspondingIdent, IsPlusTarget, exceptionRule), correspondingIdent.Type.Name);
                    }
                }

                // Because && binds tighter than ||, this means a MOVE with a reference actual, or
                // an SDT_DB or UDT_DB actual. The result overwrites ActType for the rest of this
                // check and for every sub-check after it in CheckType.
                if (isMove && IdentInfo.IsRefToAccess(ActPara) ||
                    ActType.TypeClass == TypeClass.T_SDT_DB ||
                    ActType.TypeClass == TypeClass.T_UDT_DB)
                {
                    this.ActType = GetSplType(this.ActPara.Type.Rid, IdentInfo.TypeFromIdentForSyntaxCheck(this.ActPara, IsPlusTarget, GateCheckExceptionRule.REMOVE_ALL_REFERENCES), this.ActPara.Type.Name);
                }

                // MOVE and COMPTYPE reject FB, SFB and FB or FC block actuals with a logged error
                // that names the actual's type. The only exception is MOVE of a multi-DB AufDB
                // block into a DB_ANY partner, which is left without a verdict.
                if (isMove || isCompare)
                {
                    if (ActType.TypeClass == TypeClass.T_SFB ||
                        ActType.TypeClass == TypeClass.T_FB ||
                        ActType.TypeClass == TypeClass.T_BLOCK_FB ||
                        ActType.TypeClass == TypeClass.T_BLOCK_FC)
                    {
                        if (isMove && correspondingIdent != null &&
                            formalType.TypeClass == TypeClass.T_DB_ANY &&
                            this.ActPara is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAufDBBlock)
                        {
                            var aufDbBlock = this.ActPara as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAufDBBlock;
                            if (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)aufDbBlock).TypeOfDB == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.MULTI_DB)
                            {
                                return CI_UNDEF;
                            }
                        }

                        GetInterfaceNavigator(ActPara, out IMemberContainer actParaMemberNavigator);

                        int refOperandId = CallInfo.GetActPara(ParaPos).UId;
                        var tmpErrInfo = new ErrorInfo(refOperandId, isMove ? BlockLogicError.IO_TYPE_NOT_IDENTICAL : BlockLogicError.TYPE_OF_INPUT_MISSMATCHES_WITH_TYPE_OF_OUTPUT, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ActPara, actParaMemberNavigator));
                        this.CallInfo.ErrorObject.LogError(tmpErrInfo);
                        return CI_LOGGED_ERROR;
                    }
                }

                // MOVE into a reference partner at the second position: a VARIANT actual is
                // accepted only when it is a Static interface access; otherwise the types are
                // reported as mixed up.
                if (isMove && ParaPos == 2 &&
                    IdentInfo.IsRefToAccess(correspondingIdent) &&
                    ActType.TypeClass == TypeClass.T_VARIANT)
                {
                    var interfaceAccess = ActPara as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;
                    if (interfaceAccess == null || interfaceAccess.Section != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Static)
                    {
                        int refOperandId = CallInfo.GetActPara(ParaPos).UId;
                        var tmpErrInfo = new ErrorInfo(refOperandId, BlockLogicError.INPUT_AND_OUTPUT_TYPES_MIXED_UP, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(correspondingIdent, null), this.ActType.TypeClass);
                        CallInfo.ErrorObject.LogError(tmpErrInfo);
                        return CI_LOGGED_ERROR;
                    }
                }

                // When the partner comes before this parameter, the pair was compared while
                // checking the partner, so no verdict is given here.
                if (parameterPos < ParaPos)
                {
                    //the corresponding exists anyway

                    return CI_UNDEF;
                }

                if (parameterPos == -1)
                {
                    throw new AwlException("Corresponding parameter not found for equal type.");
                }

                // Without a partner operand there is nothing to compare with.
                if (refOperand == null || refOperand.Operand == null)
                {
                    return CI_UNDEF;
                }

                if (correspondingIdent == null)
                {
                    return CI_UNDEF;
                }

                // Outside MOVE, VARIANT on either side is not compared further, nor is ANY on
                // either side of an instruction call.
                if (!isMove)
                {
                    if (ActType.TypeClass == TypeClass.T_VARIANT || formalType.TypeClass == TypeClass.T_VARIANT)
                    {
                        return CI_UNDEF;
                    }
                }

                if (!isMove)
                {
                    if (ActType.TypeClass == TypeClass.T_ANY || formalType.TypeClass == TypeClass.T_ANY)
                    {
                        if (Instruction != null)
                        {
                            return CI_UNDEF;
                        }
                    }
                }

                // MOVE with a reference on at least one side.
                if (isMove)
                {
                    if (IdentInfo.IsRefToAccess(ActPara) || IdentInfo.IsRefToAccess(correspondingIdent))
                    {
                        ErrorInfo errorInfo;
                        int refOperandId = CallInfo.GetActPara(ParaPos).UId;

                        ISplSwType[] expectedType = new ISplSwType[1] { formalType };
                        Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section tmpSection = IdentInfo.GetSectionFromIdent(correspondingIdent, IsPlusTarget, expectedType, false);

                        // A reference actual into a VARIANT partner: the partner is checked as a
                        // VARIANT with references removed, and then its section and type must be
                        // allowed for the callee. Either failure is logged.
                        if (IdentInfo.IsRefToAccess(ActPara) && formalType.TypeClass == TypeClass.T_VARIANT)
                        {
                            if (!SyntaxCheckInternal.CheckVariantDataType(correspondingIdent, refOperandId, formalType.TypeClass, tmpSection, expectedType, "", GateCheckExceptionRule.REMOVE_ALL_REFERENCES, DataTypeConditions, out errorInfo))
                            {
                                CallInfo.ErrorObject.LogError(errorInfo);
                                return CI_LOGGED_ERROR;
                            }

                            var direction = GetPinDirection();

                            if (!SyntaxCheckInternal.CheckAccessSectionAndParamTypeIsAllowed(refOperandId, CalleeType, CheckTypeExceptionRule.NO_EXCEPTION, GateCheckExceptionRule.REMOVE_ALL_REFERENCES,
                                IsPlusTarget, false, correspondingIdent, tmpSection, formalType.TypeClass, (formalType.TypeClass == TypeClass.T_BOOL), direction,
                                tmpSection.ToString(), "", DataTypeConditions, out errorInfo))
                            {
                                CallInfo.ErrorObject.LogError(errorInfo);
                                return CI_LOGGED_ERROR;
                            }

                            return CI_UNDEF;
                        }
                        else if (IdentInfo.IsRefToAccess(ActPara) && !IdentInfo.IsRefToAccess(correspondingIdent)
                        || !IdentInfo.IsRefToAccess(ActPara) && IdentInfo.IsRefToAccess(correspondingIdent))
                        {
                            string typeName = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ActPara, null);

                            errorInfo = new ErrorInfo(refOperandId, BlockLogicError.TYPE_OF_INPUT_MISSMATCHES_WITH_TYPE_OF_OUTPUT, typeName);

                            CallInfo.ErrorObject.LogError(errorInfo);
                            return CI_LOGGED_ERROR;
                        }
                        else if (IsNonPersistentFbtReferenceSupported() &&
                            IdentInfo.IsRefToAccess(ActPara) && IdentInfo.IsRefToAccess(correspondingIdent)
                            && ActType.TypeClass == TypeClass.T_FBT
                            && formalType.TypeClass == TypeClass.T_FBT
                         )
                        {
                            if (!m_SyntaxCheck.CheckReferenceToFbtAssignment(refOperandId, correspondingIdent, ActPara, out errorInfo))
                            {
                                CallInfo.ErrorObject.LogError(errorInfo);
                                return CI_LOGGED_ERROR;
                            }
                            return CI_UNDEF;
                        }
                    }
                }

                // MOVE between plain values: STRING or WSTRING on either side gives a mismatch
                // code, returned without logging.
                if (isMove &&
                    !IdentInfo.IsRefToAccess(ActPara) &&
                    !IdentInfo.IsRefToAccess(correspondingIdent)
                    )
                {
                    if (formalType.TypeClass == TypeClass.T_STRING || ActType.TypeClass == TypeClass.T_STRING)
                    {
                        return (int)BlockLogicError.TYPE_OF_INPUT_MISSMATCHES_WITH_TYPE_OF_OUTPUT;
                    }

                    if (formalType.TypeClass == TypeClass.T_WSTRING || ActType.TypeClass == TypeClass.T_WSTRING)
                    {
                        return (int)BlockLogicError.TYPE_OF_INPUT_MISSMATCHES_WITH_TYPE_OF_OUTPUT;
                    }
                }

                // User types, FBs and FBTs on either side. Two pure user types that are not
                // references are compared member by member; otherwise class and name must be
                // identical.
                if (ActType.TypeClass == TypeClass.T_FBT ||
                    ActType.TypeClass == TypeClass.T_FB ||
                    ActType.TypeClass == TypeClass.T_UDT_DB ||
                    ActType.TypeClass == TypeClass.T_UDT ||
                    ActType.TypeClass == TypeClass.T_SDT ||
                    ActType.TypeClass == TypeClass.T_SDT_DB ||

                    formalType.TypeClass == TypeClass.T_FBT ||
                    formalType.TypeClass == TypeClass.T_FB ||
                    formalType.TypeClass == TypeClass.T_UDT ||
                    formalType.TypeClass == TypeClass.T_SDT ||
                    formalType.TypeClass == TypeClass.T_SDT_DB
                    )
                {
                    if (IdentInfo.IsUserType(ActType.TypeClass) && IdentInfo.IsUserType(formalType.TypeClass) && !IdentInfo.IsRefToAccess(ActPara) && !IdentInfo.IsRefToAccess(correspondingIdent))
                    {
                        return CheckComplexDataTypeInputEqualsOutput(correspondingIdent, isMove, isCompare);
                    }

                    return CheckUDTDataTypeInputEqualsOutput(formalType);
                }

                // STRUCT and ARRAY actuals are compared member by member against the partner.
                if (ActType.TypeClass == TypeClass.T_STRUCT || ActType.TypeClass == TypeClass.T_ARRAY)
                {
                    return CheckComplexDataTypeInputEqualsOutput(correspondingIdent, isMove, isCompare);
                }

                // Because && binds tighter than ||, this means a DB block actual with a DB
                // partner, or an ANY, UDT_DB or UDT actual; these go through the DB comparison.
                if (ActType.TypeClass == TypeClass.T_BLOCK_DB &&
                    correspondingIdent is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock
                    ||
                    ActType.TypeClass == TypeClass.T_ANY ||
                    ActType.TypeClass == TypeClass.T_UDT_DB ||
                    ActType.TypeClass == TypeClass.T_UDT
                    )
                {
                    return CheckDBInputEqualsOutput(correspondingIdent, isCompare, isMove);
                }

                // MOVE rejects VARIANT, POINTER and BOOL actuals that reach this point.
                if (isMove)
                {
                    if (ActType.TypeClass == TypeClass.T_VARIANT || ActType.TypeClass == TypeClass.T_POINTER || ActType.TypeClass == TypeClass.T_BOOL)
                    {
                        return (int)BlockLogicError.DATA_TYPES_NOT_COMPATIBLE;
                    }
                }

                // A MOVE constant that CheckConstant accepts for the partner's type class passes.
                // Ref id 0 is passed, and the ErrorInfo from that call is discarded.
                if (isMove &&
                    ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant &&
                    ActPara.Scope == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.CONSTANT &&
                    SyntaxCheckInternal.CheckConstant(0, ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)ActPara).ConstantValue, formalType.TypeClass, out ErrorInfo errorInfo2))
                {
                    return CI_OK;
                }
                // Different classes are tolerated when the actual class equals the base type of
                // the partner's class, or when a DB block meets DB_ANY. Example: a partner whose
                // class maps to base type INT, with an INT actual, gives CI_UNDEF. Any other
                // difference gives INPUT_AND_OUTPUT_TYPES_MIXED_UP.
                if (ActType.TypeClass != formalType.TypeClass)
                {
                    if (ActType.TypeClass == Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType(formalType.TypeClass))
                    {
                        return CI_UNDEF;
                    }

                    if ((ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)
                        && (formalType.TypeClass == TypeClass.T_DB_ANY))
                    {
                        return CI_UNDEF;
                    }

                    return (int)BlockLogicError.INPUT_AND_OUTPUT_TYPES_MIXED_UP;
                }
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Compares DB-like operands for the equal-type rule. An ANY actual is rejected, and each
        /// side's DB type is read from IDBBlockInternal operands, with UNDEF for others. Examples:
        /// INSTANCE against STD gives mixed up; STD on either side gives a member comparison; both
        /// INSTANCE gives IO_TYPE_NOT_IDENTICAL. A MULTI_DB actual passes only if its type name
        /// equals the partner's.
        /// </summary>
        private int CheckDBInputEqualsOutput(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand formalIdent, bool isCompare, bool isMove)
        {
            if (ActPara.Type.TypeClass == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.T_ANY)
            {
                return (int)BlockLogicError.PARAMETER_MAY_NOT_BE_BLOCK_DB;
            }

            Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType dbType1 = ActPara is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDBBlockInternal ? ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)(Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDBBlockInternal)ActPara).TypeOfDB : Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UNDEF;
            Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType dbType2 = formalIdent is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDBBlockInternal ? ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)(Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDBBlockInternal)formalIdent).TypeOfDB : Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UNDEF;

            if (dbType1 != dbType2
                && dbType1 != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UNDEF
                && dbType2 != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UNDEF)
            {
                return (int)BlockLogicError.INPUT_AND_OUTPUT_TYPES_MIXED_UP;
            }

            if (dbType1 == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.STD
                || dbType2 == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.STD)
            {
                return CheckComplexDataTypeInputEqualsOutput(formalIdent, isMove, isCompare);
            }

            // explicit allowed DBInstance to Multi-DB. This requires GUID checking during runtime.
            if (dbType1 == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.MULTI_DB)
            {
                if (ActType.Name != formalIdent.Type.Name)
                {
                    return (int)BlockLogicError.INPUT_AND_OUTPUT_TYPES_MIXED_UP;
                }
            }

            else if (dbType1 != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UNDEF && dbType2 != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UNDEF)
            {
                return (int)BlockLogicError.IO_TYPE_NOT_IDENTICAL;
            }

            return CI_UNDEF;
        }

        /// <summary>
        /// Class and, through IdentInfo.IsNameEqual, type name must match. The name is read from
        /// ActPara.Type, the declared type, and not from the mapped ActType.
        /// </summary>
        private int CheckUDTDataTypeInputEqualsOutput(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType formalType)
        {
            if (formalType.TypeClass != ActType.TypeClass)
            {
                return (int)BlockLogicError.INPUT_AND_OUTPUT_TYPES_MIXED_UP;
            }

            if (!IdentInfo.IsNameEqual(ActPara.Type.Name, formalType.Name))
            {
                return (int)BlockLogicError.INPUT_AND_OUTPUT_TYPES_MIXED_UP;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Member-wise equality check of two structured operands through their interface
        /// navigators. It accepts early for UDT-typed DB blocks (UDT_DB counts as UDT), a partner
        /// without a navigator, or a simple non-structured access, provided class and name match.
        /// Otherwise the array dimensions decide whether the navigators swap roles before
        /// CompareNavigatorItem compares them. For MOVE, a dimension failure is still logged as a
        /// mismatch after a passing comparison.
        /// </summary>
        private int CheckComplexDataTypeInputEqualsOutput(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent formalIdent, bool isMove, bool isCompare)
        {
            // get navigators
            GetInterfaceNavigator(ActPara, out IMemberContainer actParaMemberNavigator);
            GetInterfaceNavigator(formalIdent, out IMemberContainer identMemberNavigator);

            PinDirection direction = GetPinDirection();

            bool isSimpleAccess = (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess) && !(ActPara is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IStructuredTagAccess);

            var tmpActType = ActPara.Type.TypeClass;
            if (tmpActType == TypeClass.T_UDT_DB)
            {
                tmpActType = TypeClass.T_UDT;
            }

            if ((((ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)
                && (tmpActType == TypeClass.T_UDT)
                || identMemberNavigator == null)
                || isSimpleAccess)
                && (CheckUDTDataTypeInputEqualsOutput(((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)formalIdent).Type)) == CI_UNDEF)
            {
                return CI_UNDEF;
            }

            // relax the strict check for MOVE (allow swapping the source-/ dest-type)
            bool isValid = SyntaxCheckInternal.CheckArrayDimensionsOnMove(actParaMemberNavigator, GateCheckExceptionRule.REMOVE_ALL_REFERENCES);

            // When the actual's array dimensions fail the MOVE check, the two navigators swap
            // roles, so the comparison below runs in the other direction.
            if (!isValid)
            {
                IMemberContainer tmpNav = actParaMemberNavigator;
                actParaMemberNavigator = identMemberNavigator;
                identMemberNavigator = tmpNav;
            }

            // check if type is allowed
            GateCheckExceptionRule exceptionRule = GateCheckExceptionRule.REMOVE_ALL_REFERENCES;

            // COMPTYPE uses REMOVE_ALL_REFERENCES_TEMP_IN_OUT, the same rule as in
            // CheckInputtypeEqualsOutputtype.
            if (isCompare)
            {
                exceptionRule = GateCheckExceptionRule.REMOVE_ALL_REFERENCES_TEMP_IN_OUT;
            }

            // check if type is ok
            ErrorInfo errorInfo;

            int refOperandId = CallInfo.GetActPara(ParaPos).UId;
            string paraName = "";
            if (CallInfo != null)
            {
                paraName = CallInfo.GetFormalParaSymbol(ParaPos);
            }

            if (!(SyntaxCheckInternal.CompareNavigatorItem(refOperandId, ActPara, identMemberNavigator,
                exceptionRule, direction, DataTypeConditions, paraName, out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);

                // do not log another error when check has already failed
                return CI_LOGGED_ERROR;
            }

            if (isMove && !isValid)
            {
                errorInfo = new ErrorInfo(refOperandId, BlockLogicError.TYPE_OF_INPUT_MISSMATCHES_WITH_TYPE_OF_OUTPUT,
                    IdentInfo.GetTypeNameFromIdentForSyntaxCheck(formalIdent, actParaMemberNavigator));
                CallInfo.ErrorObject.LogError(errorInfo);

                return CI_LOGGED_ERROR;
            }

            return CI_UNDEF;
        }

        /// <summary>
        /// Returning CI_OK for a HW_ANY formal with a DWORD actual ends CheckType early with
        /// acceptance.
        /// </summary>
        private int CheckAlarm()
        {
            // no type checking for onboard io passed to an event parameter
            if (FormalTypeHW.TypeClass == TypeClass.T_HW_ANY && ActType.TypeClass == TypeClass.T_DWORD)
                return CI_OK;
            // For alarm-type formals, a storage actual must live in Input or Temp. Its unmapped
            // type class must also equal the unmapped formal class, or the result is
            // INCOMPAT_DATA_TYPES. Non-alarm formals get CI_UNDEF.
            if (ParserUtilities.IsAlarmType(FormalTypeHW.TypeClass))
            {
                if (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage &&
                    (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)ActPara).Section != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input &&
                     ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)ActPara).Section != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Temp))
                {
                    return (int)BlockLogicError.DP_TEMP_ONLY;
                }
                if (ActPara.Type.TypeClass == FormalTypeHW.TypeClass)
                {
                    return CI_OK;
                }
                return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Checks actuals for REF formals. An actual that is not a reference access gets no
        /// verdict. A reference actual must reference the same type class as the formal's
        /// referenced type, with UDT_DB counted as UDT and SDT_DB as SDT. Structured types are then
        /// compared member-wise, SDTs by name, and FBT references through CheckReferenceToFbtCall.
        /// </summary>
        private int CheckReference()
        {
            if (FormalType.TypeClass != TypeClass.T_REF)
            {
                return CI_UNDEF;
            }

            // Base-type REF inputs of a generic instruction take only DB_ANY actuals. Every other
            // actual, reference or not, gives INCOMPAT_DATA_TYPES.
            if (IsInstructionFormalParameterOfBaseTypeReference() && FormalSection == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input)
            {
                if (ActPara.Type.TypeClass == TypeClass.T_DB_ANY)
                {
                    return CI_OK;
                }
                return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
            }

            if (IdentInfo.IsRefToAccess(ActPara) == false)
            {
                return CI_UNDEF;
            }

            TypeClass typeClass = IdentInfo.TypeFromIdentForSyntaxCheck(ActPara, IsPlusTarget, GateCheckExceptionRule.ALL_EXCEPTIONS_NOT_IN_REF_CHAIN);
            TypeClass referencedTypeClass = TypeClass.T_UNDEF;

            //check with new mechanism
            if (BlockParameter != null)
            {
                IMember blockParameterMember = BlockParameter.GetMember();
                var tmpRefType = (blockParameterMember?.SplType) as Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplReferenceType;
                // Without a reference SplType on the member, referencedTypeClass stays T_UNDEF, so
                // any actual with a defined derived class is reported as incompatible below.
                if (tmpRefType != null)
                {
                    referencedTypeClass = tmpRefType.ReferencedType.TypeClass;
                    if (referencedTypeClass == TypeClass.T_UDT_DB)
                    {
                        referencedTypeClass = TypeClass.T_UDT;
                    }
                    if (referencedTypeClass == TypeClass.T_SDT_DB)
                    {
                        referencedTypeClass = TypeClass.T_SDT;
                    }
                }

                if (referencedTypeClass != typeClass)
                {
                    return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                }

                if (referencedTypeClass == TypeClass.T_UDT_DB ||
                    referencedTypeClass == TypeClass.T_UDT ||
                    referencedTypeClass == TypeClass.T_ARRAY ||
                    referencedTypeClass == TypeClass.T_STRUCT
                    )
                {
                    return CheckItems();
                }
                if (referencedTypeClass == TypeClass.T_SDT ||
                    referencedTypeClass == TypeClass.T_SDT_DB
                    )
                {
                    return CheckSDTName();
                }
                // For other referenced types, FBT reference actuals are checked against the block
                // parameter member when non-persistent FBT references are supported.
                if (IsNonPersistentFbtReferenceSupported())
                {
                    var actRefType = this.ActPara.Type as Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplReferenceType;
                    if (actRefType != null &&
                       actRefType.ReferencedType.TypeClass == TypeClass.T_FBT)
                    {
                        int refOperandId = CallInfo.GetActPara(ParaPos).UId;
                        ErrorInfo tmpErrorInfo;
                        if (!m_SyntaxCheck.CheckReferenceToFbtCall(refOperandId, blockParameterMember, ActPara, out tmpErrorInfo))
                        {
                            this.CallInfo.ErrorObject.LogError(tmpErrorInfo);
                            return CI_LOGGED_ERROR;
                        }
                    }
                }
            }

            // The assignment-attempt rule runs whether or not a block parameter exists.
            if (IsNonPersistentFbtReferenceSupported() && !CheckParameterAssignmentIsValid(typeClass))
            {
                return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Only matters for the instruction with the assignment-attempt library object id, and the
        /// formal type at position 1 decides. If that formal is DB_ANY, the derived class must be
        /// FBT; if it is VARIANT, FBT is forbidden. Example: position 1 is VARIANT and the derived
        /// class is T_FBT, giving false and therefore INCOMPAT_DATA_TYPES in CheckReference.
        /// </summary>
        private bool CheckParameterAssignmentIsValid(TypeClass typeClass)
        {
            if (m_Instruction != null)
            {
                if (m_Instruction.LibraryObjectId.ToString() == C_AssignmentAttemptTypeGuid)
                {
                    var fbtRefType = CallInfo.GetFormalSWType(1);
                    if ((fbtRefType.TypeClass == TypeClass.T_DB_ANY &&
                        typeClass != TypeClass.T_FBT) ||
                        (fbtRefType.TypeClass == TypeClass.T_VARIANT &&
                        typeClass == TypeClass.T_FBT))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Applies to REF_TO, FBT, SFB and FB formals. The actual qualifies as an FB, FBT, SFB or
        /// REF_TO, or as a DB block or DB_ANY after type derivation; other actuals get no verdict.
        /// The extended type information comes from the instruction's pin or from the block
        /// parameter member. On success the accessibility check runs and the result is CI_OK, which
        /// ends CheckType.
        /// </summary>
        private int CheckFBT()
        {
            if (FormalType.TypeClass != TypeClass.T_REF_TO && FormalType.TypeClass != TypeClass.T_FBT && FormalType.TypeClass != TypeClass.T_SFB && FormalType.TypeClass != TypeClass.T_FB)
            {
                return CI_UNDEF;
            }

            bool typeOK =
                ActType.TypeClass == TypeClass.T_REF_TO
                || ActType.TypeClass == TypeClass.T_FB
                || ActType.TypeClass == TypeClass.T_FBT
                || ActType.TypeClass == TypeClass.T_SFB;

            TypeClass actTypeClass = ActType.TypeClass;
            if (!typeOK)
            {
                actTypeClass = IdentInfo.TypeFromIdentForSyntaxCheck(ActPara, IsPlusTarget, GateCheckExceptionRule.ALL_EXCEPTIONS_NOT_IN_REF_CHAIN);
                // means the actType could be an FB (multiFB)
                if ((actTypeClass == TypeClass.T_BLOCK_DB) || (actTypeClass == TypeClass.T_DB_ANY))
                {
                    typeOK = true;
                }
            }

            if (!typeOK)
            {
                return CI_UNDEF;
            }

            IIECPLObject identExtendedHwInfo;
            GateCheckExceptionRule gateCheckExceptionRule = GateCheckExceptionRule.NO_EXCEPTION;
            // Instruction calls keep NO_EXCEPTION. Block calls use ALL_EXCEPTIONS_NOT_IN_REF_CHAIN
            // and the external block logic of the block parameter's member.
            if (Instruction != null)
            {
                // parameters of type FBT of instructions must be checked against a formal parameter of an appropriate extended type
                identExtendedHwInfo = IdentInfo.GetPinExtendedTypeFBT(Instruction, FormalType);
            }
            else
            {
                gateCheckExceptionRule = GateCheckExceptionRule.ALL_EXCEPTIONS_NOT_IN_REF_CHAIN;
                IMember blockParameterMember = BlockParameter.GetMember();
                identExtendedHwInfo = blockParameterMember != null ? blockParameterMember.TypeData.GetExternalBlockLogic() : null;
            }

            ErrorInfo errorInfo;
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;
            string paraName = CallInfo.GetFormalParaSymbol(ParaPos);

            ISplSwType[] expectedType = new ISplSwType[1] { FormalType };
            if (!(SyntaxCheckInternal.CheckFBTDataType(ActPara, refOperandId, paraName, expectedType, identExtendedHwInfo,
                gateCheckExceptionRule, actTypeClass, GetPinDirection(), FormalType.Rid, out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }
            int accessibilityError;
            int ret = CheckAccessibility(out accessibilityError);
            if (ret != CI_UNDEF)
            {
                return ret;
            }
            return CI_OK;
        }

        /// <summary>
        /// Lets the syntax check decide whether the actual's section and type class may go to this
        /// formal of this callee. ANY, POINTER and TYPE formals select a matching exception rule. A
        /// failure is logged and ends the chain; a passing result that carries a HelpId is also
        /// logged, but the chain continues.
        /// </summary>
        private int CheckAccessSection()
        {
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            ErrorInfo errorInfo;
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;
            string paraName = CallInfo.GetFormalParaSymbol(ParaPos);

            CheckTypeExceptionRule checkTypeException = CheckTypeExceptionRule.NO_EXCEPTION;
            switch (FormalType.TypeClass)
            {
                case TypeClass.T_ANY:
                    checkTypeException = CheckTypeExceptionRule.ANY;
                    break;
                case TypeClass.T_POINTER:
                    checkTypeException = CheckTypeExceptionRule.POINTER;
                    break;
                case TypeClass.T_TYPE:
                    checkTypeException = CheckTypeExceptionRule.ALL_ALLOWED;
                    break;
            }

            if (!(SyntaxCheckInternal.CheckAccessSectionAndParamTypeIsAllowed(refOperandId, CalleeType, checkTypeException, GateCheckExceptionRule.NO_EXCEPTION,
                IsPlusTarget, true, ActPara, ActSection, ActPara.Type.TypeClass, (FormalType.TypeClass == TypeClass.T_BOOL), GetPinDirection(), FormalSection.ToString(), paraName, DataTypeConditions,
                out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }
            if (errorInfo.HelpId != null)
            {
                CallInfo.ErrorObject.LogError(errorInfo);
            }

            return CI_UNDEF;
        }

        /// <summary>
        /// Checks fail-safe access rules against the compile unit's parent, using the data flow
        /// direction of the formal. All findings are logged, but only an error or warning among
        /// them stops the chain; purely informational findings let it continue.
        /// </summary>
        private int CheckFailSafeAccess()
        {
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;

            ErrorInfo[] errorInfos;
            if (!SyntaxCheckInternal.CheckFailSafeAccess(ActPara, refOperandId,
                CallInfo.CompileUnit.Parent, GetPinDirectionForClientSyntaxCheck(), out errorInfos))
            {
                // log all errors
                foreach (ErrorInfo errorInfo in errorInfos)
                {
                    CallInfo.ErrorObject.LogError(errorInfo);
                }
                if (errorInfos.Any(a => a.MessageClass == MessageClass.Error || a.MessageClass == MessageClass.Warning))
                {
                    return CI_LOGGED_ERROR;
                }
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Hands string and char access validation to the syntax check, and logs and stops on
        /// failure.
        /// </summary>
        private int CheckStringCharAccess()
        {
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            ErrorInfo errorInfo;
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;
            if (!SyntaxCheckInternal.CheckStringCharAccess(refOperandId, ActPara, out errorInfo))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Applies to POINTER formals, tested on the unmapped type. Block-like actuals are allowed
        /// only as DB blocks of type INSTANCE, STD, HEAP or MULTI_INSTANCE, or as a DB that was not
        /// found and has type UNDEF. The pointer check then runs with the callee's block class
        /// mapped to a block type class.
        /// </summary>
        private int CheckPointer()
        {
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            if (FormalTypeHW.TypeClass != TypeClass.T_POINTER)
            {
                return CI_UNDEF;
            }

            bool isOK = true;
            switch (ActPara.Type.TypeClass)
            {
                case TypeClass.T_BLOCK_FB:
                case TypeClass.T_BLOCK_FC:
                case TypeClass.T_BLOCK_DB:
                case TypeClass.T_BLOCK_SDB:
                case TypeClass.T_BLOCK_SFB:
                case TypeClass.T_BLOCK_SFC:
                case TypeClass.T_BLOCK_OB:
                case TypeClass.T_DB_ANY:
                case TypeClass.T_DB_WWW:
                case TypeClass.T_DB_DYN:
                    // Example: a found DB block of type ARRAY_DB is rejected with
                    // PARAMETER_MAY_NOT_BE_BLOCK_DB, while an unresolved DB with IDENT_NOT_FOUND
                    // set and type UNDEF is allowed. A non-DB operand of these classes, such as an
                    // FC block, is rejected.
                    if (!(ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)
                        || (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)ActPara).TypeOfDB != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.INSTANCE
                        && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)ActPara).TypeOfDB != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.STD
                        && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)ActPara).TypeOfDB != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.HEAP
                        && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)ActPara).TypeOfDB != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.MULTI_INSTANCE
                        && ((ActPara.IdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IDENT_NOT_FOUND) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.UNDEF
                        || ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)ActPara).TypeOfDB != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UNDEF)))
                    {
                        isOK = false;
                    }
                    break;
            }
            if (!isOK)
            {
                return (int)BlockLogicError.PARAMETER_MAY_NOT_BE_BLOCK_DB;
            }

            ErrorInfo errorInfo;
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;
            string paraName = CallInfo.GetFormalParaSymbol(ParaPos);

            ISplSwType[] expectedType = new ISplSwType[1] { FormalTypeHW };
            GateCheckExceptionRule gateCheckExceptionRule = GateCheckExceptionRule.ALL_EXCEPTIONS_IN_AND_IN_OUTS;

            TypeClass dbType = TypeClass.T_UNDEF;
            // FB, SFB, FC and SFC callees map to the matching T_BLOCK_ class; any other callee, or
            // none, leaves T_UNDEF.
            var codeBlock = GetCodeBlock();
            if (codeBlock != null)
            {
                switch (codeBlock.Blocktype)
                {
                    case BlockClass.T_FB:
                        dbType = TypeClass.T_BLOCK_FB;
                        break;

                    case BlockClass.T_SFB:
                        dbType = TypeClass.T_BLOCK_SFB;
                        break;

                    case BlockClass.T_FC:
                        dbType = TypeClass.T_BLOCK_FC;
                        break;

                    case BlockClass.T_SFC:
                        dbType = TypeClass.T_BLOCK_SFC;
                        break;
                }
            }

            if (!(SyntaxCheckInternal.CheckPointerDataType(ActPara, refOperandId, paraName, gateCheckExceptionRule, expectedType, GetPinDirection(), dbType, out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Hands the partly qualified access check to the syntax check, with parameter name and
        /// callee type.
        /// </summary>
        private int CheckPartQualifiedAccess()
        {
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            string paraName = CallInfo.GetFormalParaSymbol(ParaPos);
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;

            ErrorInfo errorInfo;
            if (!(SyntaxCheckInternal.CheckPartQualifiedAccess(refOperandId, ActPara, paraName, CalleeType, out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// For remote-ANY formals, a NIL address with storage ref id 0 is not checked. All other
        /// actuals are checked with ALL_EXCEPTIONS_NOT_IN_REF_CHAIN.
        /// </summary>
        private int CheckRemote()
        {
            if ((FormalTypeHW.TypeClass != TypeClass.T_ANY_REMOTE))
            {
                return CI_UNDEF;
            }
            // Parameters of remote SFBs with type ANY and remote area pointer with value zero shall not be checked.
            if (ActType.TypeClass == TypeClass.T_NIL && ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAddress && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAddress)ActPara).SimaticStorageRefID == 0)
            {
                return CI_UNDEF;
            }

            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            string paraName = CallInfo.GetFormalParaSymbol(ParaPos);
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;

            ErrorInfo errorInfo;
            if (!(SyntaxCheckInternal.CheckRemoteDateType(ActPara, refOperandId,
                paraName, GateCheckExceptionRule.ALL_EXCEPTIONS_NOT_IN_REF_CHAIN, out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Two-stage accessibility check. Constants first go through CheckAccessibilityConstant;
        /// then every operand, constants included, goes through CheckAccessibility with the
        /// formal's member in the callee interface. A failure is logged and ends the chain. A pass
        /// that carries a HelpId is logged and reported through accessibilityError as
        /// CI_LOGGED_WARNING.
        /// </summary>
        private int CheckAccessibility(out int accessibilityError)
        {
            accessibilityError = 0;
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            string paraName = CallInfo.GetFormalParaSymbol(ParaPos);
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;

            ErrorInfo errorInfo;
            if ((ActPara as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant) != null)
            {
                GateCheckExceptionRule gateCheckExceptionRule = GateCheckExceptionRule.ALL_EXCEPTIONS_NOT_IN_REF_CHAIN;
                // MOVE is matched case-sensitively here, unlike the case-insensitive match in
                // CheckInputtypeEqualsOutputtype.
                if (Instruction != null && Instruction.Display() == "MOVE")
                {
                    gateCheckExceptionRule = GateCheckExceptionRule.REMOVE_ALL_REFERENCES;
                }
                if (!(SyntaxCheckInternal.CheckAccessibilityConstant(ActPara,
                    ParserUtilities.GetParameterAccessKind(FormalSection), refOperandId,
                    DataTypeConditions, FormalType, paraName, gateCheckExceptionRule, CalleeType, out errorInfo)))
                {
                    CallInfo.ErrorObject.LogError(errorInfo);
                    return CI_LOGGED_ERROR;
                }
            }

            GateCheckExceptionRule ex = GateCheckExceptionRule.ALL_EXCEPTIONS_NOT_IN_REF_CHAIN;

            // FB and REF_TO formals use TEMP_CHECK for the second stage.
            if (FormalType.TypeClass == TypeClass.T_FB || FormalType.TypeClass == TypeClass.T_REF_TO)
            {
                ex = GateCheckExceptionRule.TEMP_CHECK;
            }

            // The second stage is skipped for the assignment-attempt instruction on PLCs that
            // support non-persistent FBT references.
            if (IsNonPersistentFbtReferenceSupported() && m_Instruction != null)
            {
                if (m_Instruction.LibraryObjectId.ToString() == C_AssignmentAttemptTypeGuid)
                {
                    return CI_UNDEF;
                }
            }

            // Null when the callee has no member view or no member of that symbol; the cast below
            // then passes null on.
            var member = GetMember(ParaPos);

            if (!(SyntaxCheckInternal.CheckAccessibility(ActPara, ParserUtilities.GetParameterAccessKind(FormalSection),
                refOperandId,
                DataTypeConditions, FormalType, ex, paraName, CalleeType, (IMemberContainer)member, out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }

            if (errorInfo.HelpId != null)
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                accessibilityError = CI_LOGGED_WARNING;
            }


            return CI_UNDEF;
        }

        /// <summary>
        /// Applies to ANY formals, tested on the unmapped type. Counters and timers are rejected on
        /// plus targets, and block-like actuals follow the same DB rule as CheckPointer. The ANY
        /// check receives an empty list in place of null conditions.
        /// </summary>
        private int CheckAny()
        {
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            if (FormalTypeHW.TypeClass != TypeClass.T_ANY)
            {
                return CI_UNDEF;
            }

            bool isOK = true;
            switch (ActPara.Type.TypeClass)
            {
                case TypeClass.T_COUNTER:
                case TypeClass.T_TIMER:
                    if (IsPlusTarget)
                    {
                        isOK = false;
                    }

                    break;

                case TypeClass.T_BLOCK_FB:
                case TypeClass.T_BLOCK_FC:
                case TypeClass.T_BLOCK_DB:
                case TypeClass.T_BLOCK_SDB:
                case TypeClass.T_BLOCK_SFB:
                case TypeClass.T_BLOCK_SFC:
                case TypeClass.T_BLOCK_OB:
                case TypeClass.T_DB_ANY:
                case TypeClass.T_DB_WWW:
                case TypeClass.T_DB_DYN:
                    if (!(ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)
                        || (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)ActPara).TypeOfDB != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.INSTANCE
                        && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)ActPara).TypeOfDB != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.STD
                        && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)ActPara).TypeOfDB != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.HEAP
                        && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)ActPara).TypeOfDB != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.MULTI_INSTANCE
                        && ((ActPara.IdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IDENT_NOT_FOUND) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.UNDEF
                        || ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)ActPara).TypeOfDB != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.UNDEF)))
                    {
                        isOK = false;
                    }
                    break;
            }
            if (!isOK)
            {
                return (int)BlockLogicError.PARAMETER_MAY_NOT_BE_BLOCK_DB;
            }

            ErrorInfo errorInfo;
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;
            string paraName = CallInfo.GetFormalParaSymbol(ParaPos);

            ISplSwType[] expectedType = new ISplSwType[1] { FormalTypeHW };
            GateCheckExceptionRule gateCheckExceptionRule = GateCheckExceptionRule.ALL_EXCEPTIONS_IN_AND_IN_OUTS;
            System.Collections.Generic.IList<DataTypeCondition> dataTypeConditions = DataTypeConditions;
            if (dataTypeConditions == null)
            {
                dataTypeConditions = new List<Siemens.Welrator.PlcLanguages.PLInterface.DataTypeConditions>();
            }

            TypeClass dbType = TypeClass.T_UNDEF;
            var codeBlock = GetCodeBlock();
            if (codeBlock != null)
            {
                switch (codeBlock.Blocktype)
                {
                    case BlockClass.T_FB:
                        dbType = TypeClass.T_BLOCK_FB;
                        break;

                    case BlockClass.T_SFB:
                        dbType = TypeClass.T_BLOCK_SFB;
                        break;

                    case BlockClass.T_FC:
                        dbType = TypeClass.T_BLOCK_FC;
                        break;

                    case BlockClass.T_SFC:
                        dbType = TypeClass.T_BLOCK_SFC;
                        break;
                }
            }

            if (!(SyntaxCheckInternal.CheckAnyDataType(ActPara, refOperandId, paraName, gateCheckExceptionRule,
                dataTypeConditions, expectedType, GetPinDirection(), dbType, out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// VARIANT checks. For MOVE and BLKMOV a POINTER actual is refused; MOVE then stops here
        /// with no verdict, while BLKMOV goes on. The check applies to VARIANT formals and to
        /// DB_ANY actuals under D2_EQUAL_TYPES_NEEDED.
        /// </summary>
        private int CheckVariant()
        {
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            if (Instruction != null)
            {
                if (Instruction.Display() == "MOVE" || Instruction.Display() == "BLKMOV")
                {
                    // Display names are compared exactly here.
                    if (ActType.TypeClass == TypeClass.T_POINTER)
                    {
                        return (int)BlockLogicError.PARAMETER_MAY_NOT_BE_BLOCK_DB;
                    }
                    if (Instruction.Display() == "MOVE")
                    {
                        return CI_UNDEF;
                    }
                }
            }

            bool isVariant = false;
            if (FormalTypeHW.TypeClass == TypeClass.T_VARIANT)
            {
                isVariant = true;
            }
            // DB_ANY actuals under D2_EQUAL_TYPES_NEEDED are also checked as VARIANT, whatever the
            // formal is.
            if (ActType.TypeClass == TypeClass.T_DB_ANY && DataTypeConditions != null && DataTypeConditions.Contains(DataTypeCondition.D2_EQUAL_TYPES_NEEDED))
            {
                isVariant = true;
            }

            if (!isVariant)
            {
                return CI_UNDEF;
            }

            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent actIdent = ActPara;
            int refOperandId = CallInfo.GetActPara(ParaPos).UId;
            ISplSwType[] expectedType = new ISplSwType[1] { FormalType };
            string paraName = CallInfo.GetFormalParaSymbol(ParaPos);
            TypeClass typeClass;
            Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section;
            GateCheckExceptionRule ex = GateCheckExceptionRule.ALL_EXCEPTIONS_NOT_IN_REF_CHAIN;

            // Instruction calls use TEMP_CHECK_FOR_VARIANT_ONLY. EQ_Type, NE_Type, EQ_ElemType and
            // NE_ElemType use FIRST_REFERENCE_ANY_OR_VARIANT_EXCEPTION_NOT_IN_REF_CHAIN, and block
            // calls keep ALL_EXCEPTIONS_NOT_IN_REF_CHAIN.
            if (Instruction != null)
            {
                ex = GateCheckExceptionRule.TEMP_CHECK_FOR_VARIANT_ONLY;
                string instructionName = Instruction.Display();
                if (instructionName == "EQ_Type" || instructionName == "NE_Type" || instructionName == "EQ_ElemType" || instructionName == "NE_ElemType")
                {
                    ex = GateCheckExceptionRule.FIRST_REFERENCE_ANY_OR_VARIANT_EXCEPTION_NOT_IN_REF_CHAIN;
                }
            }

            typeClass = IdentInfo.TypeFromIdentForSyntaxCheck(actIdent, IsPlusTarget, ex);
            section = IdentInfo.GetSectionFromIdent(actIdent, IsPlusTarget, expectedType, true);

            ErrorInfo errorInfo;
            if (!(SyntaxCheckInternal.CheckVariantDataType(actIdent, refOperandId, typeClass, section, expectedType, paraName, ex,
                DataTypeConditions, out errorInfo)))
            {
                CallInfo.ErrorObject.LogError(errorInfo);
                return CI_LOGGED_ERROR;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Prechecks for simple accesses. Because &amp;&amp; binds tighter than ||, the weak
        /// comparison is chosen for untagged accesses in LOCPTR, POE, IOE, LCLPTR or GLOBPTR, and
        /// for any access in RP_SB, DIX or DIW. For POINTER and ANY formals, GLOBPTR into Input or
        /// InOut gives FORMAL_INOUT_EXPECTED, and LCLPTR into Output gives
        /// FORMAL_INOUT_OR_TEMP_EXPECTED. Plus targets refuse DIX and DIW.
        /// </summary>
        private int CheckActaParaSimpleAccess(ref bool doWeakCheck)
        {
            var actParaSimAcc = ActPara as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
            if (actParaSimAcc.TagRef == null &&
                (ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.LOCPTR ||
                ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.POE ||
                ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.IOE ||
                ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.LCLPTR ||
                ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.GLOBPTR)
                ||
                (ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RP_SB ||
                 ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.DIX ||
                 ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.DIW
                 ))
            {
                doWeakCheck = true;
            }

            if (FormalType.TypeClass == TypeClass.T_POINTER || FormalType.TypeClass == TypeClass.T_ANY)
            {
                if (FormalSection == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input
                    || FormalSection == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut)
                {
                    if (ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.GLOBPTR)
                    {
                        return (int)BlockLogicError.FORMAL_INOUT_EXPECTED;
                    }
                }

                if (FormalSection == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output)
                {
                    if (ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.LCLPTR)
                    {
                        return (int)BlockLogicError.FORMAL_INOUT_OR_TEMP_EXPECTED;
                    }
                }
            }

            if (ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.DIX
                || ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.DIW)
            {
                if (IsPlusTarget)
                {
                    return (int)BlockLogicError.ADHOC_ABSOLUT_DISALLOWED;
                }
            }

            return CI_UNDEF;
        }

        /// <summary>
        /// Global accesses without access objects, or with a non-zero modifier, are compared with
        /// the weak check.
        /// </summary>
        private int CheckActaParaGlobalAccess(ref bool doWeakCheck)
        {
            var globalAccess = ActPara as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess;
            if (globalAccess.AccessObjects == null || globalAccess.AccessModifier != 0)
            {
                doWeakCheck = true;
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Handles the null address: an address operand of type NIL whose storage ref id is 0.
        /// VARIANT formals accept it under D21 or D19, refuse it with a logged error for MOVE, and
        /// accept it otherwise. POINTER, ANY and NREF formals accept it, and FB, FBT and REF_TO
        /// accept it when CheckNullMultiFb passes. REF accepts it under D25 for Input formals and
        /// logs CONSTANT_TYPE_UNALLOWED for other sections; other cases get no verdict.
        /// </summary>
        private int CheckNullAddress()
        {
            var addr = ActPara as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAddress;
            if (addr == null)
            {
                return CI_UNDEF;
            }

            if (ActType.TypeClass != TypeClass.T_NIL)
            {
                return CI_UNDEF;
            }

            var refId = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAddress)ActPara).SimaticStorageRefID;
            if (refId != 0)
            {
                return CI_UNDEF;
            }


            switch (FormalType.TypeClass)
            {
                case TypeClass.T_VARIANT:
                    {
                        if (DataTypeConditions != null)
                        {
                            if (DataTypeConditions.Contains(DataTypeCondition.D21_POINTER_TO_ALLOWED)
                                || DataTypeConditions.Contains(DataTypeCondition.D19_ANY_ALLOWED))
                            {
                                return CI_UNDEF;
                            }
                        }

                        if (Instruction != null && Instruction.Display().Equals("MOVE", StringComparison.InvariantCultureIgnoreCase))
                        {
                            int refOperandId = 0;
                            if (CallInfo != null)
                            {
                                refOperandId = CallInfo.GetActPara(ParaPos).UId;
                            }
                            ErrorInfo errorInfo = new ErrorInfo(refOperandId, BlockLogicError.NIL_POINTER_NOT_ALLOWED);
                            CallInfo.ErrorObject.LogError(errorInfo);
                            return CI_LOGGED_ERROR;
                        }

                        return CI_OK;
                    }
                case TypeClass.T_POINTER:
                case TypeClass.T_ANY:
                case TypeClass.T_NREF:
                    return CI_OK;
                case TypeClass.T_FB:
                case TypeClass.T_FBT:
                case TypeClass.T_REF_TO:
                    if (CallInfo != null)
                    {
                        int refOperandId = CallInfo.GetActPara(ParaPos).UId;
                        ErrorInfo errorInfo;
                        if (!(SyntaxCheckInternal.CheckNullMultiFb(refOperandId, this.FormalType.Rid, out errorInfo)))
                        {
                            CallInfo.ErrorObject.LogError(errorInfo);
                            return CI_LOGGED_ERROR;
                        }
                    }

                    return CI_OK;

                case TypeClass.T_REF:
                    if (this.DataTypeConditions != null && this.DataTypeConditions.Contains(DataTypeCondition.D25_REF_TO_ALLOWED))
                    {
                        // NIL has to be checked in the corresponding instructions
                        if (CallInfo != null && this.FormalSection != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input)
                        {
                            int refOperandId = CallInfo.GetActPara(ParaPos).UId;
                            ErrorInfo errorInfo = new ErrorInfo(refOperandId, BlockLogicError.CONSTANT_TYPE_UNALLOWED);
                            CallInfo.ErrorObject.LogError(errorInfo);
                            return CI_LOGGED_ERROR;
                        }

                        return CI_OK;
                    }
                    break;

                default:
                    break;
            }

            return CI_UNDEF;
        }

        /// <summary>
        /// Address operands that are not null addresses must go to POINTER formals, and the
        /// addressed storage must not be an FC parameter access.
        /// </summary>
        private int CheckActaParaAddress()
        {
            if (CheckNullAddress() == CI_OK)
            {
                return CI_OK;
            }

            if (FormalType.TypeClass != TypeClass.T_POINTER)
            {
                return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
            }

            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage pointed;
            pointed = (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)IdentManager.Get(((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAddress)ActPara).SimaticStorageRefID);
            if ((pointed as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess).IsFCParaAccess())
            {
                return (int)BlockLogicError.FC_PARA_POINTER_NOT_ALLOWED;
            }

            return CI_UNDEF;
        }

        /// <summary>
        /// Checks local-scope actuals, skipped for VARIANT, ANY and POINTER formals. When the
        /// static CheckType rejects the classes, two cases still pass: a qualifying interface
        /// access of a non-struct class with equal VaSizeof width, and a DB_ANY actual whose formal
        /// is a non-reference block-kind member. Anything else gives DATA_TYPES_NOT_COMPATIBLE.
        /// Compatible structured and string types go on to CheckItems or CheckSDTName.
        /// </summary>
        private int CheckActParaScopeLocal()
        {
            if (this.FormalType.TypeClass != TypeClass.T_VARIANT &&
                this.FormalType.TypeClass != TypeClass.T_ANY &&
                this.FormalType.TypeClass != TypeClass.T_POINTER)
            {
                //Do Standard Syntaxcheck
                if (CheckType(FormalType.TypeClass, ActType.TypeClass, DataTypeConditions) == AWLCheck.C.False)
                {
                    if (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)
                    {
                        var interfaceAccess = (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)ActPara;
                        // Because && binds tighter than ||, this means a Static access without
                        // access objects, or any access with a non-zero modifier. Example: WORD
                        // against INT gives 16 and 16 and passes; two classes outside the VaSizeof
                        // table both give 0 and also pass.
                        if (interfaceAccess.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Static
                            && (interfaceAccess.AccessObjects == null || interfaceAccess.AccessObjects.Length == 0)
                            || interfaceAccess.AccessModifier != 0)
                        {
                            if (!Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand.PlusExpandUtilities.IsStruct(ActType.TypeClass) && VaSizeof(ActType.TypeClass) == VaSizeof(FormalType.TypeClass))
                            {
                                return CI_OK;
                            }
                        }
                    }

                    if (CallInfo != null && ActPara.Type.TypeClass == TypeClass.T_DB_ANY)
                    {
                        IMemberDataView memberView = GetMemberDataView();
                        if (memberView == null)
                        {
                            return (int)BlockLogicError.DATA_TYPES_NOT_COMPATIBLE;
                        }

                        AccessResult accessResult = memberView.Lookup(new AccessPath { { CallInfo.GetFormalParaSymbol(ParaPos) } });
                        if (accessResult.State == AccessLookupResult.Found
                            && accessResult.Member.TypeData.Kind == Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Block
                            && !accessResult.Member.TypeData.IsReference)
                        {
                            return CI_OK;
                        }
                    }

                    return (int)BlockLogicError.DATA_TYPES_NOT_COMPATIBLE;
                }

                if (ActType.TypeClass == TypeClass.T_STRUCT ||
                    ActType.TypeClass == TypeClass.T_ARRAY ||
                    ActType.TypeClass == TypeClass.T_UDT_DB ||
                    ActType.TypeClass == TypeClass.T_UDT ||
                    ActType.TypeClass == TypeClass.T_STRING ||
                    ActType.TypeClass == TypeClass.T_WSTRING)
                {
                    return CheckItems();
                }

                if (ActType.TypeClass == TypeClass.T_SDT ||
                    ActType.TypeClass == TypeClass.T_SDT_DB)
                {
                    return CheckSDTName();
                }
            }

            return CI_UNDEF;
        }

        /// <summary>
        /// Compares the actual's type name, as read by the syntax check, with the formal's name. A
        /// mismatch gives DATA_TYPES_NOT_COMPATIBLE, and a match gives CI_OK.
        /// </summary>
        private int CheckSDTName()
        {
            string actName = SyntaxCheckInternal.GetTypeNameFromIdent(ActPara);
            string formalName = this.FormalType.Name;
            if (!IdentInfo.IsNameEqual(actName, formalName))
            {
                return (int)BlockLogicError.DATA_TYPES_NOT_COMPATIBLE;
            }
            return CI_OK;
        }

        /// <summary>
        /// Applies only when both sides are UDT or UDT_DB. A name match gives CI_OK; anything else
        /// gives CI_UNDEF, so the caller continues with member checks.
        /// </summary>
        private int CheckUDTName()
        {
            if ((this.FormalType.TypeClass != TypeClass.T_UDT &&
                 this.FormalType.TypeClass != TypeClass.T_UDT_DB) ||
                (this.ActType.TypeClass != TypeClass.T_UDT &&
                this.ActType.TypeClass != TypeClass.T_UDT_DB))
            {
                return CI_UNDEF;
            }

            string actName = SyntaxCheckInternal.GetTypeNameFromIdent(ActPara);
            string formalName = this.FormalType.Name;
            if (IdentInfo.IsNameEqual(actName, formalName))
            {
                return CI_OK;
            }

            return CI_UNDEF;
        }

        /// <summary>
        /// Checks constant actuals. Non-plus targets refuse DATE_AND_TIME and STRING constants of
        /// the formal's own class, and CHAR into STRING. Instruction parameters with D0_NUMERIC but
        /// not D3_CONCRETIZE refuse constants. Apart from POINTER, ANY and VOID constants, only
        /// Input formals take constants; ANY formals need ANY constants, and POINTER formals need
        /// POINTER or VOID. Finally, a constant that is not type-qualified has its value checked
        /// against the formal.
        /// </summary>
        private int CheckActParaConstant()
        {
            var actParaConstant = ActPara as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant;

            if (!IsPlusTarget) // reject cross fertilisation of Types
            {
                if (this.ActType.TypeClass == this.FormalType.TypeClass)
                {
                    if (actParaConstant.Type.TypeClass == TypeClass.T_DATE_AND_TIME ||
                        actParaConstant.Type.TypeClass == TypeClass.T_STRING)
                    {
                        return (int)BlockLogicError.DP_TEMP_ONLY;
                    }
                }

                // reject cross fertilisation of Types
                if (this.ActType.TypeClass == TypeClass.T_CHAR &&
                    this.FormalType.TypeClass == TypeClass.T_STRING)
                {
                    return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                }
            }
            if (Instruction != null &&
                DataTypeConditions != null &&
                DataTypeConditions.Contains(DataTypeCondition.D0_NUMERIC) &&
                !DataTypeConditions.Contains(DataTypeCondition.D3_CONCRETIZE))
            {
                return (int)BlockLogicError.CONSTANT_TYPE_UNALLOWED;
            }

            if (ActType.TypeClass != TypeClass.T_POINTER &&
                ActType.TypeClass != TypeClass.T_ANY &&
                ActType.TypeClass != TypeClass.T_VOID &&
                (FormalSection != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input))
            {
                return (int)BlockLogicError.CONSTANT_TYPE_UNALLOWED;
            }

            if (FormalType.TypeClass == TypeClass.T_ANY &&
                ActType.TypeClass != TypeClass.T_ANY)
            {
                return (int)BlockLogicError.CONSTANT_TYPE_UNALLOWED;
            }

            if (FormalType.TypeClass == TypeClass.T_POINTER &&
                ActType.TypeClass != TypeClass.T_POINTER &&
                ActType.TypeClass != TypeClass.T_VOID)
            {
                return (int)BlockLogicError.CONSTANT_TYPE_UNALLOWED;
            }

            if (this.SyntaxCheckInternal != null)
            {
                var type = FormalType.TypeClass;
                if (this.DataTypeConditions != null && this.DataTypeConditions.Contains(DataTypeCondition.D3_CONCRETIZE))
                {
                    // Under D3_CONCRETIZE only an ANY constant with count 1 whose datatyp equals
                    // OriginalType passes, and its value is then checked as ANY. Example:
                    // OriginalType T_INT with AnyVal.count 2 gives DP_TEMP_ONLY.
                    if ((ActType.TypeClass != TypeClass.T_ANY) || (actParaConstant.ConstantValue.AnyVal.count != 1) || (actParaConstant.ConstantValue.AnyVal.datatyp != (int)OriginalType))
                    {
                        return (int)BlockLogicError.DP_TEMP_ONLY;
                    }
                    type = TypeClass.T_ANY;
                }
                if (!Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsTypeQualifiedConstant(ActPara, type, IsPlusTarget))
                {
                    // MOVE constants that are not type-qualified are left unchecked here.
                    if (Instruction != null && Instruction.Display() == "MOVE")
                    {
                        //Do not check syntax
                        return CI_UNDEF;
                    }
                    var constVal = actParaConstant.ConstantValue; //The raw value of a constant
                    // a data block constant can be passed to a DB_ANY parameter
                    if (type == TypeClass.T_DB_ANY && constVal.DataType == TypeClass.T_BLOCK_DB)
                    {
                        return CI_OK;
                    }

                    ErrorInfo errorInfo;
                    int refOperandId = CallInfo != null ? CallInfo.GetActPara(ParaPos).UId : 0;
                    // The value is checked against the unmapped formal class, or against ANY on
                    // the concretize path. Without CallInfo a failure is returned as DP_TEMP_ONLY
                    // without logging; with CallInfo the error is logged.
                    if (SyntaxCheckInternal.CheckConstant(refOperandId, constVal, type != TypeClass.T_ANY ? FormalTypeHW.TypeClass : type, out errorInfo))
                    {
                        return CI_OK;
                    }
                    else if (CallInfo == null)
                        return (int)BlockLogicError.DP_TEMP_ONLY;
                    else
                    {
                        CallInfo.ErrorObject.LogError(errorInfo);
                        return CI_LOGGED_ERROR;
                    }
                }
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// Strong comparison, chosen by the actual type class, and D22_VARIABLE_INPUT_ARRAY_TYPE
        /// accepts anything. Structured and string types need a matching formal class, or ANY,
        /// POINTER or VARIANT, followed by member or name checks. Block types, pointers, ANY and
        /// elementary types have their own rules. A mismatched constant reports
        /// CONSTANT_RESTRICTIONS_NOT_REACHED instead of INCOMPAT_DATA_TYPES.
        /// </summary>
        private int AlStrongCheck()
        {
            if (this.DataTypeConditions != null && this.DataTypeConditions.Contains(DataTypeCondition.D22_VARIABLE_INPUT_ARRAY_TYPE))
            {
                return CI_OK;
            }

            switch (ActType.TypeClass)
            {
                case TypeClass.T_FB:
                case TypeClass.T_SFB:
                    // Because && binds tighter than ||, the rules apply on non-plus targets unless
                    // the formal is POINTER, and on any target when the classes differ. A
                    // multi-instance actual into anything but an FB-like formal gives
                    // DP_TEMP_ONLY. Other FB and SFB actuals need an FB-like or VARIANT formal.
                    if (!IsPlusTarget && FormalType.TypeClass != TypeClass.T_POINTER || ActType.TypeClass != FormalType.TypeClass)
                    {
                        if (Siemens.Welrator.PlcLanguages.BlockLogic.SyntaxCheck.IsIdentMultiInstance(ActPara)
                            && FormalType.TypeClass != TypeClass.T_REF_TO
                            && FormalType.TypeClass != TypeClass.T_FBT
                            && FormalType.TypeClass != TypeClass.T_SFB
                            && FormalType.TypeClass != TypeClass.T_FB
                            )
                        {
                            return (int)BlockLogicError.DP_TEMP_ONLY;
                        }

                        if (FormalType.TypeClass != TypeClass.T_REF_TO &&
                            FormalType.TypeClass != TypeClass.T_FBT &&
                            FormalType.TypeClass != TypeClass.T_SFB &&
                            FormalType.TypeClass != TypeClass.T_FB &&
                            FormalType.TypeClass != TypeClass.T_VARIANT
                            )
                        {
                            return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                        }
                    }

                    break;

                case TypeClass.T_COUNTER:
                case TypeClass.T_TIMER:
                    // Counters and timers fit only their own class or ANY.
                    if (ActType.TypeClass != FormalType.TypeClass)
                    {
                        if (FormalType.TypeClass == TypeClass.T_ANY)
                        {
                            return CI_OK;
                        }
                        else
                        {
                            return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                        }
                    }
                    break;

                case TypeClass.T_STRING:
                    if (FormalType.TypeClass == TypeClass.T_ANY ||
                        FormalType.TypeClass == TypeClass.T_POINTER ||
                        FormalType.TypeClass == TypeClass.T_VARIANT)
                    {
                        return CI_OK;
                    }
                    if (FormalType.TypeClass != TypeClass.T_STRING)
                    {
                        return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                    }
                    return CheckItems();

                case TypeClass.T_WSTRING:
                    if (FormalType.TypeClass == TypeClass.T_ANY ||
                        FormalType.TypeClass == TypeClass.T_POINTER ||
                        FormalType.TypeClass == TypeClass.T_VARIANT)
                    {
                        return CI_OK;
                    }
                    if (FormalType.TypeClass != TypeClass.T_WSTRING)
                    {
                        return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                    }
                    return CheckItems();

                case TypeClass.T_ARRAY:
                    if (FormalType.TypeClass == TypeClass.T_ANY ||
                        FormalType.TypeClass == TypeClass.T_POINTER ||
                        FormalType.TypeClass == TypeClass.T_VARIANT)
                    {
                        return CI_OK;
                    }
                    if (FormalType.TypeClass != TypeClass.T_ARRAY)
                    {
                        return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                    }
                    return CheckItems();

                case TypeClass.T_STRUCT:
                case TypeClass.T_UDT:
                case TypeClass.T_SDT:
                case TypeClass.T_UDT_DB:
                case TypeClass.T_SDT_DB:
                    if (FormalType.TypeClass == TypeClass.T_ANY ||
                        FormalType.TypeClass == TypeClass.T_POINTER ||
                        FormalType.TypeClass == TypeClass.T_VARIANT)
                    {
                        return CI_OK;
                    }

                    // Non-plus targets refuse UDT-typed DB blocks for UDT formals.
                    if (!IsPlusTarget && ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)
                    {
                        if (FormalType.TypeClass == TypeClass.T_UDT || FormalType.TypeClass == TypeClass.T_UDT_DB)
                        {
                            if (ActType.TypeClass == TypeClass.T_UDT || ActType.TypeClass == TypeClass.T_UDT_DB)
                            {
                                return (int)BlockLogicError.DP_TEMP_ONLY;
                            }
                        }
                    }

                    if (FormalType.TypeClass != TypeClass.T_STRUCT &&
                        FormalType.TypeClass != TypeClass.T_UDT &&
                        FormalType.TypeClass != TypeClass.T_UDT_DB &&
                        FormalType.TypeClass != TypeClass.T_SDT &&
                        FormalType.TypeClass != TypeClass.T_SDT_DB)
                    {
                        return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                    }

                    if (ActType.TypeClass == TypeClass.T_SDT ||
                        ActType.TypeClass == TypeClass.T_SDT_DB)
                    {
                        return CheckSDTName();
                    }

                    return CheckItems();

                case TypeClass.T_BLOCK_FB:
                case TypeClass.T_BLOCK_FC:
                case TypeClass.T_BLOCK_DB:
                case TypeClass.T_BLOCK_SDB:
                case TypeClass.T_BLOCK_SFB:
                case TypeClass.T_BLOCK_SFC:
                case TypeClass.T_DB_ANY:
                    // Different block classes. A DB into POINTER, or an FB block into an FB-like
                    // formal, only needs the block to be found. SFB or FB blocks into SFB or FB
                    // formals pass, and a DB into VARIANT goes on. Every other pairing is
                    // incompatible, except DB into STRUCT and the MOVE and BLKMOV case below.
                    if (ActType.TypeClass != FormalType.TypeClass &&
                        FormalType.TypeClass != TypeClass.T_ANY)
                    {
                        if ((ActType.TypeClass == TypeClass.T_BLOCK_DB ||
                             ActType.TypeClass == TypeClass.T_DB_ANY) &&
                             FormalType.TypeClass == TypeClass.T_POINTER
                             || ActType.TypeClass == TypeClass.T_BLOCK_FB &&
                             (FormalType.TypeClass == TypeClass.T_FB ||
                              FormalType.TypeClass == TypeClass.T_SFB ||
                              FormalType.TypeClass == TypeClass.T_REF_TO ||
                              FormalType.TypeClass == TypeClass.T_FBT))
                        {
                            if ((ActPara.IdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IDENT_NOT_FOUND) != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.UNDEF)
                            {
                                return (int)BlockLogicError.CONSTANT_BLOCK_UNKNOWN;
                            }
                        }
                        else
                        {
                            // A DB into a STRUCT formal is compared member-wise. If that passes,
                            // it is also checked for mixed remanence, which gives
                            // REMANENCE_MIXED_IN_DB_PARAMETER.
                            if (ActType.TypeClass == TypeClass.T_BLOCK_DB && FormalType.TypeClass == TypeClass.T_STRUCT)
                            {
                                var retVal = CheckItems();
                                if (retVal == CI_OK && !SyntaxCheckInternal.CheckRemanenceNotMixedForDbUsedAsCallParam(ActType.TypeClass,
                                            ActPara, FormalType.TypeClass))
                                {
                                    retVal = (int)BlockLogicError.REMANENCE_MIXED_IN_DB_PARAMETER;
                                }

                                return retVal;
                            }

                            if (m_Instruction != null)
                            {
                                // MOVE and BLKMOV need a VARIANT formal. For DB blocks the DB type
                                // must be STD, ARRAY_DB or INSTANCE, or MULTI_DB on plus targets,
                                // unless the pin direction is IN.
                                if (m_Instruction.Display() == "MOVE" || m_Instruction.Display() == "BLKMOV")
                                {
                                    if (FormalType.TypeClass != TypeClass.T_VARIANT)
                                    {
                                        return (int)BlockLogicError.PARAMETER_MAY_NOT_BE_BLOCK_DB;
                                    }

                                    if (ActType.TypeClass != TypeClass.T_BLOCK_DB)
                                    {
                                        break;
                                    }

                                    Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType dbType = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)(Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDBBlockInternal)ActPara).TypeOfDB;

                                    PinDirection direction = GetPinDirection();
                                    // Example: a HEAP DB at an Output formal (direction OUT) gives
                                    // IO_TYPE_NOT_IDENTICAL, while the same DB at an Input formal
                                    // passes to the found-check below.
                                    if (dbType != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.STD &&
                                        dbType != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.ARRAY_DB &&
                                        dbType != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.INSTANCE &&
                                        !(dbType == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.MULTI_DB && this.m_IsPlusTarget) &&
                                        direction != PinDirection.IN)
                                    {
                                        return (int)BlockLogicError.IO_TYPE_NOT_IDENTICAL;
                                    }

                                    if ((ActPara.IdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IDENT_NOT_FOUND) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.UNDEF)
                                    {
                                        break;
                                    }

                                    return (int)BlockLogicError.CONSTANT_BLOCK_UNKNOWN;
                                }
                            }

                            if (ActType.TypeClass == TypeClass.T_BLOCK_SFB && FormalType.TypeClass == TypeClass.T_SFB
                                || ActType.TypeClass == TypeClass.T_BLOCK_FB && FormalType.TypeClass == TypeClass.T_FB)
                            {
                                return CI_OK;
                            }

                            if (ActType.TypeClass != TypeClass.T_BLOCK_DB || FormalType.TypeClass != TypeClass.T_VARIANT)
                            {
                                return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                            }
                        }
                    }
                    else
                    {
                        // Same class, or an ANY formal. Under ANY only FB, SFB, DB and DB_ANY
                        // blocks are allowed, and a block that was not found gives
                        // CONSTANT_BLOCK_UNKNOWN.
                        if (ActType.TypeClass != TypeClass.T_BLOCK_FB &&
                            ActType.TypeClass != TypeClass.T_BLOCK_SFB &&
                            ActType.TypeClass != TypeClass.T_BLOCK_DB &&
                            ActType.TypeClass != TypeClass.T_DB_ANY &&
                            FormalType.TypeClass == TypeClass.T_ANY)
                        {
                            return (int)BlockLogicError.PARAMETER_MAY_NOT_BE_BLOCK_DB;
                        }

                        if ((ActPara.IdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IDENT_NOT_FOUND) != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.UNDEF)
                        {
                            return (int)BlockLogicError.CONSTANT_BLOCK_UNKNOWN;
                        }
                    }

                    break;

                case TypeClass.T_POINTER:
                case TypeClass.T_VOID:
                    if (FormalType.TypeClass != TypeClass.T_POINTER)
                    {
                        return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                    }

                    break;

                case TypeClass.T_ANY:
                    if (FormalType.TypeClass != TypeClass.T_ANY && FormalType.TypeClass != TypeClass.T_VARIANT)
                    {
                        return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                    }

                    break;

                case TypeClass.T_BOOL:
                case TypeClass.T_BYTE:
                case TypeClass.T_CHAR:
                case TypeClass.T_WORD:
                case TypeClass.T_INT:
                case TypeClass.T_DWORD:
                case TypeClass.T_DINT:
                case TypeClass.T_REAL:
                    // For elementary classes that differ, ANY and VARIANT formals pass when the
                    // actual is not a constant or the instruction is MOVE. POINTER formals pass
                    // for non-constants, and alarm formals pass with DWORD. Example: an INT
                    // variable into a DINT formal gives INCOMPAT_DATA_TYPES, and an INT constant
                    // gives CONSTANT_RESTRICTIONS_NOT_REACHED.
                    if (ActType.TypeClass != FormalType.TypeClass)
                    {
                        if (FormalType.TypeClass == TypeClass.T_ANY ||
                            FormalType.TypeClass == TypeClass.T_VARIANT)
                        {
                            if ((ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC) ||
                                ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent)m_Instruction).Display() == "MOVE")
                            {
                                return CI_OK;
                            }
                        }
                        if (FormalType.TypeClass == TypeClass.T_POINTER && ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC)
                        {
                            return CI_OK;
                        }
                        else if (ParserUtilities.IsAlarmType(FormalType.TypeClass) && (ActType.TypeClass == TypeClass.T_DWORD))
                        {
                            return CI_OK;
                        }

                        if (ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC)
                        {
                            return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                        }
                        else
                        {
                            return (int)BlockLogicError.CONSTANT_RESTRICTIONS_NOT_REACHED;
                        }
                    }

                    break;

                default:
                    {
                        if (ActType.TypeClass != FormalType.TypeClass)
                        {
                            if (FormalType.TypeClass == TypeClass.T_ANY ||
                                FormalType.TypeClass == TypeClass.T_VARIANT)
                            {
                                if ((ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC) ||
                                    ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent)m_Instruction).Display() == "MOVE")
                                {
                                    return CI_OK;
                                }
                            }

                            if (FormalType.TypeClass == TypeClass.T_POINTER && ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC)
                            {
                                return CI_OK;
                            }

                            else if (ParserUtilities.IsAlarmType(FormalType.TypeClass) && (ActType.TypeClass == TypeClass.T_DWORD))
                            {
                                return CI_OK;
                            }

                            // Last fallback for other classes: the syntax check's hardware type
                            // compatibility, called with ref id 0 and with its error discarded.
                            if (SyntaxCheckInternal.CheckHWTypes(0, ActType.TypeClass, FormalType, true, out ErrorInfo tempError))
                                return CI_OK;

                            if (ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC)
                            {
                                return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                            }
                            else
                            {
                                return (int)BlockLogicError.CONSTANT_RESTRICTIONS_NOT_REACHED;
                            }
                        }

                        break;
                    }
            }

            return CI_OK;
        }

        /// <summary>
        /// Weak comparison for accesses whose exact type is not known, switching on the formal
        /// class, and D22 accepts anything. Constants pass, except STRING or DATE_AND_TIME of the
        /// formal's own class. Elementary formals compare VaSizeof widths: a WORD access into an
        /// INT formal (16 and 16) passes, while DINT into INT (32 and 16) gives
        /// INCOMPAT_DATA_TYPES. ARRAY, STRUCT, STRING, FB and SFB formals pass without further
        /// check.
        /// </summary>
        private int AlWeakCheck()
        {
            if (this.DataTypeConditions != null && this.DataTypeConditions.Contains(DataTypeCondition.D22_VARIABLE_INPUT_ARRAY_TYPE))
            {
                return CI_OK;
            }

            if (ActRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC)
            {
                if ((FormalType.TypeClass == ActType.TypeClass) && ((FormalType.TypeClass == TypeClass.T_STRING)
                    || (FormalType.TypeClass == TypeClass.T_DATE_AND_TIME)))
                {
                    return (int)BlockLogicError.ADHOC_ABSOLUT_DISALLOWED;
                }

                return CI_OK;
            }

            switch (FormalType.TypeClass)
            {
                case TypeClass.T_BLOCK_FB:
                case TypeClass.T_BLOCK_FC:
                case TypeClass.T_BLOCK_DB:
                case TypeClass.T_BLOCK_SDB:
                case TypeClass.T_BLOCK_SFB:
                case TypeClass.T_BLOCK_SFC:
                case TypeClass.T_UDT:
                case TypeClass.T_UDT_DB:
                case TypeClass.T_DB_ANY:
                    {
                        if (ActType.TypeClass == FormalType.TypeClass ||
                            FormalType.TypeClass == TypeClass.T_ANY ||
                            FormalType.TypeClass == TypeClass.T_VARIANT)
                        {
                            return CI_OK;
                        }
                        return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                    }
                case TypeClass.T_SDT:
                case TypeClass.T_SDT_DB:
                    {
                        return CheckSDTName();
                    }
                case TypeClass.T_POINTER:
                case TypeClass.T_VOID:
                    {
                        // Inside this case the formal is POINTER or VOID, so a POINTER formal
                        // passes and a VOID formal is incompatible.
                        if (FormalType.TypeClass == TypeClass.T_POINTER)
                        {
                            return CI_OK;
                        }
                        return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                    }
                case TypeClass.T_ANY:
                    {
                        if (FormalType.TypeClass == TypeClass.T_ANY)
                        {
                            return CI_OK;
                        }
                        return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                    }
                case TypeClass.T_BOOL:
                case TypeClass.T_BYTE:
                case TypeClass.T_CHAR:
                case TypeClass.T_WORD:
                case TypeClass.T_INT:
                case TypeClass.T_DWORD:
                case TypeClass.T_DINT:
                case TypeClass.T_REAL:
                    {
                        if (VaSizeof(ActType.TypeClass) == VaSizeof(FormalType.TypeClass))
                        {
                            return CI_OK;
                        }
                        if (FormalType.TypeClass == TypeClass.T_ANY && ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC)
                        {
                            return CI_OK;
                        }
                        if (FormalType.TypeClass == TypeClass.T_POINTER && ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC)
                        {
                            return CI_OK;
                        }
                        if (ParserUtilities.IsAlarmType(FormalType.TypeClass) && (ActType.TypeClass == TypeClass.T_DWORD))
                        {
                            return CI_OK;
                        }
                        if (ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC)
                        {
                            return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                        }
                        return (int)BlockLogicError.CONSTANT_RESTRICTIONS_NOT_REACHED;
                    }
                case TypeClass.T_ARRAY:
                case TypeClass.T_STRUCT:
                case TypeClass.T_STRING:
                case TypeClass.T_FB:
                case TypeClass.T_SFB:
                    {
                        return CI_OK;
                    }

                default:
                    break;
            }

            // For formal classes outside the switch, equal VaSizeof widths pass; this includes two
            // classes outside the size table, which both give 0.
            if (VaSizeof(ActType.TypeClass) == VaSizeof(FormalType.TypeClass))
            {
                return CI_OK;
            }
            else
            {
                if ((FormalType.TypeClass == TypeClass.T_ANY ||
                    FormalType.TypeClass == TypeClass.T_VARIANT) &&
                    ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC)
                {
                    return CI_OK;
                }

                if (FormalType.TypeClass == TypeClass.T_POINTER && ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC)
                {
                    return CI_OK;
                }
                else if (ParserUtilities.IsAlarmType(FormalType.TypeClass) && (ActType.TypeClass == TypeClass.T_DWORD))
                {
                    return CI_OK;
                }

                if (ActRange != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.CC)
                {
                    return (int)BlockLogicError.INCOMPAT_DATA_TYPES;
                }
                else
                {
                    return (int)BlockLogicError.CONSTANT_RESTRICTIONS_NOT_REACHED;
                }
            }
        }

        /// <summary>
        /// Bit width of the elementary classes used by the size-based comparisons. BOOL is 1; BYTE
        /// and CHAR are 8; WORD, INT, DATE and S5TIME are 16; DWORD, DINT, REAL, TIME_OF_DAY and
        /// TIME are 32; every other class gives 0.
        /// </summary>
        private static int VaSizeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass datatyp)
        {
            int size = 0;

            switch (datatyp)
            {
                case TypeClass.T_BOOL:
                    size = 1;
                    break;

                case TypeClass.T_BYTE:
                case TypeClass.T_CHAR:
                    size = 8;
                    break;

                case TypeClass.T_WORD:
                case TypeClass.T_INT:
                case TypeClass.T_DATE:
                case TypeClass.T_S5TIME:
                    size = 16;
                    break;

                case TypeClass.T_DWORD:
                case TypeClass.T_DINT:
                case TypeClass.T_REAL:
                case TypeClass.T_TIME_OF_DAY:
                case TypeClass.T_TIME:
                    size = 32;
                    break;
            }

            return size;
        }

        /// <summary>
        /// Looks up the formal parameter's symbol in the callee's member view. It returns null when
        /// there is no view, no call info or no member of that name.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember GetMember(int parameterPos)
        {
            IMemberDataView memberView = GetMemberDataView();

            if (memberView == null)
            {
                return null;
            }

            if (CallInfo == null)
            {
                return null;
            }

            AccessResult accessResult = memberView.Lookup(new AccessPath { { CallInfo.GetFormalParaSymbol(parameterPos) } });
            if (accessResult.State == AccessLookupResult.Found)
            {
                return accessResult.Member;
            }

            return null;
        }

        /// <summary>
        /// Get interface navigator of called block.
        /// </summary>
        private IMemberDataView GetMemberDataView()
        {
            // Block calls take the member view of the type operand behind the interface when its
            // RefId is non-zero. Instruction calls take the interface of the code block that
            // implements the instruction at this call location, global constants included. The
            // result is null when neither source is available.
            if (Instruction == null && BlockInterface != null)
            {
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand operand = this.IdentManager.Get(BlockInterface.TypeOperandRefId) as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand;
                if (operand != null && operand.RefId != 0)
                {
                    return operand.GetMemberDataView();
                }
                return null;
            }

            if (Instruction == null || CallInfo == null)
            {
                return null;
            }

            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstructionImplementation extImpl = Instruction.GetInstructionUsageForLocation(CallInfo.CompileUnit.RefID, CallInfo.UId)?.InstructionImplementation;
            IBlock calledBlock = extImpl?.GetCodeBlock(CallInfo.TemplateCompiler, false);

            if (calledBlock == null)
            {
                return null;
            }

            return ((IIECPLObject)calledBlock).BlockInterface.CreateDataView(
              ViewElements.GlobalConstants | ViewElements.Interface);
        }

        /// <summary>
        /// Picks its source the same way as GetMemberDataView. For block calls, the ident
        /// referenced by the type operand's RefId yields the block; for instruction calls, the
        /// implementing code block is returned.
        /// </summary>
        private IIECPLObject GetCodeBlock()
        {
            if (Instruction == null && BlockInterface != null)
            {
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand operand = this.IdentManager.Get(BlockInterface.TypeOperandRefId) as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand;
                if (operand != null)
                {
                    // A hard cast: the referenced ident must be an ITypeOperand.
                    return ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand)this.IdentManager.Get(operand.RefId)).GetBlockBL();
                }
                return null;
            }

            if (Instruction == null || CallInfo == null)
            {
                return null;
            }

            return Instruction.GetInstructionUsageForLocation(CallInfo.CompileUnit.RefID, CallInfo.UId)?.InstructionImplementation.GetCodeBlock(CallInfo.TemplateCompiler, false);
        }

        /// <summary>
        /// Member-level comparison for structured and string parameters. It finds the formal member
        /// by symbol, or by GenericName ignoring case. For strings it compares lengths; otherwise
        /// it compares the actual's navigator with the formal member, ignoring case analogy. When
        /// information is missing it gives DP_TEMP_ONLY.
        /// </summary>
        private int CheckItems()
        {
            if (CheckUDTName() == CI_OK)
            {
                return CI_OK;
            }
            // A block parameter that has no interface member cannot be compared member-wise and is
            // accepted.
            if (BlockParameter != null && BlockParameter.GetMember() == null)
            {
                return CI_OK;
            }
            IIECPLObject formalBlock = GetCodeBlock();

            // Without a callee code block, equal classes or D22 pass and anything else gives
            // DP_TEMP_ONLY.
            if (formalBlock == null)
            {
                if (ActType.TypeClass == FormalType.TypeClass || DataTypeConditions != null && DataTypeConditions.Contains(DataTypeCondition.D22_VARIABLE_INPUT_ARRAY_TYPE))
                {
                    return CI_OK;
                }
                else
                {
                    return (int)BlockLogicError.DP_TEMP_ONLY;
                }
            }

            IMemberDataView memberView = GetMemberDataView();

            if (memberView == null)
            {
                return (int)BlockLogicError.DP_TEMP_ONLY;
            }

            // A callee interface with no members has nothing to compare with and is accepted.
            if ((memberView as IMemberContainer).ChildrenCount == 0)
            {
                return CI_OK;
            }

            IMember memberNavigator = null;
            string paraName;

            if (CallInfo != null)
            {
                paraName = CallInfo.GetFormalParaSymbol(ParaPos);
            }
            else if (BlockParameter != null)
            {
                paraName = BlockParameter.Name;
            }
            else
            {
                return (int)BlockLogicError.DP_TEMP_ONLY;
            }

            AccessResult accessResult = memberView.Lookup(new AccessPath { { paraName } });
            if (accessResult.State == AccessLookupResult.Found)
            {
                memberNavigator = accessResult.Member;
            }
            else
            {
                // Fallback match against each member's IParameterAttributesInternal.GenericName,
                // ignoring case; members without that service are skipped.
                foreach (IMember parameter in (memberView as IMemberContainer))
                {
                    var tmpParamAtt = (parameter as System.IServiceProvider).GetService(typeof(IParameterAttributesInternal)) as IParameterAttributesInternal;
                    if (tmpParamAtt != null && paraName.Equals(tmpParamAtt.GenericName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        memberNavigator = parameter;
                        break;
                    }
                }
            }


            if (memberNavigator == null)
            {
                return (int)BlockLogicError.DP_TEMP_ONLY;
            }

            GetInterfaceNavigator(ActPara, out IMemberContainer actParaMemberNavigator);
            var formalType = Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataUtilities.OperandSoftwareType(memberNavigator.TypeData).TypeClass;
            // Non-array string formals of the same class as the actual. Non-plus targets refuse
            // constants. The actual length comes from the actual's navigator when it is a string,
            // and otherwise from its bit size.
            if (!memberNavigator.TypeData.IsArray && memberNavigator.TypeData.IsAnyString && formalType == ActType.TypeClass)
            {
                if (ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant && !IsPlusTarget)
                {
                    return (int)BlockLogicError.DP_TEMP_ONLY;
                }

                // Example: a STRING operand of 272 bits gives 272 / 8 - 2 = 32 characters.
                int actLen = BitSizeToStringLength(ActPara.BitSize, ActType.TypeClass);
                if (actParaMemberNavigator != null && actParaMemberNavigator.TypeData.IsAnyString)
                {
                    actLen = actParaMemberNavigator.TypeData.MaxStringLength;
                }

                int formalLen = memberNavigator.TypeData.MaxStringLength;

                if (CheckStringLength(formalLen, actLen) == AWLCheck.C.True)
                {
                    return CI_OK;
                }
                else
                {
                    // Gives message texts such as T_STRING[40] and T_STRING[32], built from the
                    // enum name and the length.
                    string actualTypeText = ActType.TypeClass.ToString() + "[" + actLen.ToString() + "]";
                    string formalTypeText = formalType.ToString() + "[" + formalLen.ToString() + "]";
                    string formalParameterSymbol = CallInfo.GetFormalParaSymbol(ParaPos);
                    this.CallInfo.ErrorObject.LogError(CallInfo.GetActPara(ParaPos).UId, BlockLogicError.DATA_TYPES_NOT_COMPATIBLE, actualTypeText, formalTypeText, formalParameterSymbol);
                    return CI_LOGGED_ERROR;
                }
            }
            // Outside the string case, the actual needs an interface navigator of its own.
            if (actParaMemberNavigator == null)
            {
                return (int)BlockLogicError.DP_TEMP_ONLY;
            }
            // A member comparison needs a storage operand, a DB block or a reference access.
            if (!(ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage ||
                  ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock ||
                  Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.IsRefToAccess(ActPara)
                  ))
            {
                return (int)BlockLogicError.DP_TEMP_ONLY;
            }
            PinDirection direction = GetPinDirection();

            int refOperandId = CallInfo != null ? CallInfo.GetActPara(ParaPos).UId : 0;
            bool isOK = SyntaxCheckInternal.CompareNavigatorItem(refOperandId, ActPara, memberNavigator,
                GateCheckExceptionRule.IGNORE_CASE_ANALOGY_CASE_COMPARISON, direction, DataTypeConditions, paraName, out ErrorInfo refInfo);

            if (!isOK)
            {
                CallInfo.ErrorObject.LogError(refInfo);
                return CI_LOGGED_ERROR;
            }

            return CI_OK;
        }

        /// <summary>
        /// Converts a bit size to the character count of a STRING (8 bits per character) or a
        /// WSTRING (16 bits per character). It subtracts the two-element header when at least 2
        /// elements remain. Example: a 544-bit WSTRING gives 34 - 2 = 32, an 8-bit STRING gives 1
        /// and stays 1, and other classes give 0.
        /// </summary>
        private static int BitSizeToStringLength(uint bitSize, TypeClass type)
        {
            int len = 0;
            if (type == TypeClass.T_STRING)
            {
                // char 8 bit
                len = (int)bitSize / 8;
            }
            if (type == TypeClass.T_WSTRING)
            {
                // char 16 bit
                len = (int)bitSize / 16;
            }

            // minus header size
            if (len >= 2)
            {
                len -= 2;
            }

            return len;
        }

        /// <summary>
        /// Class-level compatibility test for local-scope actuals. D22 and pairs of pure user types
        /// pass; REF_TO accepts FBT and FB, and SDT and SDT_DB accept each other. Otherwise both
        /// classes must have the same base type after HWTypeToBaseType. Example: two classes that
        /// map to the same base type give True.
        /// </summary>
        private static AWLCheck.C CheckType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass actualType, System.Collections.Generic.IList<Siemens.Welrator.PlcLanguages.PLInterface.DataTypeConditions> dataTypeConditions)
        {
            // check with condition list
            if (dataTypeConditions != null && dataTypeConditions.Contains(DataTypeCondition.D22_VARIABLE_INPUT_ARRAY_TYPE))
            {
                return C.True;
            }

            // pure user types can be passed for UDTs
            if (IdentInfo.IsUserType(formalType) && IdentInfo.IsUserType(actualType))
            {
                return C.True;
            }

            if (formalType == TypeClass.T_REF_TO)
            {
                if (actualType == TypeClass.T_FBT || actualType == TypeClass.T_FB)
                {
                    return C.True;
                }
            }

            if (formalType == TypeClass.T_SDT || formalType == TypeClass.T_SDT_DB)
            {
                if (actualType == TypeClass.T_SDT || actualType == TypeClass.T_SDT_DB)
                {
                    return C.True;
                }
            }

            if (HWOperandTypeMapping.HWTypeToBaseType(formalType) != HWOperandTypeMapping.HWTypeToBaseType(actualType))
            {
                return C.False;
            }
            return C.True;
        }

        /// <summary>
        /// Non-constants into Input or Output of an FB or SFB callee need the exact length, and all
        /// other non-constants pass. Constants may be shorter than the formal but not longer.
        /// Example: a constant of length 12 into STRING[10] gives False, and one of length 8 gives
        /// True.
        /// </summary>
        private AWLCheck.C CheckStringLength(int formalStringLen, int actualStringLen)
        {
            if (!(ActPara is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant))
            {
                if (CalleeType == TypeClass.T_BLOCK_SFB || CalleeType == TypeClass.T_BLOCK_FB)
                {
                    if (FormalSection == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input
                        || FormalSection == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output)
                    {
                        if (actualStringLen != formalStringLen)
                        {
                            return C.False;
                        }

                        return C.True;
                    }
                }

                return C.True;
            }

            // constants
            if (actualStringLen > formalStringLen)
            {
                return C.False;
            }

            return C.True;
        }

        /// <summary>
        /// Fetches the interface member container of an ident from the syntax check. The bool
        /// reports whether one was found, and the out value is null otherwise.
        /// </summary>
        private bool GetInterfaceNavigator(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, out IMemberContainer memberNavigator)
        {
            memberNavigator = SyntaxCheckInternal.GetInterfaceMember(ident);

            if (memberNavigator == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the formal section to a pin direction: Input gives IN, Output and Return give OUT,
        /// InOut gives INOUT, and every other section gives Undefined.
        /// </summary>
        private PinDirection GetPinDirection()
        {
            PinDirection pinDirection = PinDirection.Undefined;
            switch (this.FormalSection)
            {
                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input:
                    pinDirection = PinDirection.IN;
                    break;

                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output:
                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Return:
                    pinDirection = PinDirection.OUT;
                    break;

                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut:
                    pinDirection = PinDirection.INOUT;
                    break;
            }

            return pinDirection;
        }

        /// <summary>
        /// The same mapping, into the client syntax check's data flow enum, used by
        /// CheckFailSafeAccess.
        /// </summary>
        private IdentClientSyntaxCheckExtensionDataflowDirection GetPinDirectionForClientSyntaxCheck()
        {
            var pinDirection = IdentClientSyntaxCheckExtensionDataflowDirection.Undefined;
            switch (this.FormalSection)
            {
                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input:
                    pinDirection = IdentClientSyntaxCheckExtensionDataflowDirection.IN;
                    break;

                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output:
                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Return:
                    pinDirection = IdentClientSyntaxCheckExtensionDataflowDirection.OUT;
                    break;

                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut:
                    pinDirection = IdentClientSyntaxCheckExtensionDataflowDirection.INOUT;
                    break;
            }

            return pinDirection;
        }

        /// <summary>
        /// Tri-state result of the class-level and string-length tests; its numeric values are
        /// independent of the CI_ codes.
        /// </summary>
        private enum C { True = 1, False = 0, Undef = -1 }

        /// <summary>
        /// Creates a type through the compatibility wrapper factory. The types built here from
        /// scratch use Rid 0 and the class name as type name.
        /// </summary>
        private static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType GetSplType(uint number, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type, string name)
        {
            return Siemens.Welrator.Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory().CreateType(type, number, name);
        }

        /// <summary>
        /// For DB_ANY formals of the assignment-attempt instruction, an invalid input is logged as
        /// INVALID_ASSIGNMENT_ATTEMPT_PARAMETER. Any other input is accepted with CI_OK, which ends
        /// CheckType; other calls get no verdict.
        /// </summary>
        private int CheckDbAny()
        {
            if (CallInfo == null)
            {
                return CI_UNDEF;
            }

            if (FormalTypeHW.TypeClass != TypeClass.T_DB_ANY)
            {
                return CI_UNDEF;
            }
            if (m_Instruction != null)
            {
                if (m_Instruction.LibraryObjectId.ToString() == C_AssignmentAttemptTypeGuid)
                {
                    if (CheckAssignmentAttemptParameterIsInvalid())
                    {
                        int refOperandId = CallInfo.GetActPara(ParaPos).UId;
                        ErrorInfo errorInfo = new ErrorInfo(refOperandId, BlockLogicError.INVALID_ASSIGNMENT_ATTEMPT_PARAMETER);
                        CallInfo.ErrorObject.LogError(errorInfo);
                        return CI_LOGGED_ERROR;
                    }
                    return CI_OK;
                }
            }
            return CI_UNDEF;
        }

        /// <summary>
        /// True for a REF formal of a generic instruction call whose Rid equals the base REF type's
        /// Rid, that is, a reference without a concrete referenced type.
        /// </summary>
        private bool IsInstructionFormalParameterOfBaseTypeReference()
        {
            return ((CallInfo as Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo).GenericInterface != null
              && FormalType.TypeClass == TypeClass.T_REF && !IsRefToType(FormalType));
        }

        /// <summary>
        /// Tells a concrete REF type apart from the base REF type by Rid; the base Rid comes from
        /// TypeSystemUtilities.GetRId(T_REF, false).
        /// </summary>
        private static bool IsRefToType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType type)
        {
            int baseTypeRefId = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.GetRId(TypeClass.T_REF, false);
            return (type.TypeClass == TypeClass.T_REF && type.Rid != baseTypeRefId);
        }

        #endregion IAWLCheck Implementation

    }
}
