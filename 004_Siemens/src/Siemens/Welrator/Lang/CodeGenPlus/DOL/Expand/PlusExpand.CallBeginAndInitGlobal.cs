/*
 * Expands call-related PLUS statements into sequences of lower-level PLUS statements, appended to
 * ExpandedLinkList in emission order. ExpandCallBegin writes the callee's signature index into the
 * begin statement and appends one SBLK or CALL_METHOD carrying that index and the callee number,
 * and ExpandCallFrameEnd closes the frame with S_RET. IsCallGlobal and
 * NeedsImplicitRegisterPassing decide whether a call is global. The three ExpandInit methods then
 * emit LAR2_P loads plus CALL_GLOBAL, or just CALL_LOCAL, and set ExpandedLinkList.CopyIn and
 * CopyOut around the call. CreateGlobalInstancePointer prepares the per-area instance pointers an
 * FB call needs beforehand.
 */
using System;
using System.Linq;
using System.Reflection;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.DocumentModel;
using Siemens.Welrator.PlcLanguages.Localization;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.SymbolicServices.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.ValueObjects;

using Siemens.Welrator.Lang.CodeGenPlus.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.Expand.ConvertBrivobex;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Container;
using Siemens.Welrator.Lang.CodeGenPlus.Internal.Workflow;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Types;

using VarAccess = global::Siemens.Welrator.PlcLanguages.PLInterface.STL.VarAccess;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Basic class for Expanding the PLUS statements in STL network
    /// </summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Returns false only when the signature index is negative; every other path appends
        /// exactly one statement and returns true. A failing signature lookup surfaces as
        /// PlusExpandException instead of the add-info exception.
        /// </summary>
        private bool ExpandCallBegin(IPlusStatement oldStatement)
        {
            IPlusStatement statementToAddForDBorC = null;
            ICallInfo nwCallInfo = oldStatement.CallInfo;
            IIdent callNbr = null;
            TypeClass baseCalleeTypeClass = TypeClass.Undef;
            // filling calleeTypeClass
            ITypeOperand calleeTypeOperand =(ITypeOperand)IdentManager.Get(oldStatement.CallInfo.BlockInterfaceInfo.TypeOperandRefId);
            // This class may later be promoted from FC/SFC to FB/SFB, but calleeTypeOperand itself
            // stays unchanged and is still tested for IMTHBlock below.
            baseCalleeTypeClass = calleeTypeOperand.Type.TypeClass;
            bool ret = true;
            int signatureIndex = -1;
            try
            {
                // The add-info exception is translated so callers of the expansion only have to
                // handle PlusExpandException.
                signatureIndex = IdentManager.GetSignatureIndex(oldStatement.CallInfo.BlockInterfaceInfo);
            }
            catch (BaseAddInfoManager.AddInfoExeption)
            {
                throw new PlusExpandException("GetSignatureIndex did not succeed.");
            }

            if (signatureIndex < 0)
            {
                // A negative index means nothing is emitted for this call. The statement's
                // lifetime ends are still handled so they are not dropped along with it.
                PlusExpandUtilities.HandleEndLifetimes(oldStatement.LifetimeEnds);
                return false;    //Expansion skipped -> RETURN
            }
            // now it is a Call where we need the number as Const
            // or Call with call indirect. We allow only full references e.g.  DB10. #In2  or  #Db2001
            if (nwCallInfo.IndirectCallIdent != null)
            {
                // Indirect call: the callee number is the expanded actual operand. With
                // InsertPos.End, any statements ExpandAccess generates are appended before the
                // SBLK/CALL_METHOD added at the end of this method.
                ActualAccessInfo calleeAccessInfo = ParamManager.GetActualInfos(nwCallInfo.IndirectCallIdent.Operand, true);
                callNbr = ExpandAccess(calleeAccessInfo, InsertPos.End, true, false, false, true, false);// call indirect versions do not allow BIT Accesses
            }
            else
            {
                // Direct call: the callee number is a UInt constant of width W3 holding the callee
                // type operand's number.
                callNbr = NewNativeConstant(TypeClass.UInt, OperandWidth.W3, calleeTypeOperand.Number);
            }

            // An FC or SFC called with a LOCAL-scope IDB is promoted to FB or SFB. As a result it
            // always takes the SBLK branch below and never the CALL_METHOD branch, even if the
            // callee is an IMTHBlock.
            if (baseCalleeTypeClass == TypeClass.FC || baseCalleeTypeClass == TypeClass.SFC)
            {
                if ((oldStatement.CallInfo.IDB != null) && (oldStatement.CallInfo.IDB.Scope == OperandScope.LOCAL) )
                {
                    if (baseCalleeTypeClass == TypeClass.FC)
                    {
                        baseCalleeTypeClass = TypeClass.FB;
                    }
                    else
                    {
                        baseCalleeTypeClass = TypeClass.SFB;
                    }
                }
            }

            // Operand (0,0) of the begin statement is overwritten with the signature index as a
            // DWord. This happens only after the skip check, so skipped statements keep their
            // operand.
            oldStatement.SetOperand(0, 0, NewNativeConstant(TypeClass.DWord, OperandWidth.W4, signatureIndex));

            // Traced: an FB, or an FC with local IDB, yields SBLK typed FC; an SFB, or an SFC with
            // local IDB, yields SBLK typed SFC. The operands are the signature index as UDInt,
            // then callNbr.
            if (baseCalleeTypeClass == TypeClass.FB || baseCalleeTypeClass == TypeClass.SFB)
            {
               if (baseCalleeTypeClass == TypeClass.FB)
               {
                    statementToAddForDBorC = NewPlusStatement(PlusOperator.SBLK, TypeArray(TypeClass.FC), 
                        new IIdent[] { 
                            NewNativeConstant(TypeClass.UDInt, OperandWidth.W4, signatureIndex), 
                            callNbr });
                }
                if (baseCalleeTypeClass == TypeClass.SFB)
                {
                    statementToAddForDBorC = NewPlusStatement(PlusOperator.SBLK, TypeArray(TypeClass.SFC),
                        new IIdent[] { 
                            NewNativeConstant(TypeClass.UDInt, OperandWidth.W4, signatureIndex), 
                            callNbr });
                }
                // Both SBLK variants of this branch take over the flags and condition of the begin
                // statement.
                PlusExpandUtilities.CopyFlagsAndCondition(statementToAddForDBorC, oldStatement);
            }
            else
            {
                // Method blocks need the parent class number and a class-level signature index in
                // addition to the method's own signature index.
                if (calleeTypeOperand is IMTHBlock)
                {
                    IMTHBlock calleeIMTH = calleeTypeOperand as IMTHBlock;
                    int classnumber = calleeIMTH.GetParentClassBlockNumber();
                    int signatureClassIndex = 0;
                    try
                    {
                        // Same exception translation as for the method signature index above.
                        signatureClassIndex = IdentManager.AddInfoManager.GetClassSignatureIndex(calleeIMTH);
                    }
                    catch (BaseAddInfoManager.AddInfoExeption)
                    {
                        throw new PlusExpandException("GetSignatureIndex did not succeed.");
                    }
                    // Operand order is class signature index, class number (Word), method
                    // signature index, callee number. This branch does not call
                    // CopyFlagsAndCondition.
                    statementToAddForDBorC = NewPlusStatement(PlusOperator.CALL_METHOD, 
                        null, new IIdent[] { 
                            NewNativeConstant(TypeClass.UDInt, OperandWidth.W4, signatureClassIndex), 
                            NewNativeConstant(TypeClass.Word, OperandWidth.W3, classnumber),
                            NewNativeConstant(TypeClass.UDInt, OperandWidth.W4, signatureIndex), 
                            callNbr});
                }
                else
                {
                    // Every remaining class, such as a plain FC or SFC without a local IDB, gets
                    // an SBLK typed with its own class.
                    statementToAddForDBorC = NewPlusStatement(PlusOperator.SBLK, 
                        TypeArray(baseCalleeTypeClass), 
                        new IIdent[] { 
                                NewNativeConstant(TypeClass.UDInt, OperandWidth.W4, signatureIndex), 
                                callNbr });
                    PlusExpandUtilities.CopyFlagsAndCondition(statementToAddForDBorC, oldStatement);
                }
            }
            // statementToAddForDBorC is assigned on every branch that reaches here, so one
            // statement is always appended.
            ExpandedLinkList.AddPStmntEnd(statementToAddForDBorC);
            return ret;
        }

        /// <summary>
        /// Appends a single S_RET with a fresh statement UID; always returns true.
        /// </summary>
        private bool ExpandCallFrameEnd()
        {
            IPlusStatement sblk = NewPlusStatement(PlusOperator.S_RET);
            sblk.UId = GetNextStatementUID();
            ExpandedLinkList.AddPStmntEnd(sblk);
            return true;
        }

        /// <summary>
        /// System blocks are never global. A code-block callee is global only when it needs
        /// implicit register passing. Any other ident, for example one that is not an
        /// ICodeBlockOperand, counts as global.
        /// </summary>
        private static bool IsCallGlobal(IIdent callee, bool isSystemBlock)
        {
            if (isSystemBlock)
            {
                return false;
            }

            if (callee is ICodeBlockOperand)
            {
                return NeedsImplicitRegisterPassing(callee);
            }

            return true;
        }

        /// <summary>
        /// Returns true only on a V15 PLC scope. There the loaded block implementation decides when
        /// one is available; otherwise the NeedsImplicitRegisterPassing ident state flag decides.
        /// Any other scope, or a non-code-block ident, gives false.
        /// </summary>
        internal static bool NeedsImplicitRegisterPassing(IIdent callee)
        {
            ICodeBlockOperand codeBlock = callee as ICodeBlockOperand;
            if (codeBlock == null)
            {
                return false;
            }

            var nativeContext = callee.IdentManager.ExternalContext.ContextBL;

            if (nativeContext.PLC.PlcScope == PlcScope.V15)
            {
                // If GetBlockBL yields nothing or something that is not an ICodeBlock, the ident
                // state flag is used instead.
                var calleeImpl = codeBlock.GetBlockBL() as ICodeBlock;
                if (calleeImpl != null)
                {
                    return UsesImplicitRegisterPassing(calleeImpl);
                }
                else
                {
                    if (callee.IdentState.HasFlag(IdentStates.NeedsImplicitRegisterPassing))
                    {
                        return true; // because the source code was not analyzed
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only BRIVOBEX blocks can report implicit register passing. A null block or any other language
        /// gives false.
        /// </summary>
        internal static bool UsesImplicitRegisterPassing(ICodeBlock codeBlock)
        {
            if (codeBlock == null || codeBlock.Language != ProgrammingLanguage.BRIVOBEX)
            {
                // callee is not defined
                // OR
                // callee is defined in other language (AWL)
                // return default implicit register passing
                return false;
            }
            // The cast requires every BRIVOBEX ICodeBlock reaching here to implement
            // ICodeBlockInternal.
            return ((ICodeBlockInternal)codeBlock).UsesImplicitRegisterPassingDirect;
        }

        /// <summary>
        /// CopyIn is first set to the current last node. On the local path it therefore marks the
        /// statement just before the call, and on the global path it is moved to the second LAR2_P.
        /// CopyOut ends on the appended break statement.
        /// </summary>
        private bool ExpandInitFCGlobal(IPlusStatement plusStatement, IIdent callee, bool isCallGlobal)
        {
            ExpandedLinkList.CopyIn = ExpandedLinkList.Last;
            if (isCallGlobal)
            {
                // The first LAR2_P pairs call DB1 with block DB1, and the second pairs call DB2
                // with block DB2; both get fresh UIDs.
                var stmnt1 = ExpandedLinkList.AddPStmntEnd(NewPlusStatement(
                    PlusOperator.LAR2_P,
                    null,
                    new []
                    {
                        NewCallDB1(),
                        NewBlockDB1()
                    }));
                stmnt1.Value.UId = GetNextStatementUID();

                ExpandedLinkList.CopyIn = ExpandedLinkList.AddPStmntEnd(NewPlusStatement(
                    PlusOperator.LAR2_P,
                    null,
                    new []
                    {
                        NewCallDB2(),
                        NewBlockDB2()
                    }));
                ExpandedLinkList.CopyIn.Value.UId = GetNextStatementUID();

                // This CopyOut assignment is temporary; it is overwritten after the branch by the
                // break statement.
                ExpandedLinkList.CopyOut = ExpandedLinkList.AddPStmntEnd(GenerateCallExecute(
                    PlusOperator.CALL_GLOBAL,
                    plusStatement,
                    callee));
            }
            else // local FCs can exist in init phase and therefore execute can be a local call
            {
                ExpandedLinkList.CopyOut = ExpandedLinkList.AddPStmntEnd(GenerateCallExecute(
                    PlusOperator.CALL_LOCAL,
                    plusStatement,
                    callee));
            }
            // Both paths finish the same way, so CopyOut always refers to the break statement
            // appended last.
            ExpandedLinkList.CopyOut = AppendBreakStatementForCallPath();
            return true;
        }

        /// <summary>
        /// The callee context UID is pushed onto ContextUIds only while NewPlusStatement runs. The
        /// using block pops it again even if statement creation throws, keeping the stack balanced.
        /// </summary>
        private IPlusStatement GenerateCallExecute(
            PlusOperator callExecuteOperator,
            IPlusStatement callStatement,
            IIdent callee,
            IIdent instance = null)
        {
            ContextUIds.Push(GetCalleeContextUid(callStatement, callee, instance));
            using (OnDispose.Invoke(() => { ContextUIds.Pop(); }))
            {
                return NewPlusStatement(callExecuteOperator,  null);
            }
        }

        /// <summary>
        /// The instance reference takes precedence over the callee reference. Zero means not found,
        /// so a matching instance reference whose UId is 0 also falls through to the callee. If
        /// neither matches, the result is 0.
        /// </summary>
        private static int GetCalleeContextUid(IPlusStatement callStatement, IIdent callee, IIdent instance)
        {
            int res = GetContextUidOfFirstMatchingReference(callStatement, instance);
            if (res == 0)
            {
                res = GetContextUidOfFirstMatchingReference(callStatement, callee);
            }
            return res;
        }

        /// <summary>
        /// Compares each non-null operand reference's Operand with ident by ==, which on these
        /// interface types is reference identity. A null ident gives 0 without scanning.
        /// </summary>
        private static int GetContextUidOfFirstMatchingReference(IPlusStatement callStatement, IIdent ident)
        {
            if (ident != null)
            {
                // note: this doesn't work in scenarios like "FbInstanceDataInterfaceSingle.Instance.Instance" because
                // the references we use have different depths
                var operandReference = callStatement.Operands
                    .FirstOrDefault(r => r != null && r.Operand == ident);
                if (operandReference != null)
                {
                    return operandReference.UId;
                }
            }
            return 0;
        }

        /// <summary>
        /// The IN, INOUT and OUT instance pointers are emitted first, in that order, so they
        /// precede the call sequence. Their bool results are ignored; an area skipped for being
        /// empty does not stop the call.
        /// </summary>
        private bool ExpandInitFBGlobal(IPlusStatement plusStatement, IIdent callee, IIdent idb, bool isCallGlobal)
        {
            // Create AREA_P-pointer for instance IN
            CreateGlobalInstancePointer(ParameterArea.IN, idb);

            // Create AREA_P-pointer for instance INOUT
            CreateGlobalInstancePointer(ParameterArea.INOUT, idb);

            // Create AREA_P-pointer for instance OUT
            CreateGlobalInstancePointer(ParameterArea.OUT, idb);

            // Set after the pointer creation, so CopyIn on the local path marks the last pointer
            // statement.
            ExpandedLinkList.CopyIn = ExpandedLinkList.Last;
            if (isCallGlobal)
            {
                // Unlike the FC variant, this first LAR2_P pairs call DB1 with block DB2 and is
                // not given a UID here. The second LAR2_P passes the own-instance IN pointer as
                // DB2.
                ExpandedLinkList.AddPStmntEnd(NewPlusStatement(
                    PlusOperator.LAR2_P,
                    null,
                    new [] { NewCallDB1(), NewBlockDB2() }));
                ExpandedLinkList.CopyIn = ExpandedLinkList.AddPStmntEnd(NewPlusStatement(
                    PlusOperator.LAR2_P,
                    null,
                    new [] { NewCallDB2(), NewCallPtrOwnInst(ParameterArea.IN) }));
                ExpandedLinkList.CopyIn.Value.UId = GetNextStatementUID();

                // idb is passed as the instance, so the call's context UID comes from the IDB
                // reference when one is found.
                ExpandedLinkList.CopyOut = ExpandedLinkList.AddPStmntEnd(GenerateCallExecute(
                    PlusOperator.CALL_GLOBAL,
                    plusStatement,
                    callee,
                    idb));
            }
            else // local FBs can exist in init phase and therefore execute can be a local call
            {
                ExpandedLinkList.CopyOut = ExpandedLinkList.AddPStmntEnd(GenerateCallExecute(
                    PlusOperator.CALL_LOCAL,
                    plusStatement,
                    callee,
                    idb));
            }
            ExpandedLinkList.CopyOut = AppendBreakStatementForCallPath();
            return true;
        }

        /// <summary>
        /// Expand the case of FBCALL or FCCALL with local IDB
        /// </summary>
        private bool ExpandInitFCFBGlobalLocalIDB(IPlusStatement plusStatement, IIdent callee, bool isCallGlobal)
        {
            // get the Interface of the Call FC/FB

            IIdent nwIdbCaller = plusStatement.CallInfo.IDB;
            // The IDB's actual access info supplies the native location used for the DB block slot
            // in the AUF_DI below.
            ActualAccessInfo idbAccessInfo = ParamManager.GetActualInfos(nwIdbCaller, true);

            //New local variable of type BOOL (used later)
            INativeIdent nbrHelper = NewLocalSlot(TypeClass.Bool);

            //Reset nbrHelper
            ExpandedLinkList.AddPStmntEnd(CreateST(nbrHelper));

            //Save Area & SrcBlockNumber in tempMultipleInstance

            ExpandedLinkList.AddPStmntEnd(NewPlusStatement(
                PlusOperator.AUF_DI,
                OperationFlag.Write,
                null,
                new IIdent[] { 
                    NewNativeConstant(TypeClass.UDInt, OperandWidth.W4, ParamManager.GetCalleeInterfaceLen(ParameterArea.IN)),
                    NewLocalPtrCalleeInst(ParameterArea.IN),
                    NewBlockSlot(Location.DB, idbAccessInfo.NativeLocation),
                    NewAreaAccess(Area.IN_OUT),
                    NewNativeConstant(TypeClass.DWord, OperandWidth.W4, 0)
                }));

            // Fill InstanceDB-Pointer with pointer to localFB-IDB
            ExpandedLinkList.AddPStmntEnd(CreateMOVE_NADDR(NewCallPtrOwnInst(ParameterArea.IN), NewLocalPtrCalleeInst(ParameterArea.IN)));
            // Only the IN own-instance pointer refers to the local IDB; the INOUT and OUT
            // own-instance pointers are set to NIL.
            ExpandedLinkList.AddPStmntEnd(CreateNADDR_NIL(false, NewCallPtrOwnInst(ParameterArea.INOUT)));
            ExpandedLinkList.AddPStmntEnd(CreateNADDR_NIL(false, NewCallPtrOwnInst(ParameterArea.OUT)));

            //Activate MI-Register

            ExpandedLinkList.AddPStmntEnd(NewPlusStatement(
                PlusOperator.LAR1,
                null,
                new IIdent[] { NewLocalPtrCalleeInst(ParameterArea.IN) }));
            ExpandedLinkList.AddPStmntEnd(NewPlusStatement(PlusOperator.DEC));
            ExpandedLinkList.AddPStmntEnd(NewPlusStatement(
                PlusOperator.L,
                OperationFlag.Undef,
                null,
                new IIdent[]
                {
                    NewNativeConstant(TypeClass.Int,OperandWidth.W3, 9523), 
                    NewNativeConstant(TypeClass.Byte, OperandWidth.W2, 1),
                    NewNativeConstant(TypeClass.Byte, OperandWidth.W2, 10), 
                    NewLocalPtrIndirectConstOffset(NewLocalPtrCalleeInst(ParameterArea.IN), 0, false, false, false)
                }));


            // Save MI-Flag in nbrHelper
            ExpandedLinkList.AddPStmntEnd(CreateLD_BOOL(nbrHelper));


            // Execute

            ExpandedLinkList.CopyIn = ExpandedLinkList.Last;
            // Same global/local split as the FB variant. The caller-side IDB ident is passed as
            // the instance for the context UID lookup.
            if (isCallGlobal)
            {
                ExpandedLinkList.AddPStmntEnd(NewPlusStatement(
                    PlusOperator.LAR2_P,
                    null,
                    new [] {NewCallDB1(), NewBlockDB2()}));
                ExpandedLinkList.CopyIn =ExpandedLinkList.AddPStmntEnd( NewPlusStatement(
                    PlusOperator.LAR2_P,
                    null,
                    new [] {NewCallDB2(), NewCallPtrOwnInst(ParameterArea.IN)}));
                ExpandedLinkList.CopyIn.Value.UId = GetNextStatementUID();
                ExpandedLinkList.CopyOut = ExpandedLinkList.AddPStmntEnd(GenerateCallExecute(
                    PlusOperator.CALL_GLOBAL,
                    plusStatement,
                    callee,
                    nwIdbCaller));
            }
            else  // local FCs can exist in init phase and therefore execute can be a local call
            {
                ExpandedLinkList.CopyOut = ExpandedLinkList.AddPStmntEnd(GenerateCallExecute(
                    PlusOperator.CALL_LOCAL,
                    plusStatement,
                    callee,
                    nwIdbCaller));
            }
            ExpandedLinkList.CopyOut = AppendBreakStatementForCallPath();

            return true;
        }

        /// <summary>
        /// Returns false and emits nothing when LanguageLevel is at least 3 and the area's
        /// interface length is 0; otherwise it emits the pointer setup and returns true. Example:
        /// an OUT length of 0 gives no pointer at level 3 but still one of size 0 at level 2.
        /// </summary>
        private bool CreateGlobalInstancePointer(ParameterArea realm, IIdent idb)
        {
            int MIfromThisRealm = ParamManager.GetCalleeInterfaceLen(realm);
            if (LanguageLevel >= 3 && MIfromThisRealm == 0)
            { // Do not create pointer assignments in case of empty interfaces
                // rtl v2 and higher handle empty interfaces in calls (does not make sense for STL V1)
                return false;
            }

            // isSSE is null when idb does not implement ISimaticStorageExtended; such an idb then
            // takes the else branch.
            ISimaticStorageExtended isSSE = idb as ISimaticStorageExtended;
            INativeIdent instPtr   = NewCallPtrOwnInst(realm);
            INativeIdent helperPtr = NewLocalPtrCalleeInst(realm);

            // Indexed multi-instances get their address from a variable index access into
            // helperPtr, which is then copied into the own-instance pointer.
            if (isSSE != null && isSSE.HasIndex == HasIndex.Yes)
            { // Multi-B handling (FC-IDBs are not supported by CALL ... NBR)
                ActualAccessInfo AI = ParamManager.GetActualInfos(idb, true);

                CreateMultiInstanceVarIndexAccess(helperPtr, (IOperand)idb, InsertPos.End, PlusExpandUtilities.ParamAreaToMemoryArea(realm), true, AI);
                ExpandedLinkList.AddPStmntEnd(CreateMOVE_NADDR(instPtr, helperPtr));
                // Only the OUT area gets the extra LAR1, DEC, L sequence on helperPtr after the
                // copy.
                if (realm == ParameterArea.OUT)
                { //special treatment for OUT area
                    ExpandedLinkList.AddPStmntEnd(NewPlusStatement(PlusOperator.LAR1, null, new IIdent[] { helperPtr }));
                    ExpandedLinkList.AddPStmntEnd(NewPlusStatement(PlusOperator.DEC));
                    ExpandedLinkList.AddPStmntEnd(NewPlusStatement(PlusOperator.L,
                        OperationFlag.Undef,
                        null,
                        new IIdent[] {
                        NewNativeConstant(TypeClass.Int,OperandWidth.W3, 9507), 
                        NewNativeConstant(TypeClass.Byte, OperandWidth.W2, 1),
                        NewNativeConstant(TypeClass.Byte, OperandWidth.W2, 10), 
                        NewLocalPtrIndirectConstOffset(helperPtr, 0, false, false, false) 
                    }));
                }
            }
            else
            { // handling all other cases (handling 'Raw Global Address' as referenced global DB)
                int numberOfReferencedGlobalDB;
                if (idb is IGlobalAccess)
                {   // Function blocks only
                    // The start offset is the offset sum for the area's memory area; isSSE is
                    // passed as is and may be null here.
                    int startInInterface = (int)PlusExpandUtilities.GetOffsetSumForMultiFB(PlusExpandUtilities.ParamAreaToMemoryArea(realm), isSSE);
                    numberOfReferencedGlobalDB = (idb as IGlobalAccess).DBNumber;
                    // The grant covers the referenced DB number, the area's DB range, the start
                    // offset and the interface length, and is then copied into the own-instance
                    // pointer.
                    ExpandedLinkList.AddPStmntEnd(CreateNADDR_GRANT_BLOCK(true, // TRUE for a global address
                        helperPtr, 
                        NewNativeConstant(TypeClass.Word, OperandWidth.W3, numberOfReferencedGlobalDB),
                        GetDBRange(realm),
                        NewNativeConstant(TypeClass.DWord, OperandWidth.W4, startInInterface),  
                        NewNativeConstant(TypeClass.Word, OperandWidth.W3, MIfromThisRealm)));
                    ExpandedLinkList.AddPStmntEnd(CreateMOVE_NADDR(instPtr, helperPtr));
                }
                else  //!(idb is IGlobalAccess) and HasIndex.No => FC-IDB (constant or indirect)
                {
                    // The DB number comes from the IDB block viewed as a type operand. It is used
                    // to create a temporary global for this area.
                    numberOfReferencedGlobalDB = ((idb as IDBBlock) as ITypeOperand).Number;
                    // INSTANCE pointers of indirect FC-IDBs are NADDRs in the ENCODE2 and local DB in lower Encode levels.
                    // Create a global temporary variable with Index.No ( = FC-IDB with direct DB Number)
                    IIdent tempGlobal = NewTempGlobal(numberOfReferencedGlobalDB, realm);

                    // Single instance DBs are required to be global.
                    // Creation of the NADDR determines the referenced DB and asserts DBs to be availabe at the called PLC.
                    if (LanguageLevel >= 3)
                    {
                        // At level 3 and higher, a single instruction fills both pointers. Lower
                        // levels first grant into helperPtr and then copy a freshly created callee
                        // pointer for the same area into instPtr.
                        ExpandedLinkList.AddPStmntEnd(CreateNADDR_INSTANCE_DIRECT(MIfromThisRealm, instPtr, helperPtr, tempGlobal));
                    }
                    else
                    {
                        ExpandedLinkList.AddPStmntEnd(CreateNADDR_DIRECT_GRANT(true, MIfromThisRealm, helperPtr, tempGlobal));
                        ExpandedLinkList.AddPStmntEnd(CreateMOVE_NADDR(instPtr, NewLocalPtrCalleeInst(realm)));
                    }
                }
            }
            return true;
        }
    }
}
