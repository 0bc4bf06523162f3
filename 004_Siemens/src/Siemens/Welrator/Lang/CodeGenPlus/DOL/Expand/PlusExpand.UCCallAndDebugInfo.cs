/*
 * Expands plus statements into lower-level statement sequences that are appended to the end of
 * ExpandedLinkList. A temporary string or structure ident gets its initialization statements
 * emitted. Each operand type of a statement is checked against the types its operation allows and
 * rewritten in place where a conversion exists. A user block call is expanded in a fixed order:
 * callee access, DB register passing, address register combining, call init, address register
 * splitting, then the call frame end. Parameter debug info creates TCS statements per formal
 * parameter, with a callback pushed on m_ExpandCallbacks for each one. ResetForNextStatement
 * releases the reserved idents and resets the L stack between statements.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using PlanguagesBlockLogic = Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// PlusExpand Implementation
    /// </summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Create a STRING_INIT sequence if the ident is a temporary string
        /// !!! use only for print-DBs, because only these DBs are created by PLus without STRING_INIT sequences !!!
        /// </summary>
        private void CheckAndCreateStringInitSequence_TemporaryOnly(IIdent ident)
        {
            // only interface accesses can have strings
            IInterfaceAccess access = ident as IInterfaceAccess;
            // Only interface accesses are handled; any other ident returns without emitting
            // statements.
            if (access == null)
            {
                return;
            }

            // only temporary strings
            if (access.IsTemporary() == false)
            {
                return;
            }

            // The current Caller takes precedence; the context block is used only when Caller is
            // null.
            PlanguagesBlockLogic.IBlock block = this.Caller ?? (PlanguagesBlockLogic.IBlock)this.IdentManager.ExternalContext.ContextBL;
            // With neither a caller nor a context block there is no block to build the initializer
            // for, so nothing is emitted.
            if (block == null)
            {
                return;
            }

            // The initializer collects its statements in its own Statements list; they reach the
            // expanded list only through the copy loop below.
            PlanguagesBlockLogic.StringInitializer sti = new PlanguagesBlockLogic.StringInitializer(block);

            // Native and hardware strings get string init code and the four structure classes get
            // UDT init code; any other type class calls no emitter.
            switch (access.Type.TypeClass)
            {
                case TypeClass.NativeString:
                case TypeClass.HardwareString:
                    sti.EmitTempStringInitCode_TemporaryOnly(access);
                    break;

                case TypeClass.InterfaceStructure:
                case TypeClass.DataStructure:
                case TypeClass.AnonymousDataStructure:
                case TypeClass.AnonymousInterfaceStructure:
                    sti.EmitTempUDTInitCode_TemporaryOnly(access);
                    break;
            }

            foreach (PlanguagesBlockLogic.IBaseStatement stat in sti.Statements) // copy the statements to the statements-list
            {
                // Appending at the end keeps the initializer's statement order in the expanded
                // list.
                this.ExpandedLinkList.AddPStmntEnd(stat);
            }
        }

        /// <summary>
        /// Clears all per-statement expansion state so the next statement starts from the initial L
        /// stack and holds no reserved idents.
        /// </summary>
        private void ResetForNextStatement()
        {
            // The call-global, expand-local and TCS-reserved idents are released before the L
            // stack is reset to its initial state.
            ReleaseCallGlobalIdents();
            ReleaseExpandLocalIdents();
            ReleaseTCSReservedIdents();
            IdentManager.ResetLStackToInit();
            // DIManager can be null, and in that case there is no debug state to reset.
            if (DIManager != null)
            {
                DIManager.Reset();
            }
        }

        /// <summary>
        /// Checks the type of the given plus statement, i.e. its operands, against the allowed types
        /// for the given operation. If not every operand's type is allowed then the first type that
        /// is not is replaced by one that's allowed, i.e. by converting it where necessary.
        /// As a special case each implicitly allowed base type, like Int, DInt, Real, ... is also
        /// deemed to be allowed.
        /// </summary>
        /// <param name="plusStatement">The statement to be checked and converted where necessary</param>
        private void CheckAndConvertTypes(PlanguagesBlockLogic.IPlusStatement plusStatement)
        {
            // A statement without a Types array has no operand types to check and is left
            // unchanged.
            if (plusStatement.Types == null)
                return;

            // The index is both the position in Types and the operand position used to look up the
            // allowed types for the operation.
            for (int index = 0; index < plusStatement.Types.Length; ++index)
            {
                TypeClass type = plusStatement.Types[index];
                List<TypeClass> allowedTypes = PlanguagesBlockLogic.InstructionInfoManager.GetAllowedTypes(plusStatement.Operation, index);
                // A missing allowed list for a position counts as "nothing allowed", so the
                // statement is rejected whatever its type is.
                if (allowedTypes == null)
                {
                    throw new PlanguagesBlockLogic.PlusExpandException("Type not allwed: " + type.ToString());
                }

                // Types already in the allowed list are kept; only disallowed ones go through
                // conversion.
                if (!allowedTypes.Contains(type))
                {
                    // An integer conversion to some allowed type is tried first. Unknown means no
                    // such conversion exists, and the hardware type is then mapped to its base
                    // type instead.
                    TypeClass newType = PlusExpandUtilities.ConvertIntType(type, allowedTypes);
                    if (newType == TypeClass.Unknown)
                    {
                        newType = HWOperandTypeMapping.HWTypeToBaseType(type);
                    }

                    // type not allowed
                    if (!allowedTypes.Contains(newType) && !PlusExpandUtilities.IsInstanceMove(plusStatement))
                    {
                        // The exception text names the operation, the statement UId and every
                        // operand's display form, which lets the failing statement be found.
                        string typeFail = " " + plusStatement.Operation.ToString() + " UId: " + plusStatement.UId.ToString() + " ";
                        string operandsFail = String.Empty;
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        foreach (PlanguagesBlockLogic.IReference reference in plusStatement.Operands)
                        {
                            sb.Append(" , " + reference.Operand.Display());
                        }

                        operandsFail = sb.ToString();
                        throw new PlanguagesBlockLogic.PlusExpandException("Type not allowed: " + type.ToString() + " -> Exception occured in the following plusStatement:\r\n" + typeFail + operandsFail);
                    }

                    // The loop goes on after a replacement, so each disallowed position is
                    // rewritten, not only the first. For an instance move the converted type is
                    // written even when it is not in the allowed list.
                    plusStatement.Types[index] = newType;
                }
            }
        }

        /// <summary>
        /// Generates plus statements that move AReg1 and AReg2 into corresponding TCS that
        /// allows the move the copy out tcs.
        /// </summary>
        private void STLPassArRegisters(TypeClass calleeType)
        {
            // MOVE TCS
            // TcsLoadArea
            var tcsAr1 = NewAR1();
            // AR1, its range and its offset are fresh idents, combined into a single area
            // reference by the COMBINE_AREF statement below.
            var tcsAr1Range = NewAR1Range();
            var tcsAr1Offset = NewAR1Offset();
            this.ExpandedLinkList.AddPStmntEnd(this.CreateCOMBINE_AREF(tcsAr1, tcsAr1Range, tcsAr1Offset));
            // TcsLoadAreaEx
            var tcsAr2 = NewAR2();
            // The same combination is done for AR2, after AR1, so the two statements are appended
            // in the order AR1 then AR2.
            var tcsAr2Range = NewAR2Range();
            var tcsAr2Offset = NewAR2Offset();
            this.ExpandedLinkList.AddPStmntEnd(this.CreateCOMBINE_AREF(tcsAr2, tcsAr2Range, tcsAr2Offset));
        }

        /// <summary>
        /// Generates plus statements that moves registers AReg1 and AReg2 into back
        /// </summary>
        private void STLPassBackArRegister()
        {
            // TcsStoreArea
            var tcsAr1 = NewAR1();
            // These are the same AR1 and AR2 idents that STLPassArRegisters combined before the
            // call, here split back into range and offset after it.
            var tcsAr1Range = NewAR1Range();
            var tcsAr1Offset = NewAR1Offset();
            // TcsStoreAreaEx
            var tcsAr2 = NewAR2();
            var tcsAr2Range = NewAR2Range();
            var tcsAr2Offset = NewAR2Offset();

            // Both SPLIT_AREF statements are appended only after all six idents exist, AR1 before
            // AR2, mirroring the combine order.
            this.ExpandedLinkList.AddPStmntEnd(this.CreateSPLIT_AREF(tcsAr1Range, tcsAr1Offset, tcsAr1));
            this.ExpandedLinkList.AddPStmntEnd(this.CreateSPLIT_AREF(tcsAr2Range, tcsAr2Offset, tcsAr2));
        }

        /// <summary>
        /// Generates plus statements that pass DB Registers over call
        /// </summary>
        private void STLPassDBRegister(TypeClass calleeType)
        {
            // TcsLoadDBno, to set callee DB number
            this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.TCSLoadDBDI, null, NewCallDB1(), NewBlockDB1()));
            // TcsLoadDIno, to set callee DI number
            this.ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.TCSLoadDBDI, null, NewCallDB2(), NewBlockDB2()));
        }

        /// <summary>
        /// Handles an access to resp. an call of a user defined fb/function.
        /// </summary>
        /// <param name="plusStatement">the plus statement to process</param>
        private bool ExpandUCCall(PlanguagesBlockLogic.IPlusStatement plusStatement)
        {
            // The method returns false only when the callee is not a global call; every path that
            // reaches the end returns true.
            var retVal = true;
            int[] offsets;

            var opIndex = 0;
            // For FC_BLK_Call the callee is operand 1, because operand 0 is overwritten with the
            // callee instance pointer further down; every other call uses operand 0.
            if (plusStatement.Operation == PlusOperator.FC_BLK_Call)
            {
                opIndex = 1;
            }

            // The callee operand is read before any operand is replaced, so later checks still see
            // the original callee access.
            var actualCalleeAccess = ((PlanguagesBlockLogic.IBaseStatement)plusStatement).Operands[opIndex].Operand;

            PlanguagesBlockLogic.ActualAccessInfo actInfo = ParamManager.GetActualInfos(actualCalleeAccess, true);

            bool typedIndirect = false;

            //move the start events for the call, because we have to make some extra statements
            PlusExpandUtilities.HandleStartLifetimes(plusStatement.LifetimeStarts);

            // set the types hw, because we need them hw in the following
            if (actualCalleeAccess is IOperand)
            {
                // An undefined or unknown first type is filled in from the operand's own type, so
                // the register-passing calls below get a concrete callee type.
                if (plusStatement.Types != null)
                {
                    if (plusStatement.Types[0] == TypeClass.Undefined || plusStatement.Types[0] == TypeClass.Unknown)
                        plusStatement.Types[0] = ((IOperand)actualCalleeAccess).Type.TypeClass;
                }

                // An FB type, data block DB or SDT type as callee marks the call as typed
                // indirect, which is then passed to the global-call check.
                if (((IOperand)actualCalleeAccess).Type.TypeClass == TypeClass.TypeFB || ((IOperand)actualCalleeAccess).Type.TypeClass == TypeClass.DataBlockDB ||
                    ((IOperand)actualCalleeAccess).Type.TypeClass == TypeClass.TypeSDT)
                {
                    typedIndirect = true;
                }
            }
            else
            {
                //need type at this point
                if (plusStatement.Types == null || plusStatement.Types[0] == TypeClass.Unknown)
                    throw new PlanguagesBlockLogic.PlusExpandException("callee type not set !");
            }

            // For a non-global callee the method returns false before appending anything to
            // ExpandedLinkList, so the caller must handle that call itself.
            bool isGlobalCall = IsCallGlobal(actualCalleeAccess, typedIndirect);

            if (!isGlobalCall)
                return false;

            PlanguagesBlockLogic.IPlusStatement pstCallee = null;

            // Interface accesses, simple accesses and native indirect accesses are expanded as
            // accesses. The first test also fills offsets, which the access expansion then uses.
            if (PlusExpandUtilities.IsInterfaceAccess(plusStatement, out offsets) || ((PlanguagesBlockLogic.IBaseStatement)plusStatement).Operands[opIndex].Operand is ISimpleAccess ||
                ((PlanguagesBlockLogic.IBaseStatement)plusStatement).Operands[opIndex].Operand is INativeIndirect)
            {
                if (plusStatement.Operation == PlusOperator.FC_BLK_Call)
                {
                    // For FC_BLK_Call the callee instance pointer is computed by adding the AR2
                    // offset to the block DB2 register and is put into operand 0 before the access
                    // is expanded.
                    var tcsAr2Offset = NewAR2Offset();
                    var calleeInstance = NewLocalPtrCalleeInst(ParamManager.STLParameterArea.STLAR1q, true);
                    ExpandedLinkList.AddPStmntEnd(CreateADDOFF(calleeInstance, NewBlockDB2(), tcsAr2Offset));
                    ((PlanguagesBlockLogic.IBaseStatement)plusStatement).SetOperand(0, 0, calleeInstance);
                    pstCallee = this.ExpandLocalGlobalAccessSingleStatement(plusStatement, null, null, offsets, null, null, new BehindTcsInfo(Enumerable.Empty<PlanguagesBlockLogic.IPlusStatement>()));
                    // The computed instance pointer is then moved into the call's own-instance
                    // pointer slot, and its lifetime ends at that move statement.
                    PlanguagesBlockLogic.IPlusStatement moveInstance = CreateMOVE_NADDR(NewCallPtrOwnInst(ParamManager.STLParameterArea.STLAR1q), calleeInstance);
                    ExpandedLinkList.AddPStmntEnd(moveInstance);
                    moveInstance.AddEndLifetime(calleeInstance);
                    retVal = true;
                }
                else
                {
                    // Other call operations expand the callee access without computing an instance
                    // pointer.
                    pstCallee = this.ExpandLocalGlobalAccessSingleStatement(plusStatement, null, null, offsets, null, null, new BehindTcsInfo(Enumerable.Empty<PlanguagesBlockLogic.IPlusStatement>()));
                }
            }
            //If current call is passing a constant of type BLOCK_xB, we need to expand it to directly
            //accept a number and convert the number in OBs DI. instead verified constants are needed to have a direct cast,
            //but progrming of OB DI and verified constant is excluded by standard, then need to load number in OBs DI and use verified constant
            else if (((PlanguagesBlockLogic.IBaseStatement)plusStatement).Operands[opIndex].Operand is ITypeOperand)
            {
                // A type operand callee is replaced by an unsigned LWORD constant that carries the
                // type operand's number, keeping the original operation, types and condition.
                pstCallee = this.NewPlusStatement(plusStatement.Operation, plusStatement.Types, NewNativeConstant(TypeClass.ImmediateUnsingedLongInteger, OperandWidth.LWORD, ((ITypeOperand)((PlanguagesBlockLogic.IBaseStatement)plusStatement).Operands[opIndex].Operand).Number));
                pstCallee.Cond = plusStatement.Cond;
                this.ExpandedLinkList.AddPStmntEnd(pstCallee);
            }
            else
            {
                // Any other callee form keeps the statement as it is, through a copy.
                pstCallee = CopyStatement(plusStatement);
            }

            var newplusStatement = pstCallee as PlanguagesBlockLogic.PlusStatement;

            // The new statement keeps the original UId, so later debug info and lookups still
            // refer to the source statement.
            if (newplusStatement != null)
            {
                newplusStatement.UId = plusStatement.UId;
            }

            // The start lifetimes of the original statement are attached to its replacement.
            newplusStatement.AddStartLifetime(plusStatement.LifetimeStarts);

            // A PB type passed as a type operand also needs an instance area built before the
            // call.
            if (actualCalleeAccess is IOperand && ((IOperand)actualCalleeAccess).Type.TypeClass == TypeClass.TypePB && (((PlanguagesBlockLogic.IBaseStatement)plusStatement).Operands[opIndex].Operand is ITypeOperand))
            {
                var blockLayout = ((ITypeOperand)actualCalleeAccess).GetMemberDataView().BlockMemoryLayout.Block;
                // The classic area size of the callee block decides whether a type-check sequence
                // is emitted; divided by 8 it gives the grant size, e.g. 64 gives 8.
                var typesize = blockLayout.ClassicAreaSize;
                INativeIdent newIdentTypeSize = null;
                //Save simple type size.
                if (typesize != 0)
                {
                    // The slot is created only for a nonzero size; with size zero it stays null
                    // and the check block at the end is skipped, so the null slot is never used.
                    newIdentTypeSize = NewLocalSlot(TypeClass.SimpleType);
                    ExpandedLinkList.AddPStmntEnd(CreateST(newIdentTypeSize));
                }
                //Store NIL ptr to AR2, it will be set to instance if instance is Global
                var newIdentArea = NewLocalSlot(TypeClass.ParBlckPointer);
                // The area slot first receives block pointer 1 through MOVE_NR, before the grant
                // that uses it.
                ExpandedLinkList.AddPStmntEnd(NewPlusStatement(PlusOperator.MOVE_NR, null, new IIdent[] { newIdentArea, NewBlockPointer(1) }));
                // The grant gives the local callee instance pointer an area of the computed size
                // in the DB or instance area, offset by the AR2 offset.
                ExpandedLinkList.AddPStmntEnd(CreateNADDR_GRANT(true, typesize / 8, NewLocalPtrCalleeInst(ParamManager.STLParameterArea.STLAR1q, false), newIdentArea, Area.DBorInstance, NewAR2Offset()));
                //Store in OBDI prt to type
                ExpandedLinkList.AddPStmntEnd(CreateMOVE_NADDR(NewCallPtrOwnInst(ParamManager.STLParameterArea.STLAR1q), NewLocalPtrCalleeInst(ParamManager.STLParameterArea.STLAR1q, false)));
                // The own-instance AR2 pointer and the AR2 offset pointer are both set to NIL
                // after the AR1 pointer was stored.
                ExpandedLinkList.AddPStmntEnd(CreateNADDR_NIL(false, NewCallPtrOwnInst(ParamManager.STLParameterArea.STLAR2q)));
                ExpandedLinkList.AddPStmntEnd(CreateNADDR_NIL(false, NewCallPtrOwnInst(ParamManager.STLParameterArea.STLAR2offsetq)));
                //If simple type size > 0 only a check to see if the converted type is really of FBT 
                if (typesize != 0)
                {
                    //Load ptr passed by user
                    ExpandedLinkList.AddPStmntEnd(NewPlusStatement(PlusOperator.L, null, NewLocalPtrCalleeInst(ParamManager.STLParameterArea.STLAR1q, false)));
                    // The user's pointer is loaded and transferred to AR1 so the compare below can
                    // read through it at offset 0.
                    ExpandedLinkList.AddPStmntEnd(NewPlusStatement(PlusOperator.TAR1));
                    //Verify it is FBT
                    ExpandedLinkList.AddPStmntEnd(this.NewPlusStatement(PlusOperator.CMP, OperationFlag.Undef, null, NewNativeConstant(TypeClass.ImmediateInteger, OperandWidth.DWORD, 9523),
                                                                        NewNativeConstant(TypeClass.ImmediateUnsingedInteger, OperandWidth.WORD, 1),
                                                                        NewNativeConstant(TypeClass.ImmediateUnsingedInteger, OperandWidth.WORD, 10),
                                                                        NewLocalPtrIndirectConstOffset(NewLocalPtrCalleeInst(ParamManager.STLParameterArea.STLAR1q,false),0,false,false,false)));
                    //AND result to skip if not FBT
                    ExpandedLinkList.AddPStmntEnd(CreateLD_BOOL(newIdentTypeSize));
                }
            }

            // DB registers are passed first, then the AR registers, then the call init is
            // expanded, which places the register setup in front of the call.
            this.STLPassDBRegister(actualCalleeAccess is IOperand ? ((IOperand)actualCalleeAccess).Type.TypeClass : plusStatement.Types[0]);

            // AR register passing
            this.STLPassArRegisters(actualCalleeAccess is IOperand ? ((IOperand)actualCalleeAccess).Type.TypeClass : plusStatement.Types[0]);
            // TcsUCCallInit-- need the first form because prepixing to this tcs introduces address registers

            this.ExpandUCCallInit(plusStatement, ((PlanguagesBlockLogic.IBaseStatement)plusStatement).Operands[opIndex].Operand as ITypeOperand);

            // preLast marks the point after which the call init statements end. When the last
            // statement is the UC itself, its predecessor is used instead.
            PlanguagesBlockLogic.PlusStatement lastpst = this.ExpandedLinkList.Last.Value as PlanguagesBlockLogic.PlusStatement;
            LinkedListNode<PlanguagesBlockLogic.IBaseStatement> preLast;
            PlanguagesBlockLogic.IBaseStatement lastStat;
            if ((lastpst != null) && (lastpst.Operation == PlusOperator.UC))
            {
                preLast = this.ExpandedLinkList.Last.Previous;
                lastStat = preLast.Value;
            }
            else
            {
                preLast = this.ExpandedLinkList.Last;
                lastStat = preLast.Value;
            }

            // The marked statement gets a fresh UId if it has none yet.
            if (lastStat.UId == 0)
                lastStat.UId = this.GetNextStatementUID();

            // set back due to aliasing effect of AR1 when passing struct pointers for in or inout parameters
            this.STLPassBackArRegister();

            // After the AR registers are split back, the call frame end closes the expansion of
            // the call.
            this.ExpandCallFrameEnd();

            // The last statement after the frame end receives the original end lifetimes; the cast
            // requires it to be a plus statement.
            var lastStmt = (PlanguagesBlockLogic.IPlusStatement)this.ExpandedLinkList.Last.Value;

            if (lastStmt.UId == 0)
                lastStmt.UId = GetNextStatementUID();

            lastStmt.AddEndLifetime(plusStatement.LifetimeEnds);

            // After the end lifetimes are attached to the last statement, the utility handles them
            // for the original statement.
            PlusExpandUtilities.HandleEndLifetimes(plusStatement.LifetimeEnds);

            // clear call expand operands
            this.ReleaseExpandLocalIdents();
            // The call operands are released here, after the whole call sequence has been emitted.
            this.ReleaseCallGlobalIdents();
            // If statements were appended after preLast, the one directly after it gets a UId when
            // it has none.
            if (this.ExpandedLinkList.Last != preLast)
            {
                // TcsChartDBno moved directly beneath the TcsUCCallInit
                LinkedListNode<PlanguagesBlockLogic.IBaseStatement> lnode = preLast.Next;
                PlanguagesBlockLogic.IBaseStatement value = lnode.Value;
                if (value.UId == 0)
                    value.UId = this.GetNextStatementUID();
            }

            return retVal;
        }

        private void FillParameterDebugInfo(PlanguagesBlockLogic.IPlusStatement newplusStatement, Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo)
        {
            // Without call info or without formal parameters no debug info is produced.
            if (callInfo == null || callInfo.BlockInterfaceInfo.BlockParameterInfos.Count == 0)
            {
                return;
            }

            // Every callback created below uses the compile unit reference id taken from the new
            // statement's UId.
            int debugCompileUnitRefId = this.GetCompileUnitRefId(newplusStatement.UId);

            // The block type comes from the interface's type operand. A PB or SDT type with a
            // global instance DB is treated as DataBlockDI or DataBlockDB, so the FB/FC/OB branch
            // below does not apply to it.
            var typeRef = (ITypeOperand)IdentManager.Get(callInfo.BlockInterfaceInfo.TypeOperandRefId);
            var block_type = typeRef.Type.TypeClass;
            if (block_type == TypeClass.TypePB || block_type == TypeClass.TypeSDT)
            {
                if (null != callInfo.IDB)
                {
                    if (callInfo.IDB.Scope == OperandScope.Global)
                    {
                        if (block_type == TypeClass.TypeSDT)
                        {
                            block_type = TypeClass.DataBlockDB;
                        }
                        else
                        {
                            block_type = TypeClass.DataBlockDI;
                        }
                    }
                }
            }

            // actprmNo is a zero-based counter over the formals while actual parameters are
            // one-based. For example the third formal has actprmNo 2 and asks for actual 3.
            var actprmNo = 0u;

            foreach (var formal in callInfo.BlockInterfaceInfo.BlockParameterInfos)
            {
                IIdent actualAccess = null;
                PlanguagesBlockLogic.IReference actPara = callInfo.GetActPara((int)actprmNo + 1);
                // It stays -1 when the formal has no actual parameter.
                int actualFlUId = -1;

                if (actPara != null)
                {
                    actualAccess = actPara.Operand;
                    actualFlUId = actPara.UId;
                    if (callInfo.ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX && actPara.DebugRequest == PlcLanguages.Compiler.DebugRequestFlags.None)
                    {
                        // Do not generate debug info for the synthetic actual parameters created for DI parameters.
                        ++actprmNo;
                        continue;
                    }
                }

                // Each skip increments actprmNo before continue, so the formal and actual indices
                // stay aligned.
                if (actualAccess is IIndirectDBAccess)
                {
                    ++actprmNo;
                    continue;
                }

                PlanguagesBlockLogic.FormalAccessInfo f = ParamManager.GetFormalInfos(formal);

                PlanguagesBlockLogic.ActualAccessInfo a = ParamManager.GetActualInfos(actualAccess, true);

                if (actualAccess != null)
                {
                    // Slice sequences, instance-of actuals that are not a reference to or deref of
                    // an FBT, and DB_ANY temporaries passed to instance-of formals get no debug
                    // info.
                    if (PlusExpandUtilities.IsSliceSequenceNeeded(actualAccess) ||
                        (a is PlanguagesBlockLogic.ActualInstanceOfAccessInfo && !PlusExpandUtilities.IsAccessRef_ToOrDerefOfFBT(a.Operand))
                        || (a.ActualMatrixType == PlanguagesBlockLogic.ActualParameterType.DB_ANY_Temp && f.FormalMatrixType == PlanguagesBlockLogic.FormalParameterType.Instance_Of))
                    {
                        ++actprmNo;
                        continue;
                    }

                    // Constant block types passed as parameters are skipped as well.
                    if (IsConstantBlockTypePassing(actualAccess))
                    {
                        ++actprmNo;
                        continue;
                    }
                }

                bool needsAccessOrReference = false;
                // A null actual is never checked for array access or reference sequences.
                if (a.ActualMatrixType != PlanguagesBlockLogic.ActualParameterType.ActParaNull)
                {
                    needsAccessOrReference = PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(a.Operand);
                }

                // The copy flags are copied into locals so the branches below can clear them
                // without changing the formal info.
                bool doCopyIn = f.DoCopyIn;
                bool doCopyOut = f.DoCopyOut;
                IIdent actualTcsIdent = null;
                IPlusExpandOperandType tcsOperandType = null;
                // For a REF_TO formal the formal access itself is watched, using the formal's
                // software type.
                if (f.FormalMatrixType == PlanguagesBlockLogic.FormalParameterType.REF_TO)
                {
                    actualTcsIdent = GetFormalAcccess(f);
                    tcsOperandType = Type.FromType(f.SwType);
                }
                else if (f.NativeRange == Location.CALL && f.FormalMatrixType == PlanguagesBlockLogic.FormalParameterType.Typed_Pointer &&
                         a.ActualMatrixType == PlanguagesBlockLogic.ActualParameterType.DB_ANY_Temp)
                {
                    // A typed pointer in the call area receiving a DB_ANY temporary gets no ident,
                    // so no TCS statements are created for it.
                    actualTcsIdent = null;
                }
                else if (block_type == TypeClass.TypeFB || block_type == TypeClass.TypeFC || block_type == TypeClass.TypeOB)
                {
                    // For FB, FC and OB callees a call-area parameter is watched through its
                    // actual. A null actual clears both copy flags, and an unindexed storage
                    // actual leaves the ident null.
                    if (f.NativeRange == Location.CALL) // local parameter
                    {
                        if (a.ActualMatrixType == PlanguagesBlockLogic.ActualParameterType.ActParaNull)
                        {
                            doCopyIn = false;
                            doCopyOut = false;
                        }
                        else if (!(actualAccess is ISimaticStorage && ((ISimaticStorage)actualAccess).HasIndex == HasIndex.HasNoIndex))
                        {
                            actualTcsIdent = GetActualDebugIdent(a);
                            tcsOperandType = SuggestTcsType(GetType(f), a, false);
                        }
                    }
                    else
                    {
                        // Parameters outside the call area are watched through a call slot at the
                        // formal's native range and location.
                        actualTcsIdent = NewCallSlot(f.NativeRange, f.NativeLocation);
                        tcsOperandType = SuggestTcsType(GetType(f), a, true);
                    }
                }
                else if ((f.FormalMatrixType == PlanguagesBlockLogic.FormalParameterType.StructuredInOut ||
                          f.FormalMatrixType == PlanguagesBlockLogic.FormalParameterType.AnyIn_InOut_Out ||
                          f.FormalMatrixType == PlanguagesBlockLogic.FormalParameterType.PointerIn_InOut_Out ||
                          f.FormalMatrixType == PlanguagesBlockLogic.FormalParameterType.Typed_Pointer ||
                          f.FormalMatrixType == PlanguagesBlockLogic.FormalParameterType.Instance_Of) &&
                         !(actualAccess is ISimaticStorage && ((ISimaticStorage)actualAccess).HasIndex == HasIndex.HasNoIndex))
                {
                    // Structured, any, pointer, typed pointer and instance-of formals are watched
                    // through their actual, unless the actual is an unindexed storage.
                    if (a.ActualMatrixType == PlanguagesBlockLogic.ActualParameterType.ActParaNull)
                    {
                        // With no actual, only a structured in-out in the AR1 area, the instance
                        // pointer, is still watched, through the formal's debug ident; any other
                        // null actual clears both copy flags.
                        if (f.FormalMatrixType == PlanguagesBlockLogic.FormalParameterType.StructuredInOut && f.ParameterArea == ParamManager.STLParameterArea.STLAR1q)
                        {
                            // instance pointer.
                            actualTcsIdent = f.FormalDebugIdent;
                            tcsOperandType = SuggestTcsType(GetType(f), a, true);
                        }
                        else
                        {
                            doCopyIn = false;
                            doCopyOut = false;
                        }
                    }
                    else
                    {
                        actualTcsIdent = GetActualDebugIdent(a);
                        tcsOperandType = SuggestTcsType(GetType(f), a, false);
                    }
                }
                else if (f.AccessPointerScope == OperandScope.Simple)
                {
                    // A simple-scope formal gets no ident, so the debug block below creates
                    // nothing for it.
                    actualTcsIdent = null; // No memory location so no transfer info required.
                }
                else if (PlusExpandUtilities.IsStruct(a.Type) && !needsAccessOrReference)
                {
                    // A struct actual that needs no array access or reference sequence is watched
                    // directly through its actual.
                    actualTcsIdent = GetActualDebugIdent(a);
                    tcsOperandType = SuggestTcsType(GetType(f), a, false);
                }
                else
                {
                    // Any remaining formal is read through a local native indirect in the call
                    // area at the formal's offset.
                    actualTcsIdent = IdentManager.IdentFactory.CreateNativeIndirect(OperandScope.Local, f.NativeLocation, Location.CALL, (uint)f.Offset, true, PlusExpandUtilities.IsTypeSafe(f.ParameterArea));
                    tcsOperandType = SuggestTcsType(GetType(f), a, true);
                }

                Boolean isDerefOfFbt = PlusExpandUtilities.IsAccessDerefOfFbt(a.Operand);
                // Debug info is produced only while debugging is enabled and only for formals not
                // yet in m_AlreadyWatchedParameters.
                if (this.DIManager.IsDebuggingEnabled && !m_AlreadyWatchedParameters.Contains(formal))
                {
                    // IsAccessDerefOfFbt(a.Operand) to handle some special cases where derefof of fbt is passed directly to the parameter
                    // Example: Pointer Debug_Instance_Pointer passed to a In_Out parameter with Debug_Instance_Pointer = type of called FB
                    if (isDerefOfFbt || !needsAccessOrReference || (f.DoCopyIn && f.DoCopyOut))
                    {
                        // A null ident from the branches above means there is nothing to watch.
                        if (actualTcsIdent != null)
                        {
                            // The actual's UId is taken with the same one-based index as the
                            // actual parameter.
                            int actUId = callInfo.GetUId((int)actprmNo + 1);
                            IPlusExpandCallback callBack = CallParameterExpandDiCallbackFactory.CreateCallBack(
                                f.Section,
                                debugCompileUnitRefId,
                                actUId,
                                actualFlUId,
                                m_DebugOperandReader,
                                m_DebugInfoCreator,
                                m_CallExpandDiActions);
                            // The callback is pushed only around CreateTCSStatements and popped
                            // right after, so it is on top of the stack only while this
                            // parameter's TCS statements are created.
                            m_ExpandCallbacks.Push(callBack);
                            CreateTCSStatements(tcsOperandType, a, actualTcsIdent, doCopyIn, doCopyOut);
                            m_ExpandCallbacks.Pop();
                        }
                    }
                }

                // The counter also moves on for formals that reach the end without creating
                // statements.
                ++actprmNo;
            }
        }
    }
}
