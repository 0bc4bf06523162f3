/*
 * Checks one failsafe instruction at a time against the safety program's rules and reports each
 * violation as an error or warning through FConsistencyCheck.LogMessage into the feedback context.
 * Check is the entry point: it stores the instruction and its runtime group, resets per-block and
 * per-network state when either changes, then runs the instruction-specific checks and afterwards
 * DoGeneralParameterAccessChecks. That method walks the IN, INOUT, OUT, RETURN and operator
 * parameters and passes each one to CheckParamAccessFRestrictions. From there the flag, DB,
 * periphery, interface, overlap and cross-runtime-group checks run, and many of them scan every
 * network of every block in every runtime group. Address lists, receive-block connection lists and
 * initialised temp locals build up between calls, so instructions must arrive in program order,
 * and each result depends on what this instance checked before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Model.CrossRef;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Instructions;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Runtime.Library;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// One instance carries state from one Check call to the next. The used-address lists, the
    /// receive-block connection lists and the DB-number map are only ever added to inside this
    /// class. The list of initialised temp locals is the only collection that gets cleared, and
    /// that happens whenever the block of the checked instruction changes.
    /// </summary>
    internal class FInstructionConsistencyChecker
    {
        // Instructions & Parameters
        private const string DpDpId = "DP_DP_ID";
        /// <summary>
        /// Formal parameter names that CheckFCommunicationBlksForbiddenConnections looks up with
        /// GetActPar2FormParName. DpDpId and LAddr are checked for the LIB_RECEIVE_FBLK_500_DPDPID
        /// subtype, where an unconnected one only warns. Id and RId belong to the
        /// LIB_S7FB_USEND_TO_110 subtype and must be connected to a constant.
        /// </summary>
        private const string LAddr = "LADDR";
        private const string Id = "ID";
        private const string RId = "R_ID";

        /// <summary>
        /// Header names that IsCopyBlockInstruction accepts, and only for blocks whose type
        /// IsFApplicationBlk reports. FlibIntWriteName has a second role: a copy with that name
        /// into a runtime-group communication DB additionally needs MayFAlgWriteRtgDB to pass.
        /// </summary>
        private const string FlibIntReadName = "F_INT_RD";
        private const string FlibIntWriteName = "F_INT_WR";
        private const string FlibDIntReadName = "F_DI_RD";
        private const string FlibDIntWriteName = "F_DI_WR";

        /// <summary>
        /// Formal names of the copy blocks' address range. GetParamName maps them to INI_ADDR and
        /// END_ADDR for the actual-parameter lookup. CheckParamMultipleFAlgsAccessRestrictions
        /// compares the current parameter's ident name against them and returns early for those two
        /// operands, because CheckFLibCopyFunctBlksRestrictions checks the whole range for
        /// cross-group use.
        /// </summary>
        private const string FlibCopyblkAddrIntName = "ADDR_INT";
        private const string FlibCopyblkEndaddrIntName = "END_INT";

        /// <summary>
        /// Member name that CreateListOfAllReintegrationBgs looks for. An access to a member with
        /// exactly this name adds the parameter's DB number to the current runtime group's
        /// ReintegratedDrivers.
        /// </summary>
        private const string BgInfoAckReiName = "ACK_REI";

        /// <summary>
        ///     current instruction parameter
        /// </summary>
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent m_CurInstrParam;

        /// <summary>
        ///     DataTypeLen length classes of allowed operand data types
        /// </summary>
        private enum DataTypeLen
        {
            /// <summary>
            /// Only equality between these classes matters. CheckValidDataType maps both the
            /// operand type and the instruction's source or destination type through GetDataTypLen
            /// and reports when the classes differ, so WORD and INT are interchangeable, and so are
            /// DWORD, DINT and TIME. The numeric values are not used in arithmetic anywhere in this
            /// class.
            /// </summary>
            None = 0,
            Bool = 1,
            Byte = 8,
            WordInt = 32,
            DWordDIntTime = 64,
        }

        /// <summary>
        ///     current FAlg
        /// </summary>
        private FailsafeRuntimegroup m_CurFAlg;

        /// <summary>
        ///     current FInstruction
        /// </summary>
        private FNode m_Instruction;
        /// <summary>
        /// Supplies the rule tables (CanUseDataType, CanUseTreeOp, HasEnEno,
        /// IsRelevantFLibBlkParam, block typing), the program, the compile factory and the check
        /// type. It also receives every message this class logs.
        /// </summary>
        private readonly FConsistencyCheck m_ConsistencyCheck;
        /// <summary>
        /// Shared with the runtime-group checker. Its BlocksWithAckGl collection outlives single
        /// instructions, so F_ACK_GL calls are counted across every block checked. When it is null,
        /// CheckFAckGlRestrictions does nothing.
        /// </summary>
        private readonly FAlgConsistencyChecker m_RtgChecker;

        /// <summary>
        /// Keyed by DB number. CheckParamMemoryDatatypeOverlapping creates the list for a DB number
        /// the first time it sees an access to that DB.
        /// </summary>
        private readonly Dictionary<int, List<IFailsafeParam>> m_UsedDataParams;

        /// <summary>
        /// Actuals already wired to an input of a receive block, matched by reference.
        /// CheckFCommunicationBlksForbiddenConnections uses the list to find an ident that also
        /// appears on a receive block output, in any earlier or later receive call.
        /// </summary>
        private readonly List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> m_ReceiveBlkInputConnectedParams;

        /// <summary>
        /// Counterpart list for receive block outputs. Like the input list it grows with every
        /// receive call checked by this instance and is never cleared.
        /// </summary>
        private readonly List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent>
            m_ReceiveBlkOutputConnectedParams;

        /// <summary>
        /// Temp locals that have been written so far in the current block. BeforeCheckNextBlock
        /// clears the list, and AddInitialisedLocalParam keeps each ident object only once.
        /// </summary>
        private readonly List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> m_InitialisedLocalParams;
        private readonly IFeedbackContext m_Feedback;
        /// <summary>
        /// Parameters seen so far in the periphery output, memory and periphery input ranges, one
        /// list per range. CheckOverlapping appends each new parameter and compares it with the
        /// earlier entries of its list.
        /// </summary>
        private readonly List<IFailsafeParam> m_UsedOutputParams;
        private readonly List<IFailsafeParam> m_UsedFlagParams;
        private readonly List<IFailsafeParam> m_UsedInputParams;

        /// <summary>
        /// Resolved once in the constructor for the program's controller target. It serves start
        /// addresses, address ranges, F-module lookup by periphery address and the channel
        /// compliance check.
        /// </summary>
        private readonly IAddressModuleKnowHow m_AddressModuleKnowHow;
        /// <summary>
        /// Scratch counter. CheckParamFProxyBlkAccessFRestrictions resets it to zero before each
        /// use, and IsNestedMultiInstanz adds one for each INSTANCE_DB level above an accessed
        /// member.
        /// </summary>
        private int m_MultiInstanzCounter;
        private ILibraryInformationService m_LibraryInformationService;
        /// <summary>
        /// True means the next DB-range access is tested for partial qualification. The flag is set
        /// at construction, on every new block and on every network with a label. The first
        /// DB-range access after that clears it, and that access is reported if it is partly
        /// qualified. A CallFC instruction clears it without any report.
        /// </summary>
        private bool m_NextDBAccessNotAllowedPartiallyQual = true;
        private IAddressModuleKnowHow AddressModuleKnowHow { get { _ = m_AddressModuleKnowHow; return m_AddressModuleKnowHow; } }

        internal FInstructionConsistencyChecker(FConsistencyCheck pFConsistencyCheck,
                                                FAlgConsistencyChecker rtgChecker, IFeedbackContext feedback)
        {
            m_ConsistencyCheck = pFConsistencyCheck;
            m_RtgChecker = rtgChecker;
            m_Feedback = feedback;

            // The know-how and the library service are bound to the program handed to this
            // constructor, so an instance serves that one program and its controller target.
            var kh = m_ConsistencyCheck.CompileFactory.LoadKnowHowFactory();
            m_AddressModuleKnowHow = kh.GetAddressModuleKnowHow(pFConsistencyCheck.Program.GetControllerTarget().ExtractEncapsulatedCoreObject());
            m_LibraryInformationService = m_ConsistencyCheck.CompileFactory.CreateLibraryInformationService();
            m_UsedDataParams = new Dictionary<int, List<IFailsafeParam>>();
            m_UsedOutputParams = new List<IFailsafeParam>(5);
            m_UsedFlagParams = new List<IFailsafeParam>(5);
            m_UsedInputParams = new List<IFailsafeParam>(5);
            m_ReceiveBlkInputConnectedParams = new List<IIdent>(5);
            m_ReceiveBlkOutputConnectedParams = new List<IIdent>(5);
            m_InitialisedLocalParams = new List<IIdent>(5);
            m_NextDBAccessNotAllowedPartiallyQual = true;
        }

        /// <summary>
        /// Classifies an ident by the interface it implements. Operands give their own type class.
        /// FC, FB and DB block idents give a fixed block class, and library instructions
        /// (IInstruction) also count as FB_BLOCK. Null and any other kind give UNKNOWN.
        /// </summary>
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass GetDataType(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent parameter)
        {
            if (parameter != null)
            {
                // IOperand is tested first, so an ident that implements IOperand and also a block
                // interface reports the operand's type class.
                if (parameter is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)
                {
                    return ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)parameter).Type.TypeClass;
                }

                if (parameter is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IFCBlock)
                {
                    return
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                            .FC_BLOCK;
                }

                if (parameter is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IFBBlock ||
                    parameter is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction)
                {
                    return
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                            .FB_BLOCK;
                }

                if (parameter is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)
                {
                    return
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                            .BLOCK_DB;
                }
            }

            return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UNKNOWN;
        }

        /// <summary>
        ///     get actual FInstruction
        /// </summary>
        /// <returns>FInstruction</returns>
        private FNode GetFInstruction()
        {
            // Returns the instruction stored by the most recent Check call. Every helper that
            // reads the current instruction goes through here, so those helpers need Check to have
            // run first.
            return m_Instruction;
        }

        /// <summary>
        ///     get type of actual FInstruction
        /// </summary>
        /// <returns>type of FInstruction</returns>
        private GateType GetFInstructionID()
        {
            // Reads the gate type of the current node, which must be non-null. Most
            // instruction-specific checks use this value to decide whether they apply.
            return GetFInstruction().Node.GateType;
        }

        /// <summary>
        ///     get CheckType
        /// </summary>
        /// <returns>consistency check type check</returns>
        private FConsistencyCheck.CheckType GetCheckType()
        {
            // Several rules, such as the cross-runtime-group checks, the IDB-of-uncalled-FB rule
            // and the send/receive placement rule, run only when this returns CheckType.Global.
            return m_ConsistencyCheck.GetCheckType();
        }

        /// <summary>
        ///     get operator parameter
        /// </summary>
        /// <param name="index">index in list of operators</param>
        /// <returns>identifier of parameter</returns>
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GetOperatorParam(int index)
        {
            // Returns the standard ident behind an operator slot, or null when the slot is empty.
            // Slot 0 is the one CheckCalledBlksExistance and CheckDBOPNCmdFRestrictions display as
            // the block operand, and DoGeneralParameterAccessChecks skips it for call operations.
            var par = GetFInstruction().GetOpParam(index);
            if (par != null)
            {
                return par.StdParam;
            }

            return null;
        }

        /// <summary>
        ///     get operator parameter
        /// </summary>
        /// <param name="index">index in list of operators</param>
        /// <returns>identifier of parameter</returns>
        private IFailsafeParam GetOperatorFailsafeParam(int index)
        {
            // Same lookup as GetOperatorParam, but returns the failsafe wrapper itself. The checks
            // need the wrapper for its DB number, display names and the partial-qualification
            // test.
            var lPar = GetFInstruction().GetOpParam(index);
            if (lPar != null)
            {
                return lPar;
            }

            return null;
        }

        /// <summary>
        ///     Returns the number of IN - parameter
        ///     of an FInstruction respectively
        ///     the number of IN - parameters of a block call.
        /// </summary>
        /// <returns>the number of IN - parameters</returns>
        private int GetOperatorParamCount()
        {
            // Counts every operator slot, including slot 0 of a call operation.
            return GetFInstruction().GetOpParamCount();
        }

        /// <summary>
        ///     get IN parameter
        /// </summary>
        /// <param name="index">index in list of IN parameters</param>
        /// <returns>identifier of parameter</returns>
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GetInParam(int index)
        {
            // CheckENENOFRestriction treats IN index 0 as the EN connection, so the data inputs of
            // box instructions start at index 1. Move reads its source from there. Returns null
            // for an empty slot.
            var par = GetFInstruction().GetInParam(index);
            if (par != null)
            {
                return par.StdParam;
            }

            return null;
        }

        /// <summary>
        ///     get OUT parameter
        /// </summary>
        /// <param name="index">index in list of OUT parameters</param>
        /// <returns>identifier of parameter</returns>
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GetOutParam(int index)
        {
            // OUT index 0 is the first output slot. CheckMoveCmdFRestrictions takes the Move
            // destination from it, and an empty slot gives null.
            var par = GetFInstruction().GetOutParam(index);
            if (par != null)
            {
                return par.StdParam;
            }

            return null;
        }

        /// <summary>
        ///     get actual parameter
        /// </summary>
        /// <param name="instrParam">instruction parameter</param>
        /// <returns>actual parameter</returns>
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GetActualParam(
            IFailsafeParam instrParam)
        {
            // Unwraps the standard ident and returns null for a null wrapper. The receive-block
            // connection check uses that null to skip unconnected parameters.
            if (instrParam != null && instrParam != null)
            {
                return instrParam.StdParam;
            }

            return null;
        }

        /// <summary>
        ///     get bitlength of parameter
        /// </summary>
        /// <param name="par">parameter</param>
        /// <returns>bitlength</returns>
        private uint GetBitLength(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent par)
        {
            // Tries simple access, interface access and storage access in that order and returns
            // the first BitSize found. Null or any other kind gives 0, so
            // CheckMoveCmdFRestrictions treats two such idents as having equal size.
            if (par != null)
            {
                var op = par as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
                if (op != null)
                {
                    return op.BitSize;
                }

                var aCAccess = par as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;
                if (aCAccess != null)
                {
                    return aCAccess.BitSize;
                }

                var simAccess =
                    par as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage;
                if (simAccess != null)
                {
                    return simAccess.BitSize;
                }
            }


            return 0u;
        }

        /// <summary>
        ///     checks if ident has valid data type
        /// </summary>
        /// <param name="ident">identifier to check</param>
        /// <returns>if ident has valid data type</returns>
        private bool HasValidDatatype(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            // Block-scope idents are accepted before any type test. Otherwise the type must be one
            // FConsistencyCheck allows, or it must be WORD in the periphery input, periphery
            // output or memory range. So a WORD in memory always passes, while a WORD in a DB
            // passes only if CanUseDataType(WORD) holds. ident must be non-null because Scope is
            // read without a test.
            var type1 = GetDataType(ident);
            var range1 = F_Param.GetRange(ident);
            if (ident.Scope == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.Block) // Tabpar
            {
                return true;
            }

            return m_ConsistencyCheck.CanUseDataType(type1)
                   ||
                   ((range1 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_I ||
                    range1 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_O ||
                    range1 == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_MEMORY)
                    && type1 ==
                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                        .WORD);
        }

        /// <summary>
        ///     Check if identifier is an interface access.
        ///     Interface accesses to array are not allowed if they are from a different
        ///     functionblock than the func.
        /// </summary>
        /// <param name="ident">identifier to check</param>
        /// <returns>if ident has valid data type</returns>
        private bool HasValidAccesstype(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            // Returns false only for an interface access that has no access objects and also
            // carries the ERROR_IN_ACDEFINE state flag. Every other ident passes, including every
            // non-interface access. CheckParamAccessFRestrictions reports the false case under the
            // overlapping-datatype message key.
            var acc = ident as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;
            //AccessObjects == null: no access to block interface made
            // != 0: error during accessing block interface
            //log messaging has to be done for ICAccess, because object does not have message about error while accessing
            if (acc != null && acc.AccessObjects == null &&
                (ident.IdentState &
                 (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.ERROR_IN_ACDEFINE)) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     checks if param is allowed to use
        ///     DB_access_size=max
        /// </summary>
        /// <param name="param">parameter to check</param>
        /// <param name="usedWrite">if param is used for write, else read</param>
        /// <param name="addInfo">out string, which information is added</param>
        /// <returns>string for feedback message specifying the error, else null</returns>
        private string IsAllowedDBAccess(IFailsafeParam param, bool usedWrite, out string addInfo)
        {
            // Applies only to DB-range accesses that have no member item (StdParamItem null); for
            // anything else it returns null at once. It does not log its own result: it returns a
            // message key and sets addInfo as the message's first argument. The one exception is
            // the fully qualified branch, which also runs CheckParamFDBAccessFRestrictions, and
            // that method logs directly.
            string feedbackmsg = null;
            addInfo = null;
            if (F_Param.GetRange(param.StdParam) ==
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_DB &&
                param.StdParamItem == null)
            {
                // DBNr or DBNoOpen is used
                if (param.IsPartlyQualifiedDBAccess())
                {
                    // Partly qualified access: the DB is found from the parameter's DB number,
                    // because the ident names no DB.
                    var db =
                        GetBlock(
                            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB,
                            param.DBNr);
                    if (db != null)
                    {
                        // '*'-allowed in DB access
                        if (param.StdParam is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess)
                        {
                            var sacc =
                                param.StdParam as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
                                    .ISimpleAccess;
                            {
                                // Looks up the access's type, byte offset and bit size as an
                                // absolute access in the DB's instance layout. NotFound means no
                                // member lies at that address with that size, and the ident's name
                                // goes into addInfo.
                                if (Siemens.Welrator.PlcLanguages.Public.BlockInterface.AbsoluteAccess
                                        .GeneralAccess(
                                            sacc.Type.TypeClass,
                                            (int)sacc.AbsOffset)
                                        .HavingSize(sacc.BitSize).Into(
                                            Siemens.Welrator.PlcLanguages.Public.BlockInterface.AbsoluteAccessTarget
                                                .INSTANCE).Lookup(db.ExtractEncapsulatedCoreObject()).Result ==
                                    Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessLookupResult.NotFound)
                                {
                                    feedbackmsg = "S7FCO_ERR_NO_VALID_FDB_PARAM";
                                    addInfo = F_Param.GetIdentName(sacc);
                                }
                            }
                        }
                        else
                        {
                            // A partly qualified access that is not a simple access has no offset
                            // to look up, so it gets the internal-compiler key and addInfo stays
                            // null.
                            feedbackmsg = "S7FCO_ERR_INTERNAL_FCOMPILER";
                        }
                    }
                    else
                    {
                        // The DB number did not resolve to a block. addInfo names the number; for
                        // example DBNr 12 gives "DB 12".
                        feedbackmsg = "S7FCO_ERR_CO_BLK_NOT_FOUND";
                        addInfo = "DB " + param.DBNr;
                    }
                }
                else
                {
                    // Fully qualified access: GetBlock first wraps the block the access refers to,
                    // and if that fails it falls back to a lookup by DB number.
                    if (param.StdParam is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess)
                    {
                        var idbaccess =
                            param.StdParam as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess;
                        CheckParamFDBAccessFRestrictions(idbaccess, usedWrite);
                        var db = GetBlock(idbaccess);
                        if (db != null)
                        {
                            if (Siemens.Welrator.PlcLanguages.Public.BlockInterface.AbsoluteAccess
                                    .GeneralAccess(
                                        idbaccess.Type.TypeClass,
                                        (int)idbaccess.AbsOffset)
                                    .HavingSize(idbaccess.BitSize).Into(
                                        Siemens.Welrator.PlcLanguages.Public.BlockInterface.AbsoluteAccessTarget
                                            .INSTANCE).Lookup(db.ExtractEncapsulatedCoreObject()).Result ==
                                Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessLookupResult.NotFound)
                            {
                                feedbackmsg = "S7FCO_ERR_NO_VALID_FDB_PARAM";
                                addInfo = F_Param.GetIdentName(idbaccess);
                            }
                        }
                        else
                        {
                            feedbackmsg = "S7FCO_ERR_CO_BLK_NOT_FOUND";
                            addInfo = "DB " + idbaccess.DBNumber;
                        }
                    }
                    else if (!(param.StdParam is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock))
                    {
                        feedbackmsg = "S7FCO_ERR_INTERNAL_FCOMPILER";
                    }
                }
            }

            return feedbackmsg;
        }

        /// <summary>
        /// A global access is valid only when its IdentState equals OPERAND_IS_ADR. This is an
        /// equality test, not a flag test, so any additional state bit makes the access invalid. A
        /// simple access into a DB is valid unless the block with the matching number reports
        /// Uninstantiated for the address. When no block matches, or for any other ident kind, the
        /// result is true.
        /// </summary>
        private bool IsValidFMemoryAddressing(IFailsafeParam param)
        {
            var paramIdent = param.StdParam;
            if (paramIdent is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess)
            {
                return paramIdent.IdentState ==
                       Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.OPERAND_IS_ADR;
            }

            if (paramIdent is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess)
            {
                var simAcc = paramIdent as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
                if (simAcc.Range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_DB)
                {
                    // Only the first block in the program's block list whose number equals the
                    // parameter's DB number is asked, because the loop returns on that match.
                    foreach (var enb in GetFProgram().GetBlockList().Values)
                    {
                        if (param.DBNr == enb.BlockNumber)
                        {
                            return Siemens.Welrator.PlcLanguages.Public.BlockInterface.AbsoluteAccess.GeneralAccess(
                                       simAcc.Type.TypeClass, (int)simAcc.AbsOffset).HavingSize(simAcc.BitSize)
                                   .Into(Siemens.Welrator.PlcLanguages.Public.BlockInterface.AbsoluteAccessTarget.INSTANCE)
                                   .Lookup(enb.ExtractEncapsulatedCoreObject()).Result !=
                                   Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessLookupResult.Uninstantiated;
                        }
                    }
                }
            }

            return true;
        }

        private void BeforeCheckNextNetwork()
        {
            // A labelled network sets the partial-qualification flag again, so the first DB access
            // after the label is tested again. Unlabelled networks keep whatever state the
            // previous network left.
            if (!String.IsNullOrEmpty(GetFInstruction().Net.NetworkLabel))
            {
                m_NextDBAccessNotAllowedPartiallyQual = true;
            }
        }

        private void BeforeCheckNextBlock()
        {
            // A new block always sets the flag again and empties the initialised-locals list. A
            // temp local written in an earlier block therefore counts as unwritten in the next
            // one.
            m_NextDBAccessNotAllowedPartiallyQual = true;
            if (m_InitialisedLocalParams != null)
            {
                m_InitialisedLocalParams.Clear();
            }
        }

        private void AddInitialisedLocalParam(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent localParam)
        {
            // Compared by reference, so the same ident object is stored only once. Distinct ident
            // objects for the same local are stored separately and are matched separately later.
            foreach (var param in m_InitialisedLocalParams)
            {
                if (param == localParam)
                {
                    return;
                }
            }

            m_InitialisedLocalParams.Add(localParam);
            return;
        }

        private bool IsLocalParamInitialised(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent localParam)
        {
            // Anything that is not an interface access counts as initialised. An interface access
            // counts as initialised only if this same ident object was recorded in the current
            // block and its section is Temp.
            var aCAccess = localParam as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;
            if (aCAccess == null)
            {
                return true;
            }

            foreach (var param in m_InitialisedLocalParams)
            {
                if (param == localParam && aCAccess.Section == Section.Temp)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     only Fdefined instructions are allowed
        /// </summary>
        /// <returns>if valid instr</returns>
        private bool IsValidFOperation()
        {
            // CallBox and FcCoil are looked up as CallBoxFC, so all three share one entry in the
            // allowed-operation table.
            var cmd1 = GetFInstructionID();
            if ((cmd1 == GateType.CallBox) || (cmd1 == GateType.FcCoil))
            {
                cmd1 = GateType.CallBoxFC;
            }

            var str = cmd1.ToString();
            var ret = m_ConsistencyCheck.CanUseTreeOp(cmd1);
            // Add, Sub, Mul, Div and Neg pass only with an INT or DINT source type, whatever
            // CanUseTreeOp says. For example, an Add with any other source type returns false, and
            // Check then reports S7FCO_ERR_NO_VALID_F_OPERATION with the gate name.
            if ((((str == "Add") || (str == "Sub")) || (((str == "Mul") || (str == "Div")) || (str == "Neg"))) &&
                ((m_Instruction.SrcType !=
                  Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT) &&
                 (m_Instruction.SrcType !=
                  Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT)))
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        ///     only Fdefined cmps are allowed
        /// </summary>
        /// <returns>if valid cmd</returns>
        private bool IsCMPInstruction()
        {
            // Matches the gate type by its name string. CheckValidDataType uses the result to
            // treat the destination as BOOL, since a comparison produces a Boolean result whatever
            // the node's destination type.
            var cmd1 = GetFInstructionID();
            if ((cmd1 == GateType.CallBox) || (cmd1 == GateType.FcCoil))
            {
                cmd1 = GateType.CallBoxFC;
            }

            var str = cmd1.ToString();
            if (((((str == "Eq") || (str == "Ne")) || (str == "Gt")) || ((str == "Le") || (str == "Ge"))) ||
                ((str == "Lt") || (str == "Gt")))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     has to be of type BASE_TYPE or fitting it kind
        /// </summary>
        /// <param name="item">actual member</param>
        /// <param name="index">index to check in member container</param>
        /// <param name="param">actual instruction param</param>
        /// <param name="isInParam"></param>
        /// <param name="isOutParam"></param>
        private void CheckValidDataType(IMember item, int index, IFailsafeParam param, bool isInParam, bool isOutParam)
        {
            // Only IOperand actuals are checked. For calls, the actual's type class must equal the
            // type of the formal member at the same index, unless the formal is BASE_TYPE, which
            // accepts any type. A formal that cannot be found gives UNDEFINED, so any actual whose
            // class is not UNDEFINED is then reported.
            if (param.StdParam is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)
            {
                var op = param.StdParam as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand;
                var type = GetInterfaceType(item, index);
                var cmd1 = GetFInstructionID();
                switch (cmd1)
                {
                    case GateType.CallBoxFC:
                    case GateType.CallBox:
                    case GateType.FcCoil:
                        {
                            if ((type != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BASE_TYPE) &&
                                (type != op.Type.TypeClass))
                            {
                                var actParm = param.StdParam.Display();
                                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                    "S7FCO_ERR_DATATYPE_FORMAL_ACTUAL_NOT_EQUAL",
                                    GetFInstruction().Net, 0, type.ToString(), actParm);
                            }

                            break;
                        }
                    default:
                        {
                            // Other instructions compare length classes instead of exact types:
                            // inputs are compared with the source type and outputs with the
                            // destination type. An undefined source type turns the check off for
                            // this parameter.
                            var TSrc = m_Instruction.SrcType;
                            if (TSrc == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UNDEFINED)
                            {
                                return;
                            }

                            var TDest = m_Instruction.Node.DestType;
                            if (IsCMPInstruction())
                            {
                                TDest =
                                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                        .BOOL;
                            }

                            if (TDest == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UNDEFINED)
                            {
                                // An undefined destination falls back to the source type. For
                                // example, a Move with INT source and undefined destination
                                // accepts a WORD output, because both map to WordInt.
                                TDest = TSrc;
                            }

                            var operandType = op.Type.TypeClass;
                            // INOUT actuals pass both flags and must match both classes. For an
                            // INT-source comparison, a WORD inout therefore fails on the output
                            // side, because the destination class is Bool.
                            if ((isInParam && (GetDataTypLen(operandType) != GetDataTypLen(TSrc))) ||
                                (isOutParam && (GetDataTypLen(operandType) != GetDataTypLen(TDest))))
                            {
                                var actParam = param.StdParam.Display();
                                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                    "S7FCO_ERR_DATATYPE_FORMAL_ACTUAL_NOT_EQUAL",
                                    GetFInstruction().Net, 0,
                                    operandType.ToString(), actParam);
                            }

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Types outside the listed ones, STRING for example, map to None. Two such types therefore
        /// compare as equal in CheckValidDataType.
        /// </summary>
        private DataTypeLen GetDataTypLen(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType)
        {
            switch (operandType)
            {
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BOOL:
                    return DataTypeLen.Bool;

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE:
                    return DataTypeLen.Byte;

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT:
                    return DataTypeLen.WordInt;

                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT:
                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TIME:
                    return DataTypeLen.DWordDIntTime;

                default:
                    return DataTypeLen.None;
            }
        }

        private Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping.IFailsafeAddress GetStartAdr(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent param)
        {
            // Delegates to the know-how. CheckOverlapping and
            // CheckParamMultipleFAlgsAccessRestrictions use the start address to look up the
            // module data of a periphery access.
            return AddressModuleKnowHow.GetStartAdr(param);
        }

        private void CheckBlockCallFRestrictions()
        {
            // Only call operations are checked, and the type of the called block decides which of
            // the rules below apply.
            if (m_Instruction.IsCallOperation() == true)
            {
                bool plausible;
                var block = m_Instruction.GetCalledBlock(out plausible);
                if (block != null)
                {
                    var prog = GetFProgram() as IFailsafeInternProgram;
                    // Records the instruction's IDB against the called block's number in the
                    // program-wide UsedIdbs map. A warning is logged when the same pairing was
                    // recorded before.
                    CheckIDBUniqueness(block.BlockNumber, prog.UsedIdbs);
                    var blktype = m_ConsistencyCheck.GetS7FBlkType(block);

                    // Only FBlock, FFB, SendBlock and ReceiveBlock may be called. Any other block
                    // type is reported with the block's name, but the later rules still run.
                    switch (blktype)
                    {
                        case Siemens.Welrator.Safety.Interface.FailsafeBlockType.FBlock:
                        case Siemens.Welrator.Safety.Interface.FailsafeBlockType.FFB:
                        case Siemens.Welrator.Safety.Interface.FailsafeBlockType.SendBlock:
                        case Siemens.Welrator.Safety.Interface.FailsafeBlockType.ReceiveBlock:
                            {
                                break;
                            }
                        default:
                            {
                                //Common block is called
                                var name = block.Name;
                                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                    "S7FCO_ERR_NO_VALID_BLOCK_CALL",
                                    m_Instruction.Net, 0, name);
                                break;
                            }
                    }

                    // For a function block that has standard instance DBs, the IDB ident on this
                    // call must itself be failsafe. The message names the IDB, the block and the
                    // IDB again, matching the message's placeholders.
                    if ((m_ConsistencyCheck.CompileFactory.FailsafeObjectFactory.TryCreate<IFFunctionBlock>(block,
                             out var f_block)) &&
                        f_block.StandardInstanceDataBlocks.Any())
                    {
                        if (m_Instruction.TryGetIdbIdent(out var idbIdent) && !idbIdent.FailSafe)
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                "S7FCO_ERR_STANDARD_IDB_LINKED_TO_SAFETY_FB",
                                GetFInstruction().Net, 0, idbIdent.Name, block.Name, idbIdent.Name);
                        }
                    }

                    if (blktype == Siemens.Welrator.Safety.Interface.FailsafeBlockType.SendBlock ||
                        blktype == Siemens.Welrator.Safety.Interface.FailsafeBlockType.ReceiveBlock)
                    {
                        // In a global check, send and receive blocks may be called only from a
                        // program block, that is a block whose IsProgramBlock is true.
                        if ((GetCheckType() == FConsistencyCheck.CheckType.Global) &&
                            (!m_Instruction.Block.IsProgramBlock))
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback,
                                MessageClass.Error, "S7FCO_ERR_F_COMMUNICATION_BLK_CALL_ONLY_IN_UPPER_PROXY_ALLOWED",
                                m_Instruction.Net, 0);
                        }
                    }

                    if (blktype == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FBlock)
                    {
                        // Recursion test. The calling block's proxy is registered for the test,
                        // and the callee's proxy is looked up by name in the same group. If
                        // CheckRekursivCall with the caller returns true, the call is reported as
                        // recursion. The caller's proxy is unregistered afterwards.
                        var proxy = m_Instruction.Block;
                        if (proxy != null)
                        {
                            proxy.Register();
                            var proxy2 = proxy.Group.GetProxy(block.Name);
                            if ((proxy2 != null) && proxy2.CheckRekursivCall(proxy, out var path))
                            {
                                m_ConsistencyCheck.LogMessage(m_Feedback,
                                    MessageClass.Error, "S7FCO_ERR_RECURSION_CALL",
                                    m_Instruction.Net, 0, proxy.BlockWithoutShadow.Name);
                            }

                            proxy.Unregister();
                        }
                    }
                }
                else
                {
                    // No typed called block: the name of any called block is used instead, and it
                    // may be null in the message.
                    var name = m_Instruction.GetAnyCalledBlock(out plausible)?.Name;
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_NO_VALID_BLOCK_CALL",
                        m_Instruction.Net, 0, name);
                }
            }
        }

        private void CheckENENOFRestriction()
        {
            // Only instructions with EN/ENO are checked. A connected EN is reported first, and
            // only when EN is free is a following connection reported as ENO use, so each
            // instruction gets at most one of these two messages.
            if (HasEno())
            {
                if (m_Instruction.GetInParam(0) != null)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_EN_INPUT_NOT_ALLOWED",
                        m_Instruction.Net, 0, GetInstructionName());
                }
                else if (m_Instruction.ConnectFollows)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_ENO_OUTPUT_NOT_ALLOWED",
                        m_Instruction.Net, 0, GetInstructionName());
                }
            }
        }

        private string GetInstructionName()
        {
            // Prefers the library instruction ident, then the generic interface of a CallBox, and
            // finally the gate type name. The result appears in messages and in
            // InstructionNameMapper lookups.
            if (m_Instruction.InstructionIdent != null)
            {
                return m_Instruction.InstructionIdent.Display();
            }

            if (m_Instruction.Node.GateType.Equals(GateType.CallBox))
            {
                return m_Instruction.Node.GenericInterface.Display();
            }

            return m_Instruction.Node.GateType.ToString();
        }

        private void CheckFlipFlopFRestrictions()
        {
            // The operand-0 rule covers the same eight edge and flip-flop gate types that
            // CheckParamAccessFRestrictions treats specially.
            var gateType = GetFInstruction().Node.GateType.ToString();
            if ((gateType == "RCoil") || (gateType == "SCoil") || (gateType == "PBox") ||
                (gateType == "NBox") || (gateType == "PContact") || (gateType == "NContact") ||
                (gateType == "Rs") || (gateType == "Sr"))
            {
                var idp = GetOperatorParam(0);
                // An IN, OUT or RETURN interface access as operand 0 is not allowed; InOut
                // interface accesses and non-interface operands pass.
                if (CheckParamIsNotAllowed(idp))
                {
                    var par = new string[2];
                    par[0] = idp.Display();
                    par[1] = InstructionNameMapper.GetName(GetInstructionName());

                    // Outside an FC, where the parent type is not FC_BLOCK, the access is a
                    // warning, and only when the current block's library descriptor does not
                    // disable the named check. Inside an FC it is always an error.
                    if (IsCheckToBeExecuted("OnlyInoutParamAllowedForOperandsOf_N_P_NEG_POS_SR_RS_S_R") &&
                        (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)idp)
                         .ParentOperandType !=
                         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FC_BLOCK))
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning,
                            "S7FCO_WARN_INVALID_OPERAND_INOUT",
                            GetFInstruction().Net, 0, par);
                    }
                    else if (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)idp)
                             .ParentOperandType ==
                             Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                 .FC_BLOCK)
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                            "S7FCO_ERR_INVALID_OPERAND_INOUT",
                            GetFInstruction().Net, 0, par);
                    }
                }
            }
        }

        private bool IsCheckToBeExecuted(string check)
        {
            // Returns false only when the current block belongs to a described library and that
            // block's descriptor disables the named check. Blocks without a descriptor run every
            // check.
            var fLibBlkDescript = GetFLibBlkDescription();
            if (fLibBlkDescript != null && fLibBlkDescript.IsConsistencyCheckDisabled(check))
            {
                return false;
            }

            return true;
        }

        private IFailsafeLibBlkDescr GetFLibBlkDescription()
        {
            IOfflineBlockBase actFBlock = null;
            // The library description is found by the block's header author, and the block
            // description inside it by the header name. A missing instruction, block, program or
            // library gives null.
            if (GetFInstruction() != null && GetFInstruction().Block != null)
            {
                actFBlock = GetFInstruction().Block.BlockWithoutShadow;
            }

            var fProgram = GetFProgram() as IFailsafeInternProgram;
            if (fProgram != null && actFBlock != null)
            {
                var fLib = fProgram.GetFLibDescrByAuthor(actFBlock.HeaderAuthor);
                if (fLib != null)
                {
                    return fLib.GetFLibBlkDescrByName(actFBlock.HeaderName);
                }
            }

            return null;
        }

        private void CheckMoveCmdFRestrictions()
        {
            // Only Move is checked. Its source is IN index 1 and its destination OUT index 0.
            // Nothing is reported when either slot is unconnected or when both type classes are
            // equal.
            var gateType = GetFInstructionID().ToString();
            if (gateType == "Move")
            {
                var sourceTag = GetInParam(1);
                var destTag = GetOutParam(0);
                if (sourceTag != null && destTag != null)
                {
                    var typeSource = GetDataType(sourceTag);
                    var typeDest = GetDataType(destTag);
                    if (typeSource != typeDest)
                    {
                        // These pairs share a length and are accepted without further checks.
                        // Other type mismatches pass only when at least one side is memory or
                        // periphery and both have equal bit length, as in the editor's syntax check.
                        if ((typeSource ==
                             Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                 .INT) &&
                            (typeDest == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WORD) ||
                            (typeSource ==
                             Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                 .WORD) &&
                            (typeDest == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT) ||
                            (typeSource ==
                             Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                 .DINT) &&
                            (typeDest ==
                             Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                 .DWORD) ||
                            (typeSource ==
                             Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                 .DWORD) &&
                            (typeDest == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT) ||
                            (typeSource ==
                             Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                 .DINT) &&
                            (typeDest == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TIME) ||
                            (typeSource ==
                             Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                 .DWORD) &&
                            (typeDest == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TIME) ||
                            (typeSource ==
                             Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                 .TIME) &&
                            (typeDest == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD) ||
                            (typeSource ==
                             Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                 .TIME) &&
                            (typeDest == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT))
                        {
                            return; // no more error checks to be done
                        }

                        // For pairs not listed above: a memory operand of BitSize 8 moved to a DB
                        // operand of another type with BitSize 8 passes, BitSizes 8 and 16 fail,
                        // and a DB-to-DB move between differing types fails whatever the sizes
                        // are.
                        var rangeSource = F_Param.GetRange(sourceTag);
                        var rangeDest = F_Param.GetRange(destTag);
                        var sizeSource = GetBitLength(sourceTag);
                        var sizeDest = GetBitLength(destTag);
                        if ((rangeSource != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_MEMORY &&
                             rangeDest !=
                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_MEMORY &&
                             rangeSource !=
                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_I &&
                             rangeDest !=
                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_I &&
                             rangeSource !=
                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_O &&
                             rangeDest !=
                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_O) ||
                            (sizeSource != sizeDest))
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                "S7FCO_ERR_CO_MOVE_DTYP_DIFF",
                                GetFInstruction().Net, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for interface accesses in section IN, OUT or RETURN. Non-interface idents
        /// and interface accesses in any other section, INOUT included, return false.
        /// </summary>
        private bool CheckParamIsNotAllowed(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent param)
        {

            // check if param is Formparameter or Blockinterface

            var param_ = param as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;
            if (param_ != null)
            {
                if ((param_.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.IN) ||
                    (param_.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.OUT) ||
                    (param_.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.RETURN))
                {
                    // have to be an Inoutparameter
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Central check for one actual parameter. usedRead and usedWrite describe how this
        /// instruction accesses the parameter, and isTeilQual is passed on by the caller from the
        /// parameter's IsPartlyQualifiedDBAccess. Only F_Param instances whose IsZwerg is false are
        /// checked; anything else is skipped without a message.
        /// </summary>
        private void CheckParamAccessFRestrictions(IFailsafeParam param, bool usedRead, bool usedWrite,
                                                   bool isTeilQual)
        {
            var sendDataInvalidAccess = false;
            if (param != null)
            {
                var stdparam = param.StdParam;
                var fparam = param as F_Param;
                if (fparam != null && !fparam.IsZwerg)
                {
                    var type = GetDataType(stdparam);
                    var range = F_Param.GetRange(stdparam);
                    var usedReceive = false;
                    var lUsedForSetResetCoil = false;

                    var gateType = GetFInstructionID().ToString();
                    // usedReceive marks operand 0 of a set or reset coil. m_CurInstrParam is null
                    // only during the operator pass of DoGeneralParameterAccessChecks, so the flag
                    // is never set for IN, OUT or INOUT actuals.
                    if ((gateType == "SCoil") || (gateType == "RCoil"))
                    {
                        if (GetOperatorParam(0) == param.StdParam && m_CurInstrParam == null)
                        {
                            usedReceive = true;
                        }
                    }

                    // The same test over all eight edge and flip-flop gates sets
                    // lUsedForSetResetCoil. It is passed on as ignoreReadWriteCheck and lifts the
                    // FC read/write direction rules for that operand.
                    if ((gateType == "RCoil") || (gateType == "SCoil") || (gateType == "PBox") ||
                        (gateType == "NBox") || (gateType == "PContact") || (gateType == "NContact") ||
                        (gateType == "Rs") || (gateType == "Sr"))
                    {
                        if (GetOperatorParam(0) == param.StdParam && m_CurInstrParam == null)
                        {
                            lUsedForSetResetCoil = true;
                        }
                    }

                    // The coil flag reaches the marker check as isRorSoperatorParam. For memory
                    // and standard-DB operands this replaces the read/write conflict tests with
                    // one unconditional error.
                    CheckParamAccessFRestrictionsFlag(param, range, usedRead, usedWrite, usedReceive);
                    if (!HasValidDatatype(stdparam))
                    {
                        //#8250  Access of invalid datatype
                        var typeStr = type.ToString();
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                            "S7FCO_NO_VALID_FPROG_DATA_TYPE", GetFInstruction().Net, 0, typeStr,
                            param.ExtendedDisplayName);
                    }

                    if (false == HasValidAccesstype(stdparam))
                    {
                        //#12450  Overlapping datatypes
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                            "S7FCO_ERR_MEMORY_DATATYPE_OVERLAPPING", GetFInstruction().Net,
                            0, param.ExtendedDisplayName);
                    }

                    // A DB-access message also sets sendDataInvalidAccess, which suppresses the
                    // general invalid-operand message below for this parameter.
                    var log = IsAllowedDBAccess(param, usedWrite, out var addInfo);
                    if (log != null)
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, log,
                            GetFInstruction().Net, 0, addInfo, param.ExtendedDisplayName);
                        sendDataInvalidAccess = true;
                    }

                    // One-shot rule: the first DB-range access after the flag was set clears it.
                    // If that access is partly qualified it is reported once; later partly
                    // qualified accesses in the same block and network stretch are not reported.
                    if ((range ==
                         Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_DB) &&
                        m_NextDBAccessNotAllowedPartiallyQual)
                    {
                        if (isTeilQual)
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                "S7FCO_FORBIDDEN_DB_ACCESS_AFTER_JMPLABEL", GetFInstruction().Net, 0);
                            m_NextDBAccessNotAllowedPartiallyQual = false; // for only one message
                            sendDataInvalidAccess = true;
                        }
                        else
                        {
                            m_NextDBAccessNotAllowedPartiallyQual = false;
                        }
                    }

                    //Check ob Takt-Merker von Operanden gelesen wird
                    CheckForTaktMerkerAccess(param.StdParam);

                    // Overlap tracking covers periphery, memory and DB accesses, but not bare DB
                    // or FB block idents.
                    if ((range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_I) ||
                        (range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_O) ||
                        (range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_MEMORY) ||
                        ((range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_DB) &&
                         ((type !=
                           Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                               .BLOCK_DB) &&
                          (type !=
                           Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FB_BLOCK))))
                    {
                        CheckParamMemoryDatatypeOverlapping(param);
                    }

                    if (!IsValidFMemoryAddressing(param))
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                            "S7FCO_ERR_INVALID_PARAM_ADDRESSING",
                            GetFInstruction().Net, 0, param.ExtendedDisplayName);
                    }

                    // The direct-access test reads m_CurInstrParam, not param. During the operator
                    // pass, where m_CurInstrParam is null, no direct-access error is raised.
                    if (IsDirectPeripherieAccess())
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                            "S7FCO_ERR_NO_DIRECT_PERIPHERIE_ACCESS_ALLOWED",
                            GetFInstruction().Net, 0, param.StdParam.Display());
                    }
                    else if ((range !=
                              Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_TAB) &&
                             !sendDataInvalidAccess &&
                             (range !=
                              Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_MEMORY) &&
                             (range != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_DB) &&
                             (range !=
                              Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                                  .RANGE_PERIPHERY_I) &&
                             (range !=
                              Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                                  .RANGE_PERIPHERY_O) &&
                             (range !=
                              Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_CONSTANT) &&
                             (range !=
                              Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_M_8000) &&
                             (range !=
                              Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_M_FFFF) &&
                             (param.StdParam.Scope !=
                              Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope
                                  .Block))
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                            "S7FCO_ERR_NO_VALID_OPERAND", GetFInstruction().Net, 0,
                            param.ExtendedDisplayName);
                    }

                    // For a periphery access, the F-module behind the address is looked up and the
                    // channel compliance messages it returns are passed on.
                    // S7F_ERR_PERI_WRITE_INVALID_DP becomes a warning and every other message an
                    // error, each mapped to its feedback id and logged with the parameter name.
                    if ((range ==
                         Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_I) ||
                        (range ==
                         Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                             .RANGE_PERIPHERY_O))
                    {
                        Siemens.Welrator.Safety.Interface.Feedback.IFeedbackDescription[] compliance;

                        var target = (GetFInstruction().Block.Program as IFailsafeInternProgram).GetControllerTarget();
                        IFModule nmod =
                            m_AddressModuleKnowHow.FindFModuleByPeripherieAddress(
                                target,
                                stdparam);
                        if (m_AddressModuleKnowHow.CheckFPeripherieAccessChannelCompliance(
                                stdparam, nmod, target,
                                out compliance) &&
                            compliance != null)
                        {
                            foreach (var complianceMessage in compliance)
                            {
                                if (complianceMessage.MessageId ==
                                    Siemens.Welrator.Safety.Interface.FeedbackMessage.S7F_ERR_PERI_WRITE_INVALID_DP)
                                {
                                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning,
                                        Siemens.Welrator.Safety.Interface.FeedbackMessageMap.Default
                                            .GetFeedbackMessageId(complianceMessage.MessageId),
                                        GetFInstruction().Net, 0, param.ExtendedDisplayName);
                                }
                                else
                                {
                                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                        Siemens.Welrator.Safety.Interface.FeedbackMessageMap.Default
                                            .GetFeedbackMessageId(complianceMessage.MessageId),
                                        GetFInstruction().Net, 0, param.ExtendedDisplayName);
                                }
                            }
                        }
                    }

                    // A periphery output may be read only as a set/reset coil operand 0. A
                    // periphery input may never be written.
                    if ((range ==
                         Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                             .RANGE_PERIPHERY_O) && usedRead && !usedReceive)
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                            "S7FCO_ERR_NO_READ_ON_PERIPHERIEOUTPUT_ALLOWED", GetFInstruction().Net, 0,
                            param.ExtendedDisplayName);
                    }
                    else if ((range ==
                              Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                                  .RANGE_PERIPHERY_I) && usedWrite)
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                            "S7FCO_ERR_NO_WRITE_ON_PERIPHERIEINPUT_ALLOWED", GetFInstruction().Net, 0,
                            param.ExtendedDisplayName);
                    }

                    // The interface, cross-group and reintegration checks run last, after every
                    // range-based message for this parameter.
                    CheckParamAccessFRestrictionsInterface(param, usedRead, usedWrite, lUsedForSetResetCoil);
                    CheckParamMultipleFAlgsAccessRestrictions(param, usedRead, usedWrite);
                    CreateListOfAllReintegrationBgs(param);
                }
            }
        }

        /// <summary>
        ///     logs a warning if a clock memory byte is read
        /// </summary>
        /// <param name="ident"></param>
        private void CheckForTaktMerkerAccess(IIdent ident)
        {
            // Only simple memory accesses are checked, and only when clock memory is enabled on
            // the target. A warning is logged when the access's address range overlaps the clock
            // memory byte and the ident has at least one READ location. The message gives the
            // block name, the network location and the byte.
            Siemens.Welrator.Safety.Interface.FOM.IFCpu target = m_ConsistencyCheck.Program.GetControllerTarget();
            if (
                (ident is
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
                        .ISimpleAccess) &&
                (F_Param.GetRange(ident) ==
                 Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                     .RANGE_MEMORY) &&
                target.IsClockMemoryEnabled)
            {
                var takttmerkbyte = target.ClockMemoryByte;
                var tktAccessRange = m_AddressModuleKnowHow.GetAddressRange(takttmerkbyte);
                var identRange = m_AddressModuleKnowHow.GetAddressRange(ident);
                if (tktAccessRange.Overlapping(identRange) &&
                    CheckForAccess(ident,
                        Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.READ))
                {
                    var blkName = m_Instruction.Net.Parent.BlockWithoutShadow.Name;
                    var location = m_Instruction.Net.GetNetworkLocation();
                    var taktRef = takttmerkbyte.ToString();
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning,
                        "S7FCO_ERR_FBLK_READS_TAKTMERKER", m_Instruction.Net, 0, blkName, location, taktRef);
                }
            }
        }

        private bool CheckForAccess(
            IIdent ident,
            Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind accessKind)
        {
            // Returns true at the first cross-reference location of the wanted kind. A null ident,
            // or one without such a location, gives false.
            if (ident != null)
            {
                foreach (var loc in ident.Locations)
                {
                    if (loc.AccessKind == accessKind)
                        return true;
                }
            }
            return false;
        }

        private bool IsDirectPeripherieAccess()
        {
            // Looks at m_CurInstrParam, the actual currently walked by
            // DoGeneralParameterAccessChecks. Returns true only for a simple access with the
            // DIRECT modifier.
            var simAcce = m_CurInstrParam as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
            var directPeri = false;
            if (simAcce != null)
            {
                if (simAcce.SimAccModifier ==
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier.DIRECT)
                {
                    directPeri = true;
                }
            }

            return directPeri;
        }

        private void CheckParamAccessFRestrictionsFlag(IFailsafeParam param,
                                                       Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                                                           opRange,
                                                       bool usedRead, bool usedWrite, bool isRorSoperatorParam)
        {
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident = param.StdParam;
            var paramGlobAccess = param.StdParam as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess;
            // Array-typed global accesses are reported with a CPU family prefix: the target
            // subtype up to its first dot, followed by a dash. For example "ABC.1" becomes "ABC-".
            // A subtype with no dot, or with a dot at position 0, is used unchanged.
            if (paramGlobAccess != null &&
                ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)paramGlobAccess).TopType ==
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ARRAY)
            {
                var cpuFamily = m_ConsistencyCheck.Program.GetControllerTarget().TypeInformation.Subtype;

                var pos = cpuFamily.IndexOf('.');
                if (pos > 0)
                {
                    cpuFamily = cpuFamily.Substring(0, pos);
                    cpuFamily = cpuFamily + "-";
                }

                // The message is anchored at the node whose ident displays the same text as the
                // parameter, or at uid 0 if there is none.
                var messageNodeUID = GetUidForParamNode(ident);
                m_ConsistencyCheck.LogMessage(
                    m_Feedback,
                    MessageClass.Error,
                    "SFCO_ERR_NO_VALID_DATA_ACCESS",
                    GetFInstruction().Net,
                    messageNodeUID,
                    cpuFamily);
            }

            // Memory and standard-DB operands must not be read where they are also written
            // anywhere in the program, nor written where they are also read. For a set/reset coil
            // operand these two tests are skipped and an error is logged instead.
            if ((opRange ==
                 Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_MEMORY) ||
                IsAccessFromStandardDB(param))
            {
                if (usedRead && IsIdentAccessedWriteable(param) && !isRorSoperatorParam)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                        "S7FCO_ERR_READ_NOT_ALLOWED_MARKER_ALSO_USED_WRITE", GetFInstruction().Net, 0,
                        param.ExtendedDisplayName);
                }

                if (usedWrite && IsIdentAccessedReadable(param) && !isRorSoperatorParam)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                        "S7FCO_ERR_WRITE_NOT_ALLOWED_MARKER_ALSO_USED_READ", GetFInstruction().Net, 0,
                        param.ExtendedDisplayName);
                }

                if (isRorSoperatorParam)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                        "S7FCO_ERR_READ_NOT_ALLOWED_STANDARDPARAM_IS_ALSO_WRITTEN",
                        GetFInstruction().Net, 0, param.ExtendedDisplayName);
                }
            }

            // A standard periphery output used as a set/reset coil operand gets the same error.
            if (((opRange ==
                  Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_O) &&
                 IsStandardParam(param)) && isRorSoperatorParam)
            {
                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                    "S7FCO_ERR_READ_NOT_ALLOWED_STANDARDPARAM_IS_ALSO_WRITTEN",
                    GetFInstruction().Net, 0, param.ExtendedDisplayName);
            }
        }

        private int GetUidForParamNode(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent identOfParam)
        {
            // Matches nodes by display text, not by reference, and the first match decides the
            // result: its cross-reference uid if it has a location, otherwise 0. No match also
            // gives 0.
            var uid = 0;
            foreach (var node in GetFInstruction().Net.Nodes)
            {
                if (node != null && node.Node != null && node.Node.Ident != null &&
                    node.Node.Ident.Display() == identOfParam.Display())
                {
                    if (node.Node.XRefLocation != null)
                        uid = node.Node.XRefLocation.GetValueOrDefault().UId;
                    else
                        return 0;
                    break;
                }
            }

            return uid;
        }

        private bool IsAccessFromStandardDB(IFailsafeParam param)
        {
            // True only when the parameter's DB number resolves to a block that is not written in
            // the F language. An unresolved DB number gives false, so an unknown DB is never
            // treated as standard.
            var dbNr = param.GetDbNr();
            var db = GetBlock(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB, dbNr);
            if (db != null && !m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper()
                              .IsFLanguage(db))
            {
                return true; // a standard DB
            }

            return false;
        }

        private Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase GetBlock(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess globalAccess)
        {
            // Tries to wrap the block the access itself refers to. If that fails, the DB is looked
            // up by number, and a block that is not a data block then yields null through the
            // cast.
            if (!(m_ConsistencyCheck.CompileFactory.FailsafeObjectFactory.TryCreate<IOfflineBlockBase>(
                      globalAccess.GetBlock(),
                      out var result)))
            {
                result = GetBlock(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB,
                                  globalAccess.DBNumber) as IFDataBlock;
            }

            return result;
        }

        private Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase GetBlock(
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type, int nr)
        {
            // Takes the first block with that class and number on the controller target, or null
            // when there is none.
            return m_ConsistencyCheck.CompileFactory.BlockFinder
                .FindBlockByAdress(GetFProgram().GetControllerTarget(), type, nr).FirstOrDefault();
        }

        private void CheckParamAccessFRestrictionsInterface(IFailsafeParam param, bool usedRead, bool usedWrite,
                                                            bool ignoreReadWriteCheck)
        {
            // Global accesses get the F-DB rules plus the RD_FDB/WR_FDB type check. Interface
            // accesses get the block-interface rules. Any other kind, memory for example, is not
            // checked here.
            if (param != null)
            {
                var ident = param.StdParam;
                var paramIdbAccess =
                    ident as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess;
                var paramInterfaceAccess =
                    ident as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;

                if (paramIdbAccess != null)
                {
                    CheckParamFDBAccessFRestrictions(paramIdbAccess, usedWrite);
                    CheckParamRdOrWrFdb(param);
                }
                else if (paramInterfaceAccess != null)
                {
                    CheckParamFProxyBlkAccessFRestrictions(param, usedRead, usedWrite, ignoreReadWriteCheck);
                }
            }
        }

        /// <summary>
        ///     if RD_FDB or WR_FDB assure consistence of INI_ADDR and END_ADDR formal and actual parameters
        /// </summary>
        /// <param name="param">param to check</param>
        private void CheckParamRdOrWrFdb(IFailsafeParam param)
        {
            // Applies only to the library instructions RD_FDB and WR_FDB, and only to the actuals
            // of INI_ADDR and END_ADDR, which are matched by reference. Their type class must
            // equal the instruction's source type, and the message names that type.
            if (m_Instruction.InstructionIdent != null)
            {
                if ((m_Instruction.InstructionIdent.Name == "RD_FDB") ||
                    (m_Instruction.InstructionIdent.Name == "WR_FDB"))
                {
                    if ((param == GetFInstruction().GetActPar2FormParName("INI_ADDR")) ||
                        (param == GetFInstruction().GetActPar2FormParName("END_ADDR")))
                    {
                        var typeActual = GetDataType(param.StdParam);
                        var typeFormal =
                            m_Instruction.SrcType;
                        if (typeActual != typeFormal)
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                "S7FCO_ERR_INI_END_ADDR_WRONG_TYPE", GetFInstruction().Net,
                                GetUidForParamNode(param.StdParam), typeFormal.ToString());
                        }
                    }
                }
            }
        }

        private void CheckDBOPNCmdFRestrictions()
        {
            var gateType = GetFInstructionID().ToString();
            // Only open-DB gates with a resolved block are checked; a block that cannot be
            // resolved produces no message here. The listed block types may be opened, and any
            // other type is reported with operand 0 as displayed.
            if ((gateType == "OpenDB") || (gateType == "OpenDI"))
            {
                var block = GetFInstruction().GetCalledBlock(out var plausible);
                if (block != null)
                {
                    var blktype = m_ConsistencyCheck.GetS7FBlkType(block);
                    switch (blktype)
                    {
                        case Siemens.Welrator.Safety.Interface.FailsafeBlockType.SFB:
                        case Siemens.Welrator.Safety.Interface.FailsafeBlockType.DB:
                        case Siemens.Welrator.Safety.Interface.FailsafeBlockType.FC:
                        case Siemens.Welrator.Safety.Interface.FailsafeBlockType.CFB:
                        case Siemens.Welrator.Safety.Interface.FailsafeBlockType.MSHost:
                            {
                                break;
                            }
                        default:
                            {
                                string dbNr = null;
                                var par = GetFInstruction().GetOpParam(0);
                                if (par != null && par.StdParam != null)
                                {
                                    dbNr = par.StdParam.Display();
                                }

                                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                    "S7FCO_ERR_DBOPN_NO_VALID_DB",
                                    GetFInstruction().Net, 0, dbNr);
                                break;
                            }
                    }
                }
            }
        }

        private bool CheckCalledBlksExistance()
        {
            // Returns false when it logged a message. For call boxes, open-DB gates and FC coils,
            // an unresolved called block is reported with operand 0. For a CallBox whose lookup
            // was not plausible, operand 1 is tested as a DB ident, and an unresolved DB number is
            // reported too, so up to two messages can result. Check skips the instruction and
            // parameter checks when this returns false.
            var ret = false;
            string actParam = null;
            var gateType = GetFInstructionID();
            var stringType = gateType.ToString();
            if ((stringType =="CallBox") || (stringType =="OpenDB") || (stringType =="FcCoil"))
            {
                var block = GetFInstruction().GetCalledBlock(out var plausible);
                if (block == null)
                {
                    ret = true;
                    var par = GetFInstruction().GetOpParam(0);
                    if (par != null && par.StdParam != null)
                    {
                        actParam = par.StdParam.Display();
                    }

                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error, "S7FCO_ERR_CO_BLK_NOT_FOUND",
                        GetFInstruction().Net, 0, actParam);
                }

                if (!plausible && stringType=="CallBox")
                {
                    var par = GetFInstruction().GetOpParam(1);
                    if (par != null && par.StdParam != null)
                    {
                        actParam = par.StdParam.Display();
                        if (par.StdParam is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock dbident)
                        {
                            block = (IFBlock)GetBlock(
                                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB,
                                dbident.Number);
                            if (block == null)
                            {
                                ret = true;
                                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                    "S7FCO_ERR_CO_BLK_NOT_FOUND",
                                    GetFInstruction().Net, 0, actParam);
                            }
                        }
                    }
                }
            }

            return !ret;
        }

        private void CheckCmdsWithReadWriteParamsFRestrictions()
        {
            // Only edge and flip-flop gates are checked, and only in compile run 0. Their operand
            // 0 is both read and written, so memory, periphery or any other standard parameter in
            // that slot is reported.
            IFailsafeParam param = null;
            var gateType = GetFInstructionID();
            var stringType = gateType.ToString();
            if ((stringType =="NContact") || (stringType=="PContact") ||
                (stringType=="PBox") || (stringType=="NBox") ||
                (stringType=="Rs") || (stringType=="Sr"))
            {
                if (GetFInstruction().CompileRun == 0)
                {
                    if ((stringType =="NContact") || (stringType=="PContact") ||
                        (stringType=="PBox") || (stringType=="NBox") ||
                        (stringType=="Rs") || (stringType=="Sr"))
                    {
                        param = GetOperatorFailsafeParam(0);
                    }

                    if (param != null)
                    {
                        var range = F_Param.GetRange(param.StdParam);
                        if ((range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_MEMORY) ||
                            (range ==
                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_I) ||
                            (range ==
                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_O) ||
                            IsStandardParam(param))
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                "S7FCO_ERR_READWRITE_PARAM_CMD_NOT_ALLOWED_PARAM_USED",
                                GetFInstruction().Net, 0, param.StdParam.Display());
                        }
                    }
                }
            }
        }

        private void CheckJMPCmdsFRestrictions()
        {
            // For JmpW and JmpN, the networks the jump passes over must not call a send or receive
            // block.
            if ((GetFInstructionID() == GateType.JmpW) || (GetFInstructionID() == GateType.JmpN))
            {
                var proxy = m_Instruction.Block;
                if (proxy != null)
                {
                    proxy.Register();
                    try
                    {
                        string label = null;
                        var ident =
                            GetFInstruction().Node.Ident as
                                Siemens.Welrator.Lang.IdentManager.DOLExternal
                                    .Ident.ILabel;
                        if (ident != null)
                        {
                            label = F_Param.GetIdentName(ident);
                        }

                        // The target network is found by label name. A label that cannot be found,
                        // or an operand that is not a label, skips the check.
                        var trg = proxy.GetNetworkByLabel(label);
                        if (trg != null)
                        {
                            int id1, id2;
                            // A forward jump checks from the jump network up to the network before
                            // the target. A backward jump checks from the target up to and
                            // including the jump network. For example, a jump in network 3 to
                            // network 7 checks 3 to 6, and a jump in 7 to 3 checks 3 to 7.
                            if (m_Instruction.Net.NetNum < trg.NetNum)
                            {
                                id1 = m_Instruction.Net.NetNum;
                                id2 = trg.NetNum - 1;
                            }
                            else
                            {
                                id1 = trg.NetNum;
                                id2 = m_Instruction.Net.NetNum;
                            }

                            for (var i = id1; i <= id2; i++)
                            {
                                trg = proxy.Nets[i];
                                if (trg != null)
                                {
                                    if ((trg.ContainsBlockCall(
                                             Siemens.Welrator.Safety.Interface.FailsafeBlockType
                                                 .SendBlock) ||
                                         trg.ContainsBlockCall(
                                             Siemens.Welrator.Safety.Interface.FailsafeBlockType
                                                 .ReceiveBlock)))
                                    {
                                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                            "S7FCO_NO_FCOMMUNICATION_BLK_IN_JUMPRANGE_ALLOWED",
                                            GetFInstruction().Net, 0, label);
                                        // One message per jump is enough. The finally block still
                                        // unregisters the proxy on this early return.
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        proxy.Unregister();
                    }
                }
            }
        }

        /// <summary>
        ///     after OV changing command following command must be OV querry
        /// </summary>
        private void CheckOVBitFRestrictions()
        {
            // An OvBit query must not sit in a labelled network and must follow a network that
            // contains an OV-relevant instruction. Network 0, or a previous network without such
            // an instruction, is an error. When no previous network is found for a network above
            // 0, nothing is reported.
            var proxy = GetFInstruction().Block;
            System.IFormatProvider format = new System.Globalization.NumberFormatInfo();
            if (GetFInstructionID() == GateType.OvBit)
            {
                if (!String.IsNullOrEmpty(m_Instruction.Net.NetworkLabel))
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                        "S7FCO_NO_JMPLABEL_IN_OV_CMD_NETWORK", null, m_Instruction.Net, 0);
                }

                if (proxy != null)
                {
                    proxy.Register();
                    var prev = proxy.GetNetworkByNetnum(GetFInstruction().Net.NetNum - 1);
                    if ((GetFInstruction().Net.NetNum == 0) ||
                        ((prev != null) && (!prev.ContainsOVRelevantInstr())))
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                            "S7FCO_OV_CMD_ONLY_AFTER_OV_CHANGING_CMD", null, m_Instruction.Net, 0);
                    }

                    proxy.Unregister();
                }
            }
            else
            {
                // Every other OV-relevant instruction needs an OvBit query in the next network;
                // otherwise a warning names the block and the expected network number. For
                // example, an OV-relevant instruction in network 4 gives "5", formatted with a
                // fresh NumberFormatInfo so no culture settings apply.
                if (m_Instruction != null)
                {
                    if (m_Instruction.IsOVRelevant(false))
                    {
                        var actNet = m_Instruction.Net;
                        var nextNet = proxy.GetNetworkByNetnum(GetFInstruction().Net.NetNum + 1);
                        if ((nextNet == null) || (!nextNet.ContainsInstrType(GateType.OvBit)))
                        {
                            string name = m_Instruction.Block.BlockWithoutShadow.Name;
                            var nettmp = actNet.NetNum + 1;
                            var prev = nettmp.ToString(format);
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning,
                                "S7FCO_WARN_OVBIT_OP_WITHOUT_OVBIT_QUERRY",
                                m_Instruction.Net, 0, name, prev);
                        }
                    }
                }
            }
        }

        private void CheckRETCmdFRestrictions()
        {
            // After a RET, every later-numbered network of the same block that calls a send block
            // is reported on that network itself, not on the RET network.
            if (GetFInstructionID() == GateType.Ret)
            {
                IFailsafeProxyBlock proxy = GetFInstruction().Block;
                int netNum = GetFInstruction().Net.NetNum;
                if (proxy != null)
                {
                    proxy.Register();
                    foreach (var trgnet in proxy.Nets)
                    {
                        //possible with jumps
                        if (trgnet.NetNum > netNum)
                        {
                            if (trgnet.ContainsBlockCall(
                                    Siemens.Welrator.Safety.Interface.FailsafeBlockType.SendBlock))
                            {
                                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                    "S7FCO_NO_FSEND_AFTER_RET_CMD", null, trgnet, 0);
                            }
                        }
                    }

                    proxy.Unregister();
                }
            }
        }

        /// <summary>
        ///     checks the restrictons for the FC blocks of the Copyblks lib
        ///     - param act/form are not null
        ///     - param from act/form are global and of the same db
        ///     - len from param form > 0
        ///     DWort Copy only if all members of wort or short type
        ///     heterogeneous types allowed
        /// </summary>
        private void CheckFLibCopyFunctBlksRestrictions()
        {
            // Checks the copy library blocks as a chain that stops at the first failure. Both
            // range actuals must be connected global accesses into the same DB, that DB must be
            // written in the F language, and the end offset must lie above the start offset. After
            // that, the range contents and, in global checks, cross-group use are checked without
            // stopping.
            if (IsCopyBlockInstruction(m_Instruction))
            {
                var addrIntName = GetParamName(FlibCopyblkAddrIntName);
                var endIntName = GetParamName(FlibCopyblkEndaddrIntName);
                var paramAddr = m_Instruction.GetActPar2FormParName(addrIntName);
                var paramEndAddr = m_Instruction.GetActPar2FormParName(endIntName);
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent paramStdInt = null;
                if (paramAddr != null)
                {
                    paramStdInt = paramAddr.StdParam;
                }

                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent paramStdEndInt = null;
                if (paramEndAddr != null)
                {
                    paramStdEndInt = paramEndAddr.StdParam;
                }

                if (paramStdInt == null)
                {
                    m_ConsistencyCheck.LogMessage(
                        m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_FLIB_BLK_FORMALPARAM_MUST_BE_CONNECTED",
                        m_Instruction.Net,
                        0,
                        FlibCopyblkAddrIntName);
                    return;
                }

                if (!IsGlobalAccess(paramStdInt))
                {
                    m_ConsistencyCheck.LogMessage(
                        m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_COPYBLKS_INVALID_OPERAND",
                        m_Instruction.Net, 0, FlibCopyblkAddrIntName);
                    return;
                }

                if ((paramStdEndInt == null) || (GetActualParam(paramEndAddr) == null))
                {
                    m_ConsistencyCheck.LogMessage(
                        m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_FLIB_BLK_FORMALPARAM_MUST_BE_CONNECTED",
                        m_Instruction.Net,
                        0,
                        FlibCopyblkEndaddrIntName);
                    return;
                }

                if (!IsGlobalAccess(paramStdEndInt))
                {
                    m_ConsistencyCheck.LogMessage(
                        m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_COPYBLKS_INVALID_OPERAND",
                        m_Instruction.Net,
                        0,
                        FlibCopyblkEndaddrIntName);
                    return;
                }

                var blockAddr =
                    GetBlock(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB, paramAddr.DBNr) as
                        IFBlock;
                var blockEnd =
                    GetBlock(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB,
                             paramEndAddr.DBNr) as
                        IFBlock;
                // The resolved blocks are compared by reference, so this test also passes when
                // neither DB number resolves and both are null. The next test then reports that
                // case as no F DB referenced.
                if (blockAddr != blockEnd)
                {
                    m_ConsistencyCheck.LogMessage(
                        m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_COPYBLKS_DIFFERENT_DB_REFERENCED",
                        m_Instruction.Net,
                        0,
                        addrIntName,
                        endIntName);
                    return;
                }

                if ((blockAddr == null) ||
                    (blockAddr.Language !=
                     Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.SIMATIC_F))
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_COPYBLKS_NO_FDB_REFERENCED",
                        m_Instruction.Net, 0);
                    return;
                }

                var absAdrInt = GetAbsOffset(paramStdInt);
                var absAdrEndInt = GetAbsOffset(paramStdEndInt);
                // The end must lie strictly after the start, so AbsOffset 20 to 20, or 20 to 10,
                // is reported.
                if (absAdrEndInt <= absAdrInt)
                {
                    m_ConsistencyCheck.LogMessage(
                        m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_COPYBLKS_ADDRINT_IS_GREATER_THAN_ENDINT",
                        m_Instruction.Net,
                        0,
                        m_Instruction.SrcType.ToString(),
                        addrIntName,
                        endIntName);
                    return;
                }

                var absAddr = paramAddr.StdParamItem;
                var dbName = blockAddr.AbsoluteName;
                // The start member must be INT or DINT. The walk that follows also requires every
                // member from start to end to have the start member's type.
                if ((absAddr != null) &&
                    (absAddr.TypeData.OperandType !=
                     Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT) &&
                    (absAddr.TypeData.OperandType !=
                     Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT))
                {
                    m_ConsistencyCheck.LogMessage(
                        m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_COPYBLKS_NO_CONTINOUS_INT_RANGE_IN_DB",
                        m_Instruction.Net,
                        0,
                        dbName);
                }

                if (!CheckParamBetweenAnfAndEnd(paramAddr.StdParamItem, paramEndAddr.StdParamItem, out var wrongParam))
                {
                    m_ConsistencyCheck.LogMessage(
                        m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_COPYBLKS_NO_CONTINOUS_INT_RANGE_IN_DB",
                        m_Instruction.Net,
                        0,
                        dbName);
                }

                // In global checks, an ordinary DB range must not be used by another runtime
                // group. A runtime-group communication DB may be written through FlibIntWriteName
                // only when the current group lists that DB among its communication DBs.
                if (GetCheckType() == FConsistencyCheck.CheckType.Global)
                {
                    var dataBlk = blockAddr as IFDataBlock;
                    if (!IsRuntimegroupCommunicationDB(dataBlk))
                    {
                        if (IsDBRangeAccessedByMultipleFAlgs(dataBlk, paramAddr.StdParamItem,
                                                             paramEndAddr.StdParamItem))
                        {
                            m_ConsistencyCheck.LogMessage(
                                m_Feedback,
                                MessageClass.Error,
                                "S7FCO_ERR_DB_RANGE_USED_IN_MULTIPLE_FALGS",
                                m_Instruction.Net,
                                0,
                                dataBlk.Name);
                        }
                    }
                    else
                    {
                        var calledBlk = m_Instruction.GetCalledBlock(out var plausible);
                        var name = string.Empty;
                        if (calledBlk != null)
                        {
                            name = calledBlk.HeaderName;
                        }

                        if ((name == FlibIntWriteName) && (!MayFAlgWriteRtgDB(GetCurFAlg(), dataBlk)))
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback,
                                MessageClass.Error,
                                "S7FCO_ERR_COMMUNICATION_DB_NO_WRITE",
                                m_Instruction.Net,
                                0, dataBlk.Name);
                        }
                    }
                }
            }
        }

        private bool CheckParamBetweenAnfAndEnd(IMember start, IMember end, out string wrongParam)
        {
            // Walks the parent's children in order. Before start is seen nothing is tested. From
            // start on, every child, the end member included, must have start's operand type, and
            // reaching end returns true. For example, A INT, B INT, C DINT, D INT with start A and
            // end D fails at C and puts "C" in wrongParam. A null member or parent, or an end that
            // is never found, gives false.
            wrongParam = string.Empty;
            if (start == null || end == null || start.Parent == null)
            {
                return false;
            }

            var wrongType = false;
            var startType =
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                    .UNDEFINED;
            foreach (var child in start.Parent.Children)
            {
                if ((wrongType) && (child.TypeData.OperandType != startType))
                {
                    wrongParam = child.Name;
                    return false;
                }

                if (child.Name == end.Name)
                {
                    return true;
                }

                if (child.Name == start.Name)
                {
                    startType = child.TypeData.OperandType;
                    wrongType = true;
                }
            }

            return false;
        }

        private uint GetAbsOffset(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent anIdent)
        {
            // Only global accesses have an offset here; any other ident gives 0.
            var globAccess =
                anIdent as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess;
            if (globAccess != null)
            {
                return globAccess.AbsOffset;
            }

            return 0;
        }

        private bool IsGlobalAccess(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent anIdent)
        {
            if (anIdent is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     gets topmost parameter of  range from DB_REFERENCE_BEGIN to DB_REFERENCE_END
        /// </summary>
        /// <param name="inName">parameter from DB_REFERENCE_BEGIN to DB_REFERENCE_END</param>
        /// <returns>name of topmost parameter</returns>
        private string GetParamName(string inName)
        {
            // Maps a copy-block formal name to the formal name used on the call. Unknown names
            // give an empty string.
            switch (inName)
            {
                case FlibCopyblkAddrIntName:
                    return "INI_ADDR";

                case FlibCopyblkEndaddrIntName:
                    return "END_ADDR";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        ///     Check if a DB range from start to end is used in other runtimegroups
        /// </summary>
        /// <param name="dataBlk">the referenced db</param>
        /// <param name="start">start member of access consistency</param>
        /// <param name="end">end member of access consistency</param>
        /// <returns>true if range is used in another runtimegroup, else false</returns>
        private bool IsDBRangeAccessedByMultipleFAlgs(IFDataBlock dataBlk, IMember start, IMember end)
        {
            // Collects the member names from start to end, end included, and looks for any of them
            // among the names used on the same DB number by another runtime group. Names are
            // compared as strings. An end that does not follow start gives an empty list, and so
            // false.
            if ((start == null) || (end == null) || (start.Parent == null))
            {
                return false;
            }

            var usedMemberParams = GetParamsFromStartToEnd(start, end) ?? new List<string>();
            if (GetFProgram() is IFailsafeInternProgram prog)
            {
                foreach (FailsafeRuntimegroup alg in prog.Algs)
                {
                    if (alg != GetCurFAlg())
                    {
                        var dbParams = GetUsedParamsFromDb(alg, dataBlk.BlockNumber);
                        foreach (var usedMemberParam in usedMemberParams)
                        {
                            foreach (var dbParam in dbParams)
                            {
                                if (dbParam == usedMemberParam)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Rules for fully qualified DB accesses. The DB's block type decides whether the access is
        /// allowed at all. DFB accesses are limited to a few members, instance DB accesses are
        /// limited by section and multi-instance, and MSHost IDBs get output-write and QBAD_
        /// channel checks.
        /// </summary>
        private void CheckParamFDBAccessFRestrictions(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess param,
            bool usedWrite)
        {
            IFDataBlock dataBlk = null;
            var identName = param.Display();
            var proxy = GetFInstruction().Block.Program;
            var proxyIntern = GetFInstruction().Block.ProgramIntern;
            System.IFormatProvider format = new System.Globalization.NumberFormatInfo();
            if (proxy != null)
            {
                dataBlk = GetBlock(param) as IFDataBlock;
            }

            var blktype = Siemens.Welrator.Safety.Interface.FailsafeBlockType.Unknown;
            if (dataBlk != null)
            {
                blktype = m_ConsistencyCheck.GetS7FBlkType(dataBlk);
                switch (blktype)
                {
                    case Siemens.Welrator.Safety.Interface.FailsafeBlockType.SFB:
                    case Siemens.Welrator.Safety.Interface.FailsafeBlockType.DB:
                        {
                            break;
                        }
                    default:
                        {
                            //Standard blocks are allowed only in RD_FDB or WR_FDB INI_ADDR or END_ADDR
                            if ((blktype != Siemens.Welrator.Safety.Interface.FailsafeBlockType.MSHost) &&
                                (blktype != Siemens.Welrator.Safety.Interface.FailsafeBlockType.FC) &&
                                (blktype != Siemens.Welrator.Safety.Interface.FailsafeBlockType.CFB) &&
                                (blktype != Siemens.Welrator.Safety.Interface.FailsafeBlockType.DFB) &&
                                m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().IsFLanguage(dataBlk))
                            {
                                // The DB number is formatted with a fresh NumberFormatInfo; for
                                // example DB number 7 gives "DB 7".
                                var dbMsgInfo = "DB " + param.DBNumber.ToString(format);
                                m_ConsistencyCheck.LogMessage(m_Feedback,
                                    MessageClass.Error,
                                    "S7FCO_ERR_INVALID_DB_ACCESS",
                                    GetFInstruction().Net, 0, identName, dbMsgInfo);
                            }
                        }
                        break;
                }
            }

            // local is the last dot-separated part of the ident name, so "Inst.Data.MODE" gives
            // "MODE". The DFB and QBAD_ rules match against it.
            var local = GetLastPartOfString(F_Param.GetIdentName(param));
            if (blktype == Siemens.Welrator.Safety.Interface.FailsafeBlockType.DFB)
            {
                // In a DFB only VKE0, VKE1 and MODE may be read, and any write is reported
                // whatever the member.
                if (!((local == "VKE0") || (local == "VKE1") || (local == "MODE")) || usedWrite)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_INVALID_FGLOBDB_ACCESS",
                        GetFInstruction().Net, 0, identName, " DB" + param.DBNumber.ToString(format));
                }
            }

            if ((dataBlk != null) && (dataBlk is IFInstanceDataBlock))
            {
                // STATIC members of an instance DB may not be accessed at all.
                if (param.Section == Section.STATIC)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                                  "S7FCO_ERR_NO_STATIC_IDB_PARAM_ACCESS_ALLOWED",
                                                  GetFInstruction().Net, 0,
                                                  identName);
                }

                // The FB behind the access starts as the IDB's own FB. It is replaced by the FB of
                // the nearest INSTANCE_DB member at or above the accessed member when the access
                // goes through a multi-instance. IN, OUT and INOUT members of that FB must be
                // relevant library parameters.
                IOfflineBlockBase fb = null;
                if (((IFInstanceDataBlock)dataBlk).HasFunctionBlock)
                {
                    fb = ((IFInstanceDataBlock)dataBlk).FunctionBlock;
                }

                var member = param.GetMember();
                if ((member != null) && (param.TopType ==
                                         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                             .INSTANCE_DB))
                {
                    fb = GetMultiInstBlock(member);
                }

                if (fb != null)
                {
                    var fbName = fb.HeaderName;
                    var fbAuthor = fb.HeaderAuthor;
                    if ((param.Section == Section.IN) || (param.Section == Section.OUT) ||
                        (param.Section == Section.INOUT))
                    {
                        //multiinstance or standard idb
                        if (!m_ConsistencyCheck.IsRelevantFLibBlkParam(fbAuthor, fbName,
                                                                       F_Param.GetIdentName(param)))
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback,
                                MessageClass.Error,
                                "S7FCO_ERR_NON_CODED_PARAM_ACCESS_NOT_ALLOWED",
                                GetFInstruction().Net, 0, identName);
                        }
                    }
                }

                if (blktype == Siemens.Welrator.Safety.Interface.FailsafeBlockType.MSHost)
                {
                    // An MSHost IDB's OUT members must not be written. Its DB number must also
                    // have module data in the program; otherwise the access is reported under the
                    // FGLOBDB/HWCONFIG inconsistency key.
                    if (usedWrite && (param.Section == Section.OUT))
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback,
                            MessageClass.Error,
                            "S7FCO_ERR_WRITE_DRVIDB_OUTPUT_NOT_ALLOWED",
                            GetFInstruction().Net, 0, identName);
                    }

                    if (proxyIntern != null)
                    {
                        var bg = proxyIntern.GetBgInfoByIDBNr(param.DBNumber);
                        if (bg == null)
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback,
                                MessageClass.Error,
                                "S7FCO_ERR_INCONSISTENCIES_BETWEEN_FGLOBDB_AND_HWCONFIG",
                                GetFInstruction().Net, 0, identName);
                        }
                        else
                        {
                            if (local.StartsWith("QBAD_", StringComparison.Ordinal))
                            {
                                var bitChannel = true;
                                var anzReal = 0;
                                var anzBoolCh = 0;
                                var anzBoolByt = 0;
                                var anzInt = 0;
                                var channelNumber = 0;
                                // The channel number is the text after the prefix, parsed with
                                // int.Parse. Inputs and outputs use their own counts from the
                                // module data. The mask bit is read only for channels below 32, so
                                // higher channels keep bitChannel true.
                                if (local.StartsWith("QBAD_I_", StringComparison.Ordinal))
                                {
                                    channelNumber =
                                        int.Parse(local.Replace("QBAD_I_",
                                                                  string.Empty),
                                                    format);
                                    anzReal = bg.AnzChannelRealIn;
                                    anzBoolCh = bg.AnzChannelBoolIn;
                                    anzBoolByt = bg.CountBoolByteIn1v1;
                                    anzInt = bg.AnzChannelIntIn;
                                    if (channelNumber < 32)
                                    {
                                        bitChannel = bg.IsBitSetInChannelMaskIn(channelNumber);
                                    }
                                }
                                else if (local.StartsWith("QBAD_O_", StringComparison.Ordinal))
                                {
                                    channelNumber =
                                        int.Parse(local.Replace("QBAD_O_",
                                                                  string.Empty),
                                                    format);
                                    anzReal = bg.AnzChannelRealOut;
                                    anzBoolCh = bg.AnzChannelBoolOut;
                                    anzBoolByt = bg.AnzBoolByteOut;
                                    anzInt = bg.AnzChannelIntOut;
                                    if (channelNumber < 32)
                                    {
                                        bitChannel = bg.IsBitSetInChannelMaskOut(channelNumber);
                                    }
                                }

                                // Valid channels are the real and bool channels counted from 0,
                                // plus the int channels placed after the bool bytes. With 2 real
                                // channels, 4 bool channels, 1 bool byte and 3 int channels, 0 to
                                // 5 and 10 to 12 are valid, and 6 to 9 and 13 upward are reported.
                                // Negative numbers fail both tests.
                                var validNum = false;
                                if ((channelNumber >= 0) && (channelNumber < (anzReal + anzBoolCh)))
                                {
                                    validNum = true;
                                }
                                else if (channelNumber >= (anzReal + (anzBoolByt * 8)))
                                {
                                    if (channelNumber < ((anzReal + (anzBoolByt * 8)) + anzInt))
                                    {
                                        validNum = true;
                                    }
                                }

                                // An existing channel whose mask bit is clear gets only a warning.
                                if (!validNum)
                                {
                                    m_ConsistencyCheck.LogMessage(m_Feedback,
                                        MessageClass.Error,
                                        "S7FCO_ERR_QBAD_ADDR_FOR_NONEXISTING_CHANNEL",
                                        GetFInstruction().Net, 0, identName);
                                }
                                else if (!bitChannel)
                                {
                                    m_ConsistencyCheck.LogMessage(m_Feedback,
                                        MessageClass.Warning,
                                        "S7FCO_WARN_QBAD_ADDR_NOT_SET_IN_CHANNELMASK",
                                        GetFInstruction().Net, 0, identName);
                                }
                            }
                        }
                    }
                }

                // In global checks, an instance DB whose type is neither MSHost nor IDB must
                // belong to an FB that the current runtime group calls.
                if ((GetCheckType() == FConsistencyCheck.CheckType.Global) &&
                    (blktype != Siemens.Welrator.Safety.Interface.FailsafeBlockType.MSHost) &&
                    (blktype != Siemens.Welrator.Safety.Interface.FailsafeBlockType.IDB) &&
                    (!IsIDBCalledInFAlg(dataBlk, GetCurFAlg())))
                {
                    var dbname = dataBlk.Name;
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                                  "S7FCO_ERR_IDB_OF_UNCALLED_FB_ACCESSED", GetFInstruction().Net, 0,
                                                  identName, dbname);
                }

                // Any access whose top type is INSTANCE_DB, meaning it goes through a
                // multi-instance, is reported whatever its section.
                if (param.TopType ==
                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                        .INSTANCE_DB)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                        "S7FCO_ERR_IDB_MULTIINST_PARAMS_ACCESS_NOT_ALLOWED",
                        GetFInstruction().Net, 0, identName);
                }
            }
        }

        private void CheckParamMemoryDatatypeOverlapping(IFailsafeParam instParam)
        {
            // Picks the list of earlier accesses for the parameter's range. Periphery input,
            // periphery output and memory each have one list. Other ranges, constants for example,
            // get no list, and CheckOverlapping then does nothing.
            if (instParam == null)
            {
                return;
            }

            var param = instParam.StdParam;
            List<IFailsafeParam> usedParams = null;
            var range = F_Param.GetRange(param);
            if (GetDataType(param) ==
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.STRING)
            {
                // text are overlapping themselves
                return;
            }

            if (range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_I)
            {
                usedParams = m_UsedInputParams;
            }
            else if (range ==
                     Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_PERIPHERY_O)
            {
                usedParams = m_UsedOutputParams;
            }
            else if (range ==
                     Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_MEMORY)
            {
                usedParams = m_UsedFlagParams;
            }
            else if (range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_DB)
            {
                // For the DB range, the DB number comes from the global access, or for a simple
                // access from the parameter. The list for that number is created if needed, and
                // the method returns here without calling CheckOverlapping.
                var dbNr = 0;
                var data1 =
                    param as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess;
                var data2 =
                    param as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
                if (data1 != null)
                {
                    dbNr = data1.DBNumber;
                }
                else if (data2 != null)
                {
                    dbNr = instParam.DBNr;
                }

                if (!m_UsedDataParams.TryGetValue(dbNr, out usedParams))
                {
                    usedParams = new List<IFailsafeParam>();
                    m_UsedDataParams[dbNr] = usedParams;
                }

                return;
            }

            CheckOverlapping(instParam, usedParams);
        }

        private void CheckOverlapping(IFailsafeParam instParam, List<IFailsafeParam> usedParams)
        {
            var param = instParam.StdParam;
            var range = F_Param.GetRange(param);
            // A parameter object already in the list is skipped, so checking the same parameter
            // again reports nothing. A new parameter is added first and then compared with every
            // earlier entry of the same range whose address range overlaps.
            if ((usedParams != null) && (!usedParams.Contains(instParam)))
            {
                usedParams.Add(instParam);
                if (usedParams.Count >= 1)
                {
                    foreach (var overlappedParam in GetOverlappedParams(param, usedParams))
                    {
                        var isOverlapped = true;

                        // if marker and both are writeable
                        if (isOverlapped && (range ==
                                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                                                 .RANGE_MEMORY) &&
                            IsIdentAccessedWriteable(instParam) && IsIdentAccessedWriteable(overlappedParam))
                        {
                            isOverlapped = false;
                        }

                        // if output and is used for write at least once and all params connected to this address
                        if (isOverlapped && (range ==
                                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                                                 .RANGE_PERIPHERY_O))
                        {
                            if (IsIdentAccessedWriteable(instParam))
                            {
                                var proxyIntern = GetFInstruction().Block.ProgramIntern;
                                if (proxyIntern != null)
                                {
                                    var adress = GetStartAdr(param);
                                    var bginfo = proxyIntern.FindBgInfoByPeripherieAddr(adress, false);

                                    // no bginfo means only a read is allowed, a write message is created earlier
                                    if ((bginfo == null) &&
                                        IsIdentAccessedWriteable(overlappedParam))
                                    {
                                        isOverlapped = false;
                                    }
                                }
                            }
                        }

                        // check if standard params of marker can be overlapped, allowed for db params
                        if (isOverlapped)
                        {
                            if (range ==
                                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                                    .RANGE_DB)
                            {
                                if (IsAccessFromStandardDB(instParam))
                                {
                                    if (IsIdentAccessedWriteable(instParam) &&
                                        IsIdentAccessedWriteable(overlappedParam))
                                    {
                                        isOverlapped = false;
                                    }
                                }
                            }
                            else
                            {
                                Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping.IFailsafeModuledataInfo
                                    pbg;

                                if (!F_Param.IsFPeripherieParam(param, m_Instruction.Block.Program, out pbg))
                                {
                                    if (IsIdentAccessedWriteable(instParam) &&
                                        IsIdentAccessedWriteable(overlappedParam))
                                    {
                                        isOverlapped = false;
                                    }
                                }
                            }
                        }

                        if (isOverlapped)
                        {
                            // Message has to be shown
                            var display = param.Display();

                            //report; min one unsafe parameter involved
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                "S7FCO_ERR_MEMORY_DATATYPE_OVERLAPPING", GetFInstruction().Net, 0,
                                display);
                        }
                    }
                }
            }
        }

        private IEnumerable<IFailsafeParam> GetOverlappedParams(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent param,
            List<IFailsafeParam> allParams)
        {
            // Returns earlier entries of the same range whose address range overlaps. An entry
            // holding the very same ident object is excluded, so an access never overlaps itself.
            var overlappedParams = new List<IFailsafeParam>();
            var addressRange = m_AddressModuleKnowHow.GetAddressRange(param);
            foreach (var element in allParams)
            {
                if (((element.StdParam != param) &&
                     (F_Param.GetRange(param) == F_Param.GetRange(element.StdParam))) &&
                    (addressRange.Overlapping(m_AddressModuleKnowHow.GetAddressRange(element.StdParam))))
                {
                    overlappedParams.Add(element);
                }
            }

            return overlappedParams;
        }

        private void DoInstructionSpecificChecks()
        {
            // Fixed order, so messages appear in this order. Each check decides for itself whether
            // the instruction concerns it, so most of them do nothing for a given instruction.
            CheckMoveCmdFRestrictions();
            CheckFlipFlopFRestrictions();
            CheckDBOPNCmdFRestrictions();
            CheckJMPCmdsFRestrictions();
            CheckOVBitFRestrictions();
            CheckRETCmdFRestrictions();
            CheckENENOFRestriction();
            CheckCmdsWithReadWriteParamsFRestrictions();
            CheckBlockCallFRestrictions();
            CheckFCBlkCallFRestrictions();
            CheckFLibCopyFunctBlksRestrictions();
            CheckFCommunicationBlksForbiddenConnections();
            CheckFACKOPConnectionRestrictions();
            CheckFAckGlRestrictions();
            CheckPBKCommunicationRestrictions();
            CheckForInvalidLibraryVersions();
        }

        private void DoGeneralParameterAccessChecks()
        {
            // Walks the parameter lists in the order IN, INOUT, OUT, RETURN, operator, setting
            // m_CurInstrParam to the current actual for the callees and clearing it at the end.
            // For calls, the called block's interface sections supply the formal names and types,
            // and parameters of F library blocks are checked only when IsRelevantFLibBlkParam
            // accepts them.
            var i = 0;

            //useful for block library
            Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase fBlock = null;
            IFailsafeParam instrPar;
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember inParamFormInt = null;
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember retInt = null;
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember inoutParamFormInt = null;
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember outParamFormInt = null;
            string name = null;

            string author = null;
            string hName = null;
            string hAuthor = null;
            string nname = null;
            IOfflineBlockBase calledBlock = null;
            if (GetFInstruction().IsCallOperation())
            {
                // fBlock is set only for an F application block, while name and author are taken
                // from any resolved called block for the relevance tests.
                calledBlock = GetFInstruction().GetCalledBlock(out var plausible);
                if (calledBlock != null)
                {
                    var type = m_ConsistencyCheck.GetS7FBlkType(calledBlock);
                    if (m_ConsistencyCheck.IsFApplicationBlk(type))
                    {
                        fBlock = calledBlock;
                    }

                    name = calledBlock.HeaderName;
                    author = calledBlock.HeaderAuthor;
                    var memberView = m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper()
                                                       .GetMemberView(calledBlock);
                    if (memberView != null)
                    {
                        inParamFormInt =
                            (IMember)m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetSectionContainer(
                                memberView, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.IN);
                        outParamFormInt =
                            (IMember)m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetSectionContainer(
                                memberView, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.OUT);
                        retInt =
                            (IMember)m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetSectionContainer(
                                memberView, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.RETURN);
                        inoutParamFormInt =
                            (IMember)m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper().GetSectionContainer(
                                memberView, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.INOUT);
                    }
                }
            }

            var n = GetFInstruction().GetInParamCount();
            var start = 1;
            // IN index 0 is skipped when the instruction has a formal IN section or EN/ENO, and
            // the formal index lags the instruction index by one. With start 0 the first formal
            // index is -1, which CheckParamForRelevance treats as relevant and GetInterfaceType as
            // UNDEFINED.
            if ((inParamFormInt == null) && !HasEno())
            {
                start = 0;
            }

            for (i = start; i < n; i++)
            {
                var isParamReadOrWrite = CheckParamForRelevance(inParamFormInt, i - 1, author, name);
                if (isParamReadOrWrite)
                {
                    m_CurInstrParam = null;
                    instrPar = GetFInstruction().GetInParam(i);
                    if (instrPar != null)
                    {
                        m_CurInstrParam = instrPar.StdParam;
                    }

                    if (m_CurInstrParam != null)
                    {
                        if (fBlock != null)
                        {
                            hName = fBlock.HeaderName;
                            hAuthor = fBlock.HeaderAuthor;
                            nname = F_Param.GetIdentName(m_CurInstrParam);
                        }

                        // For F application blocks, relevance is checked a second time using the
                        // actual's ident name. Without such a block every connected parameter
                        // counts.
                        if ((fBlock == null) || m_ConsistencyCheck.IsRelevantFLibBlkParam(hAuthor, hName, nname))
                        {
                            var teilqual = instrPar.IsPartlyQualifiedDBAccess();

                            // For set and reset coils, IN index 1 is both read and written; every
                            // other input is only read.
                            if ((GetFInstructionID() == GateType.SCoil || GetFInstructionID() == GateType.RCoil) && i == 1)
                            {
                                CheckParamAccessFRestrictions(instrPar, true, true, teilqual);
                            }
                            else
                            {
                                CheckParamAccessFRestrictions(instrPar, true, false, teilqual);
                            }

                            CheckValidDataType(inParamFormInt, i - 1, instrPar, true, false);
                        }
                    }
                }
            }

            n = GetFInstruction().GetInoutParamCount();
            for (i = 0; i < n; i++)
            {
                var isParamReadOrWrite = CheckParamForRelevance(inoutParamFormInt, i, author, name);
                m_CurInstrParam = null;
                instrPar = GetFInstruction().GetInOutParam(i);
                if (instrPar != null)
                {
                    m_CurInstrParam = instrPar.StdParam;
                }

                if (isParamReadOrWrite && (m_CurInstrParam != null))
                {
                    var range = F_Param.GetRange(m_CurInstrParam);
                    // A standard parameter, timer or counter on an INOUT is reported as
                    // read-and-written and is not passed through the access checks.
                    if (IsStandardParam(instrPar) || (range ==
                                                      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
                                                          .OperandRange
                                                          .RANGE_TIMER) || (range ==
                                                                            Siemens.Welrator.Lang.IdentManager
                                                                                .DOLExternal.Ident.OperandRange
                                                                                .RANGE_COUNTER))
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback,
                            MessageClass.Error,
                            "S7FCO_ERR_READ_NOT_ALLOWED_STANDARDPARAM_IS_ALSO_WRITTEN",
                            GetFInstruction().Net, 0, instrPar.ExtendedDisplayName);
                    }
                    else
                    {
                        if (fBlock != null)
                        {
                            hName = fBlock.HeaderName;
                            hAuthor = fBlock.HeaderAuthor;
                            nname = F_Param.GetIdentName(m_CurInstrParam);
                        }

                        if ((fBlock == null) || m_ConsistencyCheck.IsRelevantFLibBlkParam(hAuthor, hName, nname))
                        {
                            var teilqual = instrPar.IsPartlyQualifiedDBAccess();
                            CheckParamAccessFRestrictions(instrPar, true, true, teilqual);
                            CheckValidDataType(inoutParamFormInt, i, instrPar, true, true);
                        }
                    }
                }
            }

            n = GetFInstruction().GetOutParamCount();
            for (i = 0; i < n; i++)
            {
                var isParamReadOrWrite = CheckParamForRelevance(outParamFormInt, i, author, name);
                m_CurInstrParam = null;
                instrPar = GetFInstruction().GetOutParam(i);
                if (instrPar != null)
                {
                    m_CurInstrParam = instrPar.StdParam;
                    // An F operand on an output that the library marks as not relevant is reported
                    // with the formal name at the same index. The relevance result is false only
                    // when the formal section exists, so that lookup has a section to read from.
                    if ((m_CurInstrParam != null) && m_CurInstrParam.FailSafe && !isParamReadOrWrite)
                    {
                        var paramName =
                            ((System.Collections.Generic.IList<IMember>)outParamFormInt.Children)[i].Name;
                        var blockName = string.Empty;
                        if (calledBlock is IFBlock block)
                        {
                            blockName = block.Name;
                        }

                        m_ConsistencyCheck.LogMessage(m_Feedback,
                            MessageClass.Error,
                            "S7FCO_ERR_NON_CODED_OUTPARAM_NO_FOPERANDS_ALLOWED",
                            GetFInstruction().Net, 0, paramName, blockName);
                    }
                }

                if (isParamReadOrWrite && (m_CurInstrParam != null))
                {
                    if (fBlock != null)
                    {
                        hName = fBlock.HeaderName;
                        hAuthor = fBlock.HeaderAuthor;
                        nname = F_Param.GetIdentName(m_CurInstrParam);
                    }

                    if ((fBlock == null) || m_ConsistencyCheck.IsRelevantFLibBlkParam(hAuthor, hName, nname))
                    {
                        var teilqual = instrPar.IsPartlyQualifiedDBAccess();
                        // Outputs count as write-only accesses for the checks.
                        CheckParamAccessFRestrictions(instrPar, false, true, teilqual);
                        CheckValidDataType(outParamFormInt, i, instrPar, false, true);
                    }
                }
            }

            n = GetFInstruction().GetRetParamCount();
            for (i = 0; i < n; i++)
            {
                var isParamReadOrWrite = CheckParamForRelevance(retInt, i, author, name);
                m_CurInstrParam = null;
                instrPar = GetFInstruction().GetRetParam(i);
                if (instrPar != null)
                {
                    m_CurInstrParam = instrPar.StdParam;
                    // Same rule for RETURN values, with the name taken from the RETURN section.
                    if ((m_CurInstrParam != null) && m_CurInstrParam.FailSafe && !isParamReadOrWrite)
                    {
                        var paramName = ((System.Collections.Generic.IList<IMember>)retInt.Children)[i].Name;
                        var blockName = string.Empty;
                        if (calledBlock is IFBlock block)
                        {
                            blockName = block.Name;
                        }

                        m_ConsistencyCheck.LogMessage(m_Feedback,
                            MessageClass.Error,
                            "S7FCO_ERR_NON_CODED_OUTPARAM_NO_FOPERANDS_ALLOWED",
                            GetFInstruction().Net, 0, paramName, blockName);
                    }
                }

                if (isParamReadOrWrite && (m_CurInstrParam != null))
                {
                    if (fBlock != null)
                    {
                        hName = fBlock.HeaderName;
                        hAuthor = fBlock.HeaderAuthor;
                        nname = F_Param.GetIdentName(m_CurInstrParam);
                    }

                    if ((fBlock == null) || m_ConsistencyCheck.IsRelevantFLibBlkParam(hAuthor, hName, nname))
                    {
                        var teilqual = instrPar.IsPartlyQualifiedDBAccess();
                        CheckParamAccessFRestrictions(instrPar, false, true, teilqual);
                        CheckValidDataType(retInt, i, instrPar, false, true);
                    }
                }
            }

            m_CurInstrParam = null;
            n = GetFInstruction().GetOpParamCount();
            // Operator slots start at 1 for calls, which skips the called block. Inside the loop n
            // is set again from GetOperatorParamCount, which returns the same count.
            int opstartidx = 0;
            if (GetFInstruction().IsCallOperation())
            {
                opstartidx = 1;
            }

            for (i = opstartidx; i < n; i++)
            {
                var par = GetFInstruction().GetOpParam(i);
                if (par != null)
                {
                    if (par.StdParam != null)
                    {
                        n = GetOperatorParamCount();
                        var teilqual = par.IsPartlyQualifiedDBAccess();

                        // Contacts read their operand. Call, open-DB and jump operands are
                        // skipped. The listed arithmetic, coil, move, select and conversion gates
                        // read and write their operands, and every other gate only writes.
                        if (GetFInstructionID() == GateType.Contact)
                        {
                            CheckParamAccessFRestrictions(par, true, false, teilqual);
                        }
                        else
                        {
                            if ((GetFInstructionID() != GateType.Call) &&
                                (GetFInstructionID() != GateType.OpenDB) &&
                                (GetFInstructionID() != GateType.OpenDI) &&
                                (GetFInstructionID() != GateType.JmpW) &&
                                (GetFInstructionID() != GateType.JmpN))
                            {
                                if ((GetFInstructionID() == GateType.Add) ||
                                    (GetFInstructionID() == GateType.Sub) ||
                                    (GetFInstructionID() == GateType.SCoil) ||
                                    (GetFInstructionID() == GateType.RCoil) ||
                                    (GetFInstructionID() == GateType.Move) ||
                                    (GetFInstructionID() == GateType.Sel) ||
                                    (GetFInstructionID() == GateType.ConvertBCD) ||
                                    (GetFInstructionID() == GateType.ConvertFixPoint))
                                {
                                    CheckParamAccessFRestrictions(par, true, true, teilqual);
                                }
                                else
                                {
                                    CheckParamAccessFRestrictions(par, false, true, teilqual);
                                }
                            }
                        }
                    }
                }
            }

            m_CurInstrParam = null;
        }

        private bool CheckParamForRelevance(IMember item, int index, string author, string name)
        {
            // Returns true when there is no formal section or the index lies outside it. Otherwise
            // it asks whether the member at that index is a relevant library parameter of the
            // named block.
            var ret = true;
            if (item != null && item.Children != null && (index >= 0) && (index < item.Children.Count))
            {
                var param = item.Children[index].Name;
                ret = m_ConsistencyCheck.IsRelevantFLibBlkParam(author, name, param);
            }

            return ret;
        }

        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass GetInterfaceType(
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember item, int index)
        {
            // Returns the formal member's operand type, or UNDEFINED when there is no section or
            // the index lies outside it.
            if (item != null && item.Children != null && (index >= 0) && (index < item.Children.Count))
            {
                return item.Children[index].TypeData.OperandType;
            }

            return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UNDEFINED;
        }

        private bool HasEno()
        {
            // EN/ENO support comes from the library instruction ident, else from the node's
            // generic interface, else from FConsistencyCheck's table by gate type.
            bool hasEnable;

            if ((m_Instruction != null) && (m_Instruction.InstructionIdent != null))
            {
                hasEnable = m_Instruction.InstructionIdent.LibraryElementServices.EnEno;
            }
            else if ((m_Instruction != null) && (m_Instruction.Node != null) &&
                     (m_Instruction.Node.GenericInterface != null))
            {
                hasEnable = m_Instruction.Node.GenericInterface.LibraryElementServices.EnEno;
            }
            else
            {
                hasEnable = m_ConsistencyCheck.HasEnEno(GetFInstructionID());
            }

            return hasEnable;
        }

        private bool IsTeilqualifiziert(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            // True for any simple access in the DB range.
            if (ident is
                    Siemens.Welrator.Lang.IdentManager.DOLExternal
                        .Ident
                        .ISimpleAccess && ((F_Param.GetRange(ident) ==
                                            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
                                                .OperandRange.RANGE_DB)))
            {
                return true;
            }

            return false;
        }

        private void CheckFCBlkCallRestrictionsParam(F_Param par)
        {
            // The message is anchored at the ident's RefId, with an empty string as extra
            // argument.
            if (par != null)
            {
                var ident = par.StdParam;

                // partially qualified area is not allowed
                if (ident != null && IsTeilqualifiziert(ident))
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                                  "S7FCO_ERR_FC_PARAM_TEILQUAL_NOT_ALLOWED",
                                                  GetFInstruction().Net, ident.RefId, string.Empty);
                }
            }
        }

        private void CheckFCBlkCallFRestrictions()
        {
            // Applies only to CallBoxFC gates whose called block is an FC. No IN, OUT or INOUT
            // actual, IN index 0 included, may be a simple DB-range access.
            if ((GetFInstructionID() == GateType.CallBoxFC) &&
                (GetFInstruction().GetCalledBlock(out var plausible)?.BlockType ==
                 Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC))
            {
                var n = GetFInstruction().GetInParamCount();
                for (var i = 0; i < n; i++)
                {
                    var par = GetFInstruction().GetInParam(i);
                    CheckFCBlkCallRestrictionsParam(par);
                }

                n = GetFInstruction().GetOutParamCount();
                for (var i = 0; i < n; i++)
                {
                    var par = GetFInstruction().GetOutParam(i);
                    CheckFCBlkCallRestrictionsParam(par);
                }

                n = GetFInstruction().GetInoutParamCount();
                for (var i = 0; i < n; i++)
                {
                    var par = GetFInstruction().GetInOutParam(i);
                    CheckFCBlkCallRestrictionsParam(par);
                }
            }
        }

        private void CheckParamFProxyBlkAccessFRestrictions(
            IFailsafeParam param, bool usedRead, bool usedWrite, bool ignoreReadWriteCheck)
        {
            // Rules for block-interface accesses. A temp local must be written before it is read.
            // A read, or any use as an edge or flip-flop operand, of an unwritten local is an
            // error in a block without jumps. In a block with jumps it is a warning if the local
            // is written somewhere in the block, and otherwise still an error.
            var proxy = GetFInstruction().Block;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess aCc = null;

            if (param.StdParam is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)
            {
                aCc = param.StdParam as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;
            }

            var section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.NotSet;
            if (aCc != null)
            {
                section = aCc.Section;
            }

            var funcDiagramCommand = GetFInstructionID();
            var cmd1 = funcDiagramCommand.ToString();
            if (section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Temp)
            {
                var notInitialisedReported = false;
                if (usedRead ||
                    (cmd1 == "PContact") ||
                    (cmd1 == "NContact") ||
                    (cmd1 == "PBox") ||
                    (cmd1 == "NBox") ||
                    (cmd1 == "Rs") ||
                    (cmd1 == "Sr")
                   )
                {
                    if (!IsLocalParamInitialised(param.StdParam))
                    {
                        notInitialisedReported = true;
                        if (!proxy.ContainsJumpInstruction())
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback,
                                MessageClass.Error,
                                "S7FCO_ERR_LOCAL_PARAM_NOT_INITIALISED",
                                GetFInstruction().Net, 0,
                                param.ExtendedDisplayName);
                        }
                        else if (IsIdentAccessedWriteable(param))
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback,
                                MessageClass.Warning,
                                "S7FCO_WARN_LOCAL_PARAM_PROPABLY_NOT_INITIALISED",
                                GetFInstruction().Net, 0,
                                param.ExtendedDisplayName);
                        }
                        else
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback,
                                MessageClass.Error,
                                "S7FCO_ERR_LOCAL_PARAM_NOT_INITIALISED",
                                GetFInstruction().Net, 0,
                                param.ExtendedDisplayName);
                        }
                    }
                }

                // The first write records the local as initialised. If a network with a jump lies
                // earlier in the block, a warning follows because this write comes after that
                // jump.
                if (!notInitialisedReported && usedWrite && (!IsLocalParamInitialised(param.StdParam)))
                {
                    AddInitialisedLocalParam(param.StdParam);
                    var net = proxy.GetFirstNetworkWithJumpInstruction();
                    if ((net != null) && (GetFInstruction().Net.NetNum > net.NetNum))
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback,
                            MessageClass.Warning,
                            "S7FCO_WARN_LOCAL_PARAM_NOT_INITIALISED_BEFORE_JUMP",
                            GetFInstruction().Net, 0,
                            param.ExtendedDisplayName);
                    }
                }
            }

            // In an FC, IN members must not be written and OUT or RETURN members must not be read.
            // The exception is an edge/flip-flop operand 0, which arrives here as
            // ignoreReadWriteCheck.
            if (!ignoreReadWriteCheck && (proxy.Block.BlockType ==
                                          Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
                                              .BlockClass.FC))
            {
                if ((section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.IN) && usedWrite)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_FC_INPARAM_WRITEACCESS_NOT_ALLOWED",
                        GetFInstruction().Net, 0,
                        param.ExtendedDisplayName);
                }

                if (((section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.OUT) ||
                     (section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.RETURN)) && usedRead)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_FC_OUTPARAM_READACCESS_NOT_ALLOWED",
                        GetFInstruction().Net, 0,
                        param.ExtendedDisplayName);
                }
            }

            if ((section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.OUT) ||
                (section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.IN) ||
                (section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.INOUT))
            {
                // Members of a multi-instance whose block logic is known must be relevant
                // parameters of that library block.
                if (GetMultiInstanceBlockData(aCc, out var author, out var blockHeaderName,
                                              out var memberName) &&
                    !m_ConsistencyCheck.IsRelevantFLibBlkParam(author, blockHeaderName, memberName))
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_NON_CODED_PARAM_ACCESS_NOT_ALLOWED",
                        GetFInstruction().Net, 0,
                        param.ExtendedDisplayName);
                }
            }

            var acc = param.StdParam as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;
            // STATIC data reached through a multi-instance is reported unless the accessed member
            // is itself an instance, or the library descriptor disables the named check.
            if ((acc != null) &&
                (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)acc).Section ==
                 Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.STATIC) &&
                ((((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)acc).TopType ==
                  Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                      .INSTANCE_DB) &&
                 ((acc.Type.TypeClass !=
                   Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                       .INSTANCE_DB))) && IsCheckToBeExecuted("AccessToStaticDataOfInstanceDBNotAllowed"))
            {
                m_ConsistencyCheck.LogMessage(m_Feedback,
                    MessageClass.Error,
                    "S7FCO_ERR_NO_MULTIINST_BLK_STATIC_DATA_ACCESS_ALLOWED",
                    GetFInstruction().Net, 0,
                    param.ExtendedDisplayName);
            }

            // Counts the INSTANCE_DB levels above the member; more than one means nested
            // multi-instances. For example, a member of an instance inside another instance gives
            // 2.
            m_MultiInstanzCounter = 0;
            var item = acc.GetMember();
            if (item != null)
            {
                var parent = item.Parent;
                IsNestedMultiInstanz(parent);
                if (m_MultiInstanzCounter > 1)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_NO_NESTED_MULTIINST_BLK_ACCESS_ALLOWED",
                        GetFInstruction().Net, 0,
                        param.ExtendedDisplayName);
                }
            }
        }

        private bool GetMultiInstanceBlockData(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess multiInstanceAccess,
            out string author,
            out string blockHeaderName,
            out string memberName)
        {
            // Returns true only when the member lies inside an external member whose type resolves
            // to a block logic. The author and header name come from that block, and the member
            // name from the access's component name.
            author = string.Empty;
            blockHeaderName = string.Empty;
            memberName = string.Empty;
            if (multiInstanceAccess != null)
            {
                var member = multiInstanceAccess.GetMember();
                if (member != null && member.InsideExternalMember != null)
                {
                    var block = member.InsideExternalMember.TypeData.GetExternalBlockLogic() as
                                    Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;
                    if (block != null)
                    {
                        author = block.Header.Author;
                        blockHeaderName = block.Header.HeaderName;
                        memberName = multiInstanceAccess.ComponentName;
                        return true;
                    }
                }
            }

            return false;
        }

        private void IsNestedMultiInstanz(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberContainer item)
        {
            // Recurses up the parent chain. A section container is replaced by its parent before
            // the test, and each INSTANCE_DB member on the way increments m_MultiInstanzCounter.
            if (item != null)
            {
                if (item.IsSection)
                {
                    item = item.Parent;
                }

                if (item is
                        Siemens.Welrator.PlcLanguages.Public.BlockInterface
                            .IMember && ((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember)item).TypeData.OperandType
                    == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INSTANCE_DB)
                {
                    m_MultiInstanzCounter++;
                }

                if (item.Parent != null)
                {
                    IsNestedMultiInstanz(item.Parent);
                }
            }
        }

        private IOfflineBlockBase GetMultiInstBlock(IMemberContainer item)
        {
            // Returns the FB of the nearest INSTANCE_DB member at or above item. The FB is looked
            // up by the member's type display name with the quotes removed, so a display name
            // "Motor" in quotes becomes Motor. Returns null when there is no such member.
            if (item != null)
            {
                while (item != null)
                {
                    if (item.IsSection)
                    {
                        item = item.Parent;
                    }
                    else if (item is IMember && ((IMember)item).TypeData.OperandType ==
                             Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass
                                 .INSTANCE_DB)
                    {
                        var instName = ((IMember)item).TypeData.DisplayName.Replace("\"", string.Empty);
                        return GetFInstruction().Block.Program.GetBlock(
                            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB,
                            instName);
                    }
                    else
                    {
                        item = item.Parent;
                    }
                }
            }

            return null;
        }

        private void CheckFCommunicationBlksForbiddenConnections()
        {
            // Runs for every instruction whose called block resolves; the block's type and subtype
            // select the rules.
            var actCalledBlock = GetFInstruction().GetCalledBlock(out var plausible);
            if (actCalledBlock != null)
            {
                var blktype = m_ConsistencyCheck.GetS7FBlkType(actCalledBlock);
                var s7fSubBlkType = m_ConsistencyCheck.GetSubBlkType(actCalledBlock);
                if (s7fSubBlkType ==
                    Siemens.Welrator.Safety.Interface.FailsafeBlockSubtype
                        .LIB_RECEIVE_FBLK_500_DPDPID)
                {
                    var prog = GetFProgram() as IFailsafeInternProgram;
                    // DpDpId and LAddr are checked for being constant and unique across the
                    // program only when they are connected; an unconnected one only warns.
                    if (CheckParamIsConnected(DpDpId))
                    {
                        CheckOperandForTypeConstant(DpDpId);
                        CheckOperandForUniqueness(DpDpId, prog.UsedDpDpIds);
                    }

                    if (CheckParamIsConnected(LAddr))
                    {
                        CheckOperandForTypeConstant(LAddr);
                        CheckOperandForUniqueness(LAddr, prog.UsedLaddrs);
                    }
                }
                else if (s7fSubBlkType ==
                         Siemens.Welrator.Safety.Interface.FailsafeBlockSubtype
                             .LIB_S7FB_USEND_TO_110)
                {
                    // For the USEND subtype, Id and RId must be connected constants. An
                    // unconnected one gets both the must-be-connected error and the only-constant
                    // error.
                    CheckOperandForConnectionToFormParam(Id);
                    CheckOperandForTypeConstant(Id);
                    CheckOperandForConnectionToFormParam(RId);
                    CheckOperandForTypeConstant(RId);
                }

                if (blktype ==
                    Siemens.Welrator.Safety.Interface.FailsafeBlockType.ReceiveBlock)
                {
                    // For receive blocks, an actual that appears on a receive input and was seen
                    // earlier on a receive output, or the reverse, is reported. Because the lists
                    // persist, the two uses can sit in different receive calls anywhere earlier in
                    // the order of checking.
                    foreach (var inInstrParam in GetFInstruction().InParams)
                    {
                        var par1 = GetActualParam(inInstrParam);
                        if (par1 != null)
                        {
                            if (WasParamConnectedToReceiveBlkOutput(par1))
                            {
                                m_ConsistencyCheck.LogMessage(m_Feedback,
                                    MessageClass.Error,
                                    "S7FCO_ERR_PARAM_CONNECTED_TO_RCV_BLK_IN_AND_OUT",
                                    GetFInstruction().Net, 0, F_Param.GetIdentName(par1));
                            }

                            AddReceiveBlkInputConnectedParam(par1);
                        }
                    }

                    foreach (var outInstrParam in GetFInstruction().OutParams)
                    {
                        var par1 = GetActualParam(outInstrParam);
                        if (par1 != null)
                        {
                            if (WasParamConnectedToReceiveBlkInput(par1))
                            {
                                m_ConsistencyCheck.LogMessage(m_Feedback,
                                    MessageClass.Error,
                                    "S7FCO_ERR_PARAM_CONNECTED_TO_RCV_BLK_IN_AND_OUT",
                                    GetFInstruction().Net, 0, F_Param.GetIdentName(par1));
                            }

                            AddReceiveBlkOutputConnectedParam(par1);
                        }
                    }

                    // An input fed from the IDB of a receive block is reported when that block is
                    // called in this network or an earlier one. A network number of 0 from the
                    // lookup means the call was not found, and nothing is reported. For example,
                    // with this call in network 5, netnum is 6, so a receive call in network 5 or
                    // below is reported.
                    foreach (var inInstrParam in GetFInstruction().InParams)
                    {
                        var act =
                            GetActualParam(inInstrParam) as
                                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess;
                        if (act != null)
                        {
                            var fdb = GetBlock(act) as IFDataBlock;
                            if (fdb is IFInstanceDataBlock && ((IFInstanceDataBlock)fdb).HasFunctionBlock)
                            {
                                var block = ((IFInstanceDataBlock)fdb).FunctionBlock;
                                if (m_ConsistencyCheck.GetS7FBlkType(block) ==
                                    Siemens.Welrator.Safety.Interface.FailsafeBlockType
                                        .ReceiveBlock)
                                {
                                    var proxy = GetFInstruction().Block;
                                    var netnum = GetFInstruction().Net.NetNum + 1;

                                    var netnum2 =
                                        proxy.GetNetworkNrOfCalledBlock(block, fdb);
                                    if (netnum2 != 0)
                                    {
                                        // prevent block not found
                                        if (netnum2 < netnum)
                                        {
                                            m_ConsistencyCheck.LogMessage(m_Feedback,
                                                MessageClass.Error,
                                                "S7FCO_ERR_FRECEIVE_OUTPARAM_MUST_NOT_BE_CONNECTED_TO_FRECEIVE_IN",
                                                GetFInstruction().Net, 0, act.AbsDispString);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void CheckOperandForUniqueness(string parname, List<int> usedOperands)
        {
            // Only INT constants are tracked. Their DintVal is recorded on first use, and a later
            // equal value is reported with the parameter name; two receive calls with DP_DP_ID 5
            // report the second one. Actuals that are not constants, or not INT, are ignored here.
            var par = GetFInstruction().GetActPar2FormParName(parname);
            if (par != null && par.StdParam != null && usedOperands != null)
            {
                if (GetDataType(par.StdParam) ==
                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT)
                {
                    if (par.StdParam is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)
                    {
                        var constOp = (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)par.StdParam;
                        var value = constOp.ConstantValue.DintVal;
                        if (usedOperands.Contains(value))
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback,
                                MessageClass.Error,
                                "S7FCO_ERR_PARAM_VALUE_NOT_UNIQUE",
                                GetFInstruction().Net, 0, parname, value.ToString());
                        }
                        else
                        {
                            usedOperands.Add(value);
                        }
                    }
                }
            }
        }

        private void CheckIDBUniqueness(int fbNumber, Dictionary<int, int> idbmapping)
        {
            // Maps IDB number to FB number. A warning comes when this IDB is already recorded for
            // the same FB number. A different FB already mapped to this IDB leaves the entry
            // unchanged with no message, and a new IDB is added. For example, IDB 10 with FB 3
            // twice warns on the second call.
            var idb = GetFInstruction().GetIDB();
            if (idb != null && idb is IFInstanceDataBlock)
            {
                var nr = ((IFInstanceDataBlock)idb).BlockNumber;
                if (idbmapping.ContainsKey(nr) && idbmapping[nr] == fbNumber)
                {
                    var idbname = ((IFBlock)idb).AbsoluteName;
                    var calledBlk = GetFInstruction().GetCalledBlock(out var plausible);
                    var fbName = string.Empty;
                    if (calledBlk != null)
                    {
                        fbName = calledBlk.Name;
                    }

                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning,
                                                  "S7FCO_ERR_IDB_NOT_UNIQUE", GetFInstruction().Net, 0, fbName,
                                                  idbname);
                }
                else if (!idbmapping.ContainsKey(nr))
                {
                    idbmapping.Add(nr, fbNumber);
                }
            }
        }

        private void CheckOperandForTypeConstant(string parname)
        {
            // An unconnected parameter gets the same error as one connected to something that is
            // not a constant.
            var par = GetFInstruction().GetActPar2FormParName(parname);
            if (par != null && par.StdParam != null)
            {
                var range = F_Param.GetRange(par.StdParam);
                if (range !=
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_CONSTANT)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                        "S7FCO_ERR_ONLY_CONSTANT_CONNECTION_ALLOWED",
                        GetFInstruction()
                            .Net, 0, parname);
                }
            }
            else
            {
                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                    "S7FCO_ERR_ONLY_CONSTANT_CONNECTION_ALLOWED", GetFInstruction().Net, 0, parname);
            }
        }

        private bool CheckParamIsConnected(string parname)
        {
            // Returns false after the warning, so the constant and uniqueness checks are skipped
            // for an unconnected parameter.
            var par = GetFInstruction().GetActPar2FormParName(parname);
            if (par == null || par.StdParam == null)
            {
                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Warning,
                    "S7FCO_WARN_PARAM_NOT_CONNECTED",
                    GetFInstruction().Net, 0, parname);
                return false;
            }

            return true;
        }

        private void CheckOperandForConnectionToFormParam(string parname)
        {
            // Only logs, so the constant check that follows still runs and also reports the
            // unconnected parameter.
            var par = GetFInstruction().GetActPar2FormParName(parname);
            if (par == null || par.StdParam == null)
            {
                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                    "S7FCO_ERR_FLIB_BLK_FORMALPARAM_MUST_BE_CONNECTED", GetFInstruction().Net, 0, parname);
            }
        }

        private bool WasParamConnectedToReceiveBlkOutput(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent param)
        {
            // Compares by reference against all earlier receive-output actuals.
            foreach (var testParam in m_ReceiveBlkOutputConnectedParams)
            {
                if (testParam == param)
                {
                    return true;
                }
            }

            return false;
        }

        private void AddReceiveBlkInputConnectedParam(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent param)
        {
            // Duplicates are kept, since only membership is ever asked.
            m_ReceiveBlkInputConnectedParams.Add(param);
        }

        private bool WasParamConnectedToReceiveBlkInput(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent param)
        {
            // Compares by reference against all earlier receive-input actuals.
            foreach (var testParam in m_ReceiveBlkInputConnectedParams)
            {
                if (testParam == param)
                {
                    return true;
                }
            }

            return false;
        }

        private void AddReceiveBlkOutputConnectedParam(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent param)
        {
            m_ReceiveBlkOutputConnectedParams.Add(param);
        }

        private void CheckFACKOPConnectionRestrictions()
        {
            // For the F_ACK_OP block of type FFB, an IN actual outside memory must come from a
            // standard DB. An unconnected IN passes.
            var actualCalleeBlock = GetFInstruction().GetCalledBlock(out var plausible);
            if (actualCalleeBlock != null)
            {
                var type =
                    m_ConsistencyCheck.GetS7FBlkType(actualCalleeBlock);
                var name = actualCalleeBlock.HeaderName;
                if ((type ==
                     Siemens.Welrator.Safety.Interface.FailsafeBlockType
                         .FFB) &&
                    name == "F_ACK_OP")
                {
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent stdPar = null;
                    var paramIn = GetFInstruction().GetActPar2FormParName("IN");
                    if (paramIn != null)
                    {
                        stdPar = paramIn.StdParam;
                    }

                    if (stdPar != null && F_Param.GetRange(stdPar) !=
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_MEMORY)
                    {
                        if (!IsAccessFromStandardDB(paramIn))
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback,
                                MessageClass.Error,
                                "S7FCO_ERR_FACKOP_PARAM_CONNECTION_NOT_ALLOWED",
                                GetFInstruction().Net, 0);
                        }
                    }
                }
            }
        }

        private void CheckFAckGlRestrictions()
        {
            // Each F_ACK_GL call adds the calling block's name to the shared collection. Once it
            // holds two or more entries, this call and every later one report all names joined by
            // commas.
            var actualCalleeBlock = GetFInstruction().GetCalledBlock(out var plausible);

            if ((actualCalleeBlock != null) && (m_RtgChecker != null))
            {
                var type =
                    m_ConsistencyCheck.GetS7FBlkType(actualCalleeBlock);
                var name = actualCalleeBlock.HeaderName;
                if ((type ==
                     Siemens.Welrator.Safety.Interface.FailsafeBlockType.FFB) &&
                    (name == "F_ACK_GL"))
                {
                    m_RtgChecker.BlocksWithAckGl.Add(GetFInstruction().Net.Parent.BlockWithoutShadow.Name);
                    if (m_RtgChecker.BlocksWithAckGl.Count >= 2)
                    {
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                                      "SFCO_ERR_ACK_GL_DUPLICATE", GetFInstruction().Net, 0,
                                                      string.Join(", ", m_RtgChecker.BlocksWithAckGl));
                    }
                }
            }
        }

        private bool IsComDBUsedInOtherFAlg(IFDataBlock comDB)
        {
            // Reaches the program through the current runtime group. Returns true when another
            // group's user DBs contain this very block object. A null current group gives false.
            IFailsafeInternProgram prog = null;
            if (m_CurFAlg != null)
            {
                prog = m_CurFAlg.Program as IFailsafeInternProgram;
            }

            if (prog != null)
            {
                foreach (FailsafeRuntimegroup alg in prog.Algs)
                {
                    if (alg != GetCurFAlg())
                    {
                        foreach (IFDataBlock dataBlock in alg.UserDbs.Values)
                        {
                            if (dataBlock == comDB)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     A param is a standard param if it is a marker,
        ///     an access to a standard DB
        ///     or an access to standard periphery.
        /// </summary>
        /// <param name="fparam">the failsafe param to check</param>
        /// <returns>true if param is standard param else false</returns>
        private bool IsStandardParam(IFailsafeParam fparam)
        {
            // Memory operands are always standard. Periphery is standard only when
            // IsFPeripherieParam is false, and a DB access is standard when its DB resolves and is
            // not written in the F language.
            if (fparam == null)
            {
                return false;
            }

            var range = F_Param.GetRange(fparam.StdParam);
            if ((range ==
                 Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_MEMORY) ||
                IsAccessFromStandardDB(fparam) //access from standard DB
                ||
                (((((range ==
                     Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                         .RANGE_PERIPHERY_O) || (range ==
                                                 Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                                                     .RANGE_PERIPHERY_I)) && // Periphery access to Standard Peri
                   !F_Param.IsFPeripherieParam(fparam.StdParam, GetFProgram(), out _)) // no F-Peri access?
                  ))) // ->standard param
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     if the referenced DBs are no global DBs
        ///     show sentence CommEntryblDB is a Global
        ///     communication block from an incorrect program type.
        ///     Usefull only in case of block library
        /// </summary>
        private void CheckPBKCommunicationRestrictions()
        {
            // Applies only to send and receive blocks of the LIB_S7FB_USEND_TO_110 subtype. Any
            // other called block is set to null and skips the checks.
            IOfflineBlockBase block = null;
            var blkType = Siemens.Welrator.Safety.Interface.FailsafeBlockType.Unknown;
            if (GetFInstruction().IsCallOperation())
            {
                block = GetFInstruction().GetCalledBlock(out var plausible);
                if (block != null)
                {
                    blkType = m_ConsistencyCheck.GetS7FBlkType(block);
                    if ((blkType != Siemens.Welrator.Safety.Interface.FailsafeBlockType.ReceiveBlock) &&
                        (blkType != Siemens.Welrator.Safety.Interface.FailsafeBlockType.SendBlock))
                    {
                        block = null;
                    }
                }
            }

            if ((block != null) && (m_ConsistencyCheck.GetSubBlkType(block) ==
                                    Siemens.Welrator.Safety.Interface.FailsafeBlockSubtype
                                        .LIB_S7FB_USEND_TO_110))
            {
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent sendDbParamInstr = null;
                IFailsafeParam refDBInstrParam;
                string formParamName;

                if (blkType == Siemens.Welrator.Safety.Interface.FailsafeBlockType.SendBlock)
                {
                    refDBInstrParam = GetFInstruction().GetActPar2FormParName("SEND_DB");
                    if (refDBInstrParam != null)
                    {
                        sendDbParamInstr = refDBInstrParam.StdParam;
                    }

                    formParamName = "SEND_DB";
                }
                else
                {
                    refDBInstrParam = GetFInstruction().GetActPar2FormParName("RCV_DB");
                    if (refDBInstrParam != null)
                    {
                        sendDbParamInstr = refDBInstrParam.StdParam;
                    }

                    formParamName = "RCV_DB";
                }

                // The communication DB formal must be connected. Its DB must be a non-instance DB
                // written in the F language. A DB that cannot be resolved is reported with an
                // empty name.
                if (sendDbParamInstr == null)
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback,
                        MessageClass.Error,
                        "S7FCO_ERR_FLIB_BLK_FORMALPARAM_MUST_BE_CONNECTED",
                        GetFInstruction().Net, 0, formParamName);
                    return;
                }

                var rcfParam = refDBInstrParam;
                IFDataBlock dataBlk = null;
                if (rcfParam != null)
                {
                    dataBlk = GetBlock(
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB,
                        rcfParam.DBNr) as IFDataBlock;
                }

                if ((dataBlk == null) || (dataBlk is IFInstanceDataBlock) ||
                    !m_ConsistencyCheck.CompileFactory.CreateClassicBlockHelper()
                                       .IsFLanguage(dataBlk))
                {
                    var name = string.Empty;
                    if (dataBlk != null)
                    {
                        name = GetDisplayName(rcfParam.StdParam, rcfParam.DBNr);
                    }

                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                                  "S7FCO_ERR_ONLY_GLOBAL_DB_ALLOWED_AS_PBK_COM_DB",
                                                  GetFInstruction().Net, 0, name);
                    return;
                }

                var headername = block.HeaderName;
                var curDisplayname = block.Name;
                // In global checks, F_S_S7FB and F_R_S7FB need USEND and URCV in the program's
                // block list, each with header family CP300PBK or CPU_300. If either is missing,
                // the error names the called block.
                if (GetCheckType() == FConsistencyCheck.CheckType.Global)
                {
                    if ((headername == "F_S_S7FB") || (headername == "F_R_S7FB"))
                    {
                        // FSend or FRecieve called

                        //lookup for Cpu v3 container
                        IOfflineBlockBase isendBlk = null; //ISend
                        IOfflineBlockBase ircvBlk = null; //IRecv
                        var prog = GetFProgram();
                        if (prog != null)
                        {
                            var dic = prog.GetBlockList();
                            dic.TryGetValue("USEND", out var sendogRcvBlk);
                            string actBlkHeadname;
                            string actBlkFamiliy;
                            if (sendogRcvBlk != null)
                            {
                                actBlkHeadname = sendogRcvBlk.HeaderName;
                                actBlkFamiliy = sendogRcvBlk.HeaderFamily;
                                if (actBlkHeadname == "USEND")
                                {
                                    if ((actBlkFamiliy == "CP300PBK") || (actBlkFamiliy == "CPU_300"))
                                    {
                                        isendBlk = sendogRcvBlk;
                                    }
                                }
                            }

                            dic.TryGetValue("URCV", out sendogRcvBlk);
                            if (sendogRcvBlk != null)
                            {
                                actBlkHeadname = sendogRcvBlk.HeaderName;
                                actBlkFamiliy = sendogRcvBlk.HeaderFamily;
                                if (actBlkHeadname == "URCV")
                                {
                                    if ((actBlkFamiliy == "CP300PBK") || (actBlkFamiliy == "CPU_300"))
                                    {
                                        ircvBlk = sendogRcvBlk;
                                    }
                                }
                            }
                        }

                        if ((isendBlk == null) || (ircvBlk == null))
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                                          "S7FCO_ERR_USEND_URCV_BLK_MISSING_IN_CONTAINER",
                                                          GetFInstruction().Net, 0, curDisplayname);
                        }
                    }
                }
            }
        }

        private void CheckForInvalidLibraryVersions()
        {
            // A called block from the system library that the library service marks as unsupported
            // is reported by name.
            var actualCalleeBlock = GetFInstruction().GetCalledBlock(out var plausible);

            if ((actualCalleeBlock != null) &&
                (actualCalleeBlock.OriginateFromSystemLibrary))
            {
                if (m_LibraryInformationService.IsUnsupportedLibraryBlock(actualCalleeBlock))
                {
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                                  "S7FCO_ERR_UNSUPPORTED_LIBRARY_TYPE_DISPLAY_VERSION",
                                                  GetFInstruction().Net, 0, actualCalleeBlock.Name);
                }
            }
        }

        private bool IsFBgUsedInOtherFAlg(
            Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping.IFailsafeModuledataInfo bgInfo)
        {
            // Compares the module data's logical address with every logical address used by the
            // other runtime groups; the current group is skipped.
            var prog1 = GetFProgram() as IFailsafeInternProgram;
            if (prog1 != null)
            {
                foreach (FailsafeRuntimegroup alg in prog1.Algs)
                {
                    if (alg != GetCurFAlg())
                    {
                        var usedLogAdr = alg.GetLogAdrDrv();
                        foreach (var iLogAdr in usedLogAdr)
                        {
                            if (iLogAdr == bgInfo.LogicalAdress)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        private void CheckParamMultipleFAlgsAccessRestrictions(IFailsafeParam param, bool usedRead, bool usedWrite)
        {
            // Runs only in global checks. Copy-block range operands return early, because the
            // copy-block check handles their DB range.
            if (GetCheckType() == FConsistencyCheck.CheckType.Global)
            {
                IOfflineBlockBase block = null;
                var blktype = Siemens.Welrator.Safety.Interface.FailsafeBlockType.Unknown;
                var lastBlkType = Siemens.Welrator.Safety.Interface.FailsafeBlockType.Unknown;
                if (IsCopyBlockInstruction(GetFInstruction()))
                {
                    if ((F_Param.GetIdentName(m_CurInstrParam) == FlibCopyblkAddrIntName) ||
                        (F_Param.GetIdentName(m_CurInstrParam) == FlibCopyblkEndaddrIntName))
                    {
                        return;
                    }
                }

                IFDataBlock idbBlock = null;
                IFDataBlock comDB = null;
                if (!(param.StdParam is
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess))
                {
                    // Non-interface accesses are mapped to a data block by DB number. An instance
                    // DB records its block type and becomes idbBlock.
                    block = GetDataBlock(param);
                }

                if (block != null)
                {
                    if (block is IFDataBlock dataBlk)
                    {
                        if (dataBlk is IFInstanceDataBlock)
                        {
                            lastBlkType =
                                m_ConsistencyCheck.GetS7FBlkType(dataBlk);
                            idbBlock = dataBlk;
                        }
                        else if (blktype ==
                                 Siemens.Welrator.Safety.Interface.FailsafeBlockType.DB)
                        {
                            comDB = dataBlk;
                        }
                    }
                }

                var range1 = F_Param.GetRange(param.StdParam);
                var isPeripheryParam = (range1 ==
                                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                                            .RANGE_PERIPHERY_I) || (range1 ==
                                                                    Siemens.Welrator.Lang.IdentManager
                                                                        .DOLExternal.Ident.OperandRange
                                                                        .RANGE_PERIPHERY_O);

                // Block & bg marked as used 
                if ((isPeripheryParam) ||
                    idbBlock != null && lastBlkType ==
                    Siemens.Welrator.Safety.Interface.FailsafeBlockType.MSHost)
                {
                    Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping.IFailsafeModuledataInfo bgInfo = null;
                    var isInput = (range1 ==
                                   Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange
                                       .RANGE_PERIPHERY_I);
                    var proxy =
                        GetFProgram() as IFailsafeInternProgram;
                    if (isPeripheryParam)
                    {
                        bgInfo = proxy.FindBgInfoByPeripherieAddr(GetStartAdr(param.StdParam), isInput);
                    }
                    else if (idbBlock != null)
                    {
                        bgInfo = proxy.GetBgInfoByIDBNr(param.DBNr);
                    }

                    if (bgInfo != null)
                    {
                        if (IsFBgUsedInOtherFAlg(bgInfo))
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                                          "S7FCO_ERR_FBG_ACCESSED_IN_MULTIPLE_FALGS",
                                                          GetFInstruction().Net, 0, param.ExtendedDisplayName);
                        }
                    }
                }

                var mayCheckComDBs = true;
                if (block != null)
                {
                    blktype = m_ConsistencyCheck.GetS7FBlkType(block);
                }

                // The communication-DB and shared-variable checks are skipped for unresolved
                // blocks, memory, periphery, constants, DFB and the M_FFFF range.
                if ((block == null) || (range1 ==
                                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_MEMORY) ||
                    isPeripheryParam ||
                    (range1 ==
                     Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.RANGE_CONSTANT) ||
                    blktype == Siemens.Welrator.Safety.Interface.FailsafeBlockType.DFB || (range1 ==
                                                                                       Siemens.Welrator.Lang
                                                                                           .IdentManager.DOLExternal
                                                                                           .Ident.OperandRange
                                                                                           .RANGE_M_FFFF))
                {
                    mayCheckComDBs = false;
                }

                // An instance DB that another runtime group calls is reported by name.
                if ((idbBlock != null) && IsIDBCalledInOtherFAlg(idbBlock))
                {
                    var dbname = idbBlock.Name;
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                        "S7FCO_ERR_IDB_USED_IN_MULTIPLE_FALGS",
                        GetFInstruction().Net, 0, dbname);
                }

                if (comDB != null)
                {
                    if (IsComDBUsedInOtherFAlg(comDB))
                    {
                        var dbname = comDB.Name;
                        m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                            "S7FCO_ERR_COM_DB_USED_IN_MULTIPLE_FALGS",
                            GetFInstruction().Net, 0, dbname);
                    }
                }
                else
                {
                    if (mayCheckComDBs)
                    {
                        // For a runtime-group communication DB, reads pass and writes need the
                        // current group to list that DB. Any other DB variable is reported if
                        // another runtime group accesses it.
                        if ((block is IFDataBlock) && IsRuntimegroupCommunicationDB(block as IFDataBlock))
                        {
                            if (usedRead && !MayFAlgReadRtgDB(block as IFDataBlock))
                            {
                                m_ConsistencyCheck.LogMessage(m_Feedback,
                                    MessageClass.Error,
                                    "S7FCO_ERR_COMMUNICATION_DB_NO_READ",
                                    GetFInstruction().Net, 0, param.ExtendedDisplayName);
                            }
                            else if (usedWrite && !MayFAlgWriteRtgDB(GetCurFAlg(), block as IFDataBlock))
                            {
                                m_ConsistencyCheck.LogMessage(m_Feedback,
                                    MessageClass.Error,
                                    "S7FCO_ERR_COMMUNICATION_DB_NO_WRITE",
                                    GetFInstruction().Net, 0, param.ExtendedDisplayName);
                            }
                        }
                        else
                        {
                            if (IsParamAccessedByMultipleFAlgs(param))
                            {
                                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                    "S7FCO_ERR_VARIABLE_USED_IN_MULTIPLE_RTGS",
                                    GetFInstruction().Net, 0, param.ExtendedDisplayName);
                            }
                        }
                    }
                }
            } // if GetCheckType() == FConsistencyCheck.CheckType.Global
        }

        private IFDataBlock GetDataBlock(IFailsafeParam param)
        {
            // Returns the block for the parameter's DB number when it is a data block, and null
            // otherwise.
            if (param != null)
            {
                var block = GetBlock(
                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB,
                    param.DBNr);
                if (block != null)
                {
                    return block as IFDataBlock;
                }
            }

            return null;
        }

        private bool IsIDBCalledInOtherFAlg(IOfflineBlockBase idb)
        {
            // Stops at the first other group that calls the IDB. The current group and groups
            // without a program proxy are skipped.
            var returnValue = false;
            var prog = GetFProgram() as IFailsafeInternProgram;
            var thisAlg = GetCurFAlg();
            int algCount = prog.Algs.Count;
            var n = 0;
            for (; (n < algCount) && (!returnValue); n++)
            {
                var actAlg = prog.Algs[n];
                if ((actAlg != null) && (actAlg.ProgramProxy != null) &&
                    (actAlg != thisAlg))
                {
                    returnValue = IsIDBCalledInFAlg(idb, actAlg);
                }
            }

            return returnValue;
        }

        private bool IsIDBCalledInFAlg(IOfflineBlockBase idb, IFailsafeRuntimegroup alg)
        {
            // True when idb is the instance DB of the group's main code block, compared as the
            // block found by that DB's number, or when the group's program proxy uses an IDB with
            // this name.
            var idbname = idb.Name;
            var fdata = m_ConsistencyCheck.CompileFactory.LoadFailsafeData();
            if (fdata != null)
            {
                if (m_ConsistencyCheck.Program.GetControllerTarget() != null)
                {
                    IFInstanceDataBlock igaf;
                    IFCodeBlock paf;
                    List<IOfflineBlockBase> distributed;
                    fdata.GetRuntimegroupBlocks(alg.AlgInfo.Group, out paf, out igaf, out distributed);
                    if (igaf != null)
                    {
                        var idbnr = igaf.BlockNumber;
                        if (GetBlock(
                                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB,
                                idbnr) == idb)
                        {
                            return true;
                        }
                    }

                    if (alg.ProgramProxy.IsIdbUsed(idbname))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsParamAccessedByMultipleFAlgs(IFailsafeParam param)
        {
            // Constants are never shared. First the other groups' used tags are compared by
            // reference, then every node of every other group is scanned by display name.
            if (param.StdParam is
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)
            {
                return false;
            }

            if (GetFProgram() is IFailsafeInternProgram prog)
            {
                foreach (FailsafeRuntimegroup alg in prog.Algs)
                {
                    if (alg != GetCurFAlg())
                    {
                        foreach (var ident in alg.UsedTags.Values)
                        {
                            if (ident == param.StdParam)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            if (IsIdentAccessedByMultipleFAlgs(param))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     checks whether actual FAlg is allowed to
        ///     read from an communication DB
        /// </summary>
        /// <param name="rtgDB">communication db of a FAlg</param>
        /// <returns>ok?</returns>
        private bool MayFAlgReadRtgDB(IFDataBlock rtgDB)
        {
            // Any group may read any communication DB, so this is true exactly when the DB is a
            // communication DB of some group.
            return IsRuntimegroupCommunicationDB(rtgDB);
        }

        private Siemens.Welrator.Safety.Interface.IFailsafeProgram GetFProgram()
        {
            // The program is reached through the current instruction's network, so Check must have
            // set an instruction first.
            return GetFInstruction().Net.Parent.Program;
        }

        private bool MayFAlgWriteRtgDB(FailsafeRuntimegroup curAlg, IFDataBlock rtgDB)
        {
            // True only when curAlg itself lists the DB number among its communication DBs. A DB
            // listed only by other groups gives false.
            var prog = GetFProgram() as IFailsafeInternProgram;
            if (prog != null)
            {
                foreach (FailsafeRuntimegroup alg in prog.Algs)
                {
                    foreach (var commDB in alg.GetAlgInfo().AlgComms)
                    {
                        if ((commDB.RuntimegroupCommDbNumber == rtgDB.BlockNumber))
                        {
                            if (alg == curAlg)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        private bool IsRuntimegroupCommunicationDB(IFDataBlock db)
        {
            // True when any group, the current one included, lists the DB number among its
            // communication DBs.
            var prog = GetFProgram() as IFailsafeInternProgram;
            if (prog != null)
            {
                foreach (IFailsafeRuntimegroup tmp in prog.Algs)
                {
                    foreach (var commDB in ((FailsafeRuntimegroup)tmp).GetAlgInfo().AlgComms)
                    {
                        if (commDB.RuntimegroupCommDbNumber == db.BlockNumber)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private FailsafeRuntimegroup GetCurFAlg()
        {
            return m_CurFAlg;
        }

        /// <summary>
        ///     all consistency checks to a instruction
        /// </summary>
        /// <param name="instruction">actual instruction</param>
        /// <param name="curFAlg"></param>
        internal void Check(FNode instruction, FailsafeRuntimegroup curFAlg)
        {
            // The previous instruction decides whether block state or network state must be reset.
            // On the first call both resets run.
            var lastNetwork = m_Instruction;
            m_CurFAlg = curFAlg;
            m_Instruction = instruction;
            // Test if the block has changed
            if (lastNetwork == null || lastNetwork.Block != instruction.Block)
            {
                BeforeCheckNextBlock();
            }

            // Test if the Network has changed
            if (lastNetwork == null || lastNetwork.Net != instruction.Net)
            {
                BeforeCheckNextNetwork();
            }

            var gateType = GetFInstructionID();
            var stringType = gateType.ToString();
            // Non-negated contacts skip the instruction and parameter checks, and since the else
            // branch excludes Contact they get no message either. Negated contacts and every other
            // valid operation are checked.
            if (IsValidFOperation()
                && (stringType !="Contact" ||
                    (stringType =="Contact" &&
                    instruction.Node != null && instruction.Node.Negated)))
            {
                // Calls whose block cannot be resolved skip the instruction and parameter checks.
                // CallFC clears the partial-qualification flag first. Instruction-specific checks
                // always run before the parameter checks.
                if (!GetFInstruction().IsCallOperation() || CheckCalledBlksExistance())
                {
                    if (gateType == GateType.CallFC)
                    {
                        m_NextDBAccessNotAllowedPartiallyQual = false;
                    }

                    DoInstructionSpecificChecks();
                    DoGeneralParameterAccessChecks();
                }
            }
            else
            {
                // Invalid operations are reported with the gate name, except Nop, Tab, TabOperand
                // and Contact, which pass without a message.
                if ((stringType !="Nop") &&
                    (stringType !="Tab") && (stringType !="TabOperand") && (stringType !="Contact"))
                {
                    var instrName = stringType;
                    m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                        "S7FCO_ERR_NO_VALID_F_OPERATION",
                        GetFInstruction().Net, 0, instrName);
                }
            }

            // The Div, multi-instance and RET checks below run for every instruction, valid or
            // not.
            if (instruction.Node != null && gateType == GateType.Div)
            {
                CheckDivInOuts(instruction);
            }

            if (GetFInstruction().IsCallOperation())
            {
                CheckMultiinstanceConnection();
            }

            // A RET in the runtime group's main block, identified by the same block id as the
            // group's program proxy, is an error.
            if ((gateType == GateType.Ret) && (m_CurFAlg != null) &&
                (m_CurFAlg.ProgramProxy.BlockWithoutShadow.Id == m_Instruction.Block.BlockWithoutShadow.Id))
            {
                m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                    "S7FCO_ERR_NO_RET_IN_MAIN_SAFETY_ALLOWED",
                    GetFInstruction().Net, 0, stringType,
                    m_Instruction.Block.BlockWithoutShadow.Name);
            }
        }

        private void CheckMultiinstanceConnection()
        {
            // An IN actual that is an OUT member of a multi-instance is reported, anchored at the
            // node that shows it.
            foreach (var param in m_Instruction.InParams)
            {
                if (param != null)
                {
                    var ident = param.StdParam;

                    if ((ident is
                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess) &&
                        (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)ident)
                            .TopType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
                            .TypeClass.INSTANCE_DB) &&
                        ((((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)ident)
                              .GetMember().Section ==
                          Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.OUT)))
                    {
                        var messageNodeUID = GetUidForParamNode(param.StdParam);
                        m_ConsistencyCheck.LogMessage(m_Feedback,
                            MessageClass.Error,
                            Siemens.Welrator.Safety.Interface.FeedbackMessageMap.Default.GetFeedbackMessageId(
                                Siemens.Welrator.Safety.Interface.FeedbackMessage
                                    .S7FCO_ERR_INPARAM_NOT_ALLOWED_ON_MULTIINSTANCE),
                            GetFInstruction().Net,
                            messageNodeUID,
                            ident.Display());
                    }
                }
            }
        }

        private void CheckDivInOuts(FNode instruction)
        {
            // Every pair of an IN actual and an OUT actual is compared by reference and by Equals.
            // Each match gives one error, so an ident on two inputs and one output gives two.
            for (var i = 0; i < instruction.GetInParamCount(); i++)
            {
                var paramInput = instruction.GetInParam(i);
                for (var j = 0; (paramInput != null) && (j < instruction.GetOutParamCount()); j++)
                {
                    var sFOperParamOutput = instruction.GetOutParam(j);
                    if (sFOperParamOutput != null && paramInput.StdParam != null &&
                        sFOperParamOutput.StdParam != null)
                    {
                        if (paramInput.StdParam == sFOperParamOutput.StdParam
                            || paramInput.StdParam.Equals(sFOperParamOutput.StdParam))
                        {
                            m_ConsistencyCheck.LogMessage(m_Feedback, MessageClass.Error,
                                "S7FCO_ERR_DIV_RW_ACCESS", GetFInstruction().Net, 0,
                                paramInput.ExtendedDisplayName);
                        }
                    }
                }
            }
        }

        private List<string> GetUsedParamsFromDb(FailsafeRuntimegroup alg, int dbNumber)
        {
            // Collects the member names used on this DB by every node in every block of the group.
            // Each proxy is registered for the scan, and names can repeat across nodes.
            var dbParams = new List<string>();
            foreach (IFailsafeProxyBlock proxy in alg.Proxies.Values)
            {
                proxy.Register();
                foreach (var net in proxy.Nets)
                {
                    foreach (var instruction in net.Nodes)
                    {
                        foreach (var param in GetUsedParams(instruction, dbNumber))
                        {
                            dbParams.Add(param);
                        }
                    }
                }

                proxy.Unregister();
            }

            return dbParams;
        }

        private IEnumerable<string> GetUsedParams(IFailsafeNode instruction, int dbNumber)
        {
            var paramsList = new List<string>();
            // For a copy block whose start lies in this DB, the whole range from start to end
            // counts as used. Every IN, OUT and INOUT actual in the DB is added as well, each name
            // once per node.
            if (IsCopyBlockInstruction(instruction))
            {
                var startParam =
                    instruction.GetActPar2FormParName(GetParamName(FlibCopyblkAddrIntName));
                var endParam = instruction.GetActPar2FormParName(GetParamName(FlibCopyblkEndaddrIntName));
                if ((startParam != null) && (startParam.DBNr == dbNumber) && (endParam != null))
                {
                    var usedParams = GetUsedParamsOfCopyInstruction(startParam.StdParamItem,
                        endParam.StdParamItem);
                    if (usedParams != null)
                    {
                        foreach (var param in usedParams)
                        {
                            paramsList.Add(param);
                        }
                    }
                }
            }

            foreach (var param in instruction.InParams)
            {
                if ((param != null) && (param.DBNr == dbNumber))
                {
                    AddString(param, paramsList);
                }
            }

            foreach (var param in instruction.OutParams)
            {
                if ((param != null) && (param.DBNr == dbNumber))
                {
                    AddString(param, paramsList);
                }
            }

            foreach (var param in instruction.InOutParams)
            {
                if ((param != null) && (param.DBNr == dbNumber))
                {
                    AddString(param, paramsList);
                }
            }

            return paramsList;
        }

        private string GetLastPartOfString(string name)
        {
            // Returns the text after the last dot, or the whole name when there is no dot; "A.B.C"
            // gives "C".
            var newName = name;
            var posPoint = name.LastIndexOf('.');
            if (posPoint > -1)
            {
                newName = name.Substring(posPoint + 1);
            }

            return newName;
        }

        private void AddString(IFailsafeParam param, List<string> paramsList)
        {
            // Only accesses with a member item add a name, and a name already in the list is not
            // added again.
            if (param.StdParamItem != null)
            {
                foreach (var name in paramsList)
                {
                    if (name == param.StdParamItem.Name)
                    {
                        return;
                    }
                }

                paramsList.Add(param.StdParamItem.Name);
            }
        }

        private List<string> GetUsedParamsOfCopyInstruction(IMember start, IMember end)
        {
            // Collects names from start to end inclusive, in member order. An end that is never
            // met keeps collecting to the last member: children A, B, C with start B and no
            // matching end give B, C. A null start, end or parent gives null.
            var usedParamsList = new List<string>();
            if ((start == null) || (end == null) || (start.Parent == null))
            {
                return null;
            }

            var isUsed = false;
            foreach (var child in start.Parent.Children)
            {
                if (child.Name == start.Name)
                {
                    isUsed = true;
                }

                if (isUsed)
                {
                    usedParamsList.Add(child.Name);
                }

                if (child.Name == end.Name)
                {
                    isUsed = false;
                }
            }

            return usedParamsList;
        }

        private bool IsCopyBlockInstruction(IFailsafeNode instruction)
        {
            // True for the four copy block header names, and only when the called block is an F
            // application block.
            var block = instruction.GetCalledBlock(out var plausible);
            if (block != null)
            {
                var name = block.HeaderName;
                var blktype =
                    m_ConsistencyCheck.GetS7FBlkType(block);
                if (m_ConsistencyCheck.IsFApplicationBlk(blktype))
                {
                    if ((name == FlibIntReadName) || (name == FlibIntWriteName) ||
                        (name == FlibDIntReadName) || (name == FlibDIntWriteName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private List<string> GetParamsFromStartToEnd(IMember start, IMember end)
        {
            // Collects names from start to end inclusive and returns null when end never follows
            // start. start.Parent must be non-null; IsDBRangeAccessedByMultipleFAlgs tests that
            // beforehand.
            var isUsed = false;
            var paramsList = new List<string>();
            foreach (var child in start.Parent.Children)
            {
                if (child.Name == start.Name)
                {
                    isUsed = true;
                }

                if (isUsed)
                {
                    paramsList.Add(child.Name);
                }

                if (child.Name == end.Name)
                {
                    return paramsList;
                }
            }

            return null;
        }

        private bool IsIdentAccessedByMultipleFAlgs(IFailsafeParam ident)
        {
            // Scans every node of every other group for a parameter with the same extended display
            // name that is read or written. Each proxy is unregistered in finally, including on
            // the early return.
            var prog = GetFInstruction().Block.Program as IFailsafeInternProgram;
            var alg = GetCurFAlg();
            foreach (IFailsafeRuntimegroup other_ in prog.Algs)
            {
                if (other_ != alg)
                {
                    foreach (IFailsafeProxyBlock proxy in other_.Proxies.Values)
                    {
                        proxy.Register();
                        try
                        {
                            foreach (var nw in proxy.Nets)
                            {
                                foreach (var node in nw.Nodes)
                                {
                                    if ((IsIdentAccessed(node.InParams, ident)) ||
                                        (IsIdentAccessed(node.OutParams, ident)) ||
                                        (IsIdentAccessed(node.InOutParams, ident)) ||
                                        (IsIdentAccessed(node.OpParams, ident)))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            proxy.Unregister();
                        }
                    }
                }
            }

            return false;
        }

        private bool IsIdentAccessed(List<F_Param> paramList, IFailsafeParam ident)
        {
            // Matches by extended display name, not by address range, and counts either kind of
            // access.
            foreach (var param in paramList)
            {
                if (param != null)
                {
                    if (param.ExtendedDisplayName == ident.ExtendedDisplayName)
                    {
                        if (F_Param.IsWrite(param.StdParam) || F_Param.IsRead(param.StdParam))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool IsIdentAccessedWriteable(Siemens.Welrator.Safety.Compiler.Classic.IFailsafeParam param)
        {
            // Interface accesses are searched only in the current block. Everything else is
            // searched in every block of every group, the current one included.
            if (IsLocalAccess(param))
            {
                return IsIdentAccessedWriteableInProxy(param, GetFInstruction().Block);
            }
            else
            {
                return IsIdentAccessedWriteableInProgram(param);
            }
        }

        private bool IsLocalAccess(IFailsafeParam param)
        {
            // Interface accesses count as local to the current block.
            return param.StdParam is
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;
        }

        private bool IsIdentAccessedWriteableInProgram(IFailsafeParam param)
        {
            var prog = GetFInstruction().Block.Program as IFailsafeInternProgram;
            foreach (IFailsafeRuntimegroup other_ in prog.Algs)
            {
                foreach (IFailsafeProxyBlock proxy in other_.Proxies.Values)
                {
                    if (IsIdentAccessedWriteableInProxy(param, proxy))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsIdentAccessedWriteableInProxy(IFailsafeParam param, IFailsafeProxyBlock proxy)
        {
            // Registered only for the scan and unregistered in finally, so an early true return
            // leaves no registration behind.
            proxy.Register();
            try
            {
                foreach (var nw in proxy.Nets)
                {
                    foreach (var node in nw.Nodes)
                    {
                        if (IsIdentAccessedWritable(node.InParams, param) ||
                            IsIdentAccessedWritable(node.OutParams, param) ||
                            IsIdentAccessedWritable(node.InOutParams, param) ||
                            IsIdentAccessedWritable(node.OpParams, param))
                        {
                            return true;
                        }
                    }
                }
            }
            finally
            {
                proxy.Unregister();
            }

            return false;
        }

        private bool IsIdentAccessedWritable(List<F_Param> paramList, IFailsafeParam param)
        {
            // A match is a parameter with an equal address range and DB number that this node
            // writes.
            foreach (var lParam in paramList)
            {
                if (param != null)
                {
                    if (ParamsEqual(param, lParam))
                    {
                        if (F_Param.IsWrite(lParam.StdParam))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool IsIdentAccessedReadable(IFailsafeParam fParam)
        {
            // A negated contact counts as reading its operand 0 when the ident object is the same;
            // other contacts are skipped. For all other nodes the IN, INOUT and operator
            // parameters are searched, but not the outputs. The scan covers every group, the
            // current one included.
            var prog = GetFInstruction().Block.Program as IFailsafeInternProgram;
            foreach (IFailsafeRuntimegroup other_ in prog.Algs)
            {
                foreach (IFailsafeProxyBlock proxy in other_.Proxies.Values)
                {
                    proxy.Register();
                    try
                    {
                        foreach (var nw in proxy.Nets)
                        {
                            foreach (var node in nw.Nodes)
                            {
                                if (node.Node.GateType == GateType.Contact)
                                {
                                    if ((node.Node.Negated) && (node.OpParams[0] != null) &&
                                        (node.OpParams[0].StdParam == fParam.StdParam))
                                    {
                                        return true;
                                    }

                                    continue;
                                }

                                if ((IsIdentAccessedReadable(node.InParams, fParam)) ||
                                    (IsIdentAccessedReadable(node.InOutParams, fParam)) ||
                                    IsIdentAccessedReadable(node.OpParams, fParam))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    finally
                    {
                        proxy.Unregister();
                    }
                }
            }

            return false;
        }

        private bool IsIdentAccessedReadable(List<F_Param> paramList, IFailsafeParam fParam)
        {
            // A match is a parameter with an equal address range and DB number that this node
            // reads.
            foreach (var param in paramList)
            {
                if (param != null)
                {
                    if (ParamsEqual(fParam, param))
                    {
                        if (F_Param.IsRead(param.StdParam))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool ParamsEqual(IFailsafeParam param1, IFailsafeParam param2)
        {
            // Two parameters are equal when their address ranges are equal and their DB numbers
            // match, so the same address in two different DBs counts as different. Any null gives
            // false.
            if (param1 == null || param2 == null || param1.StdParam == null || param2.StdParam == null)
            {
                return false;
            }

            var addressRange1 = param1.GetAddressRange(m_AddressModuleKnowHow);
            var addressRange2 = param2.GetAddressRange(m_AddressModuleKnowHow);
            var dbNr1 = param1.GetDbNr();
            var dbNr2 = param2.GetDbNr();
            var cond2 =
                addressRange1.Equals(addressRange2);
            var cond3 = (dbNr2 == dbNr1);

            return cond2 && (cond3);
        }

        /// <summary>
        ///     prints information on parameter, especially DB name
        /// </summary>
        /// <param name="ident">instruction parameter</param>
        /// <param name="dbnr">DB number of parameter</param>
        /// <returns>info on parameter</returns>
        private string GetDisplayName(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, int dbnr)
        {
            // For example, ident name X with DB number 5 gives "X [DB5]".
            return F_Param.GetIdentName(ident) + " [DB" + dbnr + "]";
        }

        /// <summary>
        ///     returns list of all reintegration bgs in parameters
        /// </summary>
        private void CreateListOfAllReintegrationBgs(IFailsafeParam param)
        {
            // For a global access the name of access object 1 is taken, and for a simple access
            // the member item name. When that name equals ACK_REI and a runtime group is current,
            // the DB number is recorded as reintegrated.
            if (param != null)
            {
                string lIdb = null;
                if (param.StdParam is
                    Siemens.Welrator.Lang.IdentManager.DOLExternal
                        .Ident
                        .IGlobalAccess)
                {
                    var lIdBAccess =
                        (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess)
                        param
                            .StdParam;
                    var accObjs = lIdBAccess.AccessObjects;
                    if (accObjs != null)
                    {
                        lIdb = accObjs[1].Name;
                    }
                }
                else if ((param.StdParam is
                             Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess) &&
                         (param.StdParamItem != null))
                {
                    lIdb = param.StdParamItem.Name;
                }

                if (m_CurFAlg != null && lIdb != null && lIdb == BgInfoAckReiName)
                {
                    m_CurFAlg.ReintegratedDrivers.Add(param.DBNr);
                }
            }
        }
    }
}
