/*
 * Generates the code that passes symbol information from a calling block to its callees, and
 * expands global, indexed, trigger and indirect DB operands into pointer-based accesses. The
 * symbol-information methods share m_symbolInformation, m_symbolInfoPathPointer and
 * m_isThereAtLeastOnePathPointerCall. InitSymbolInformation must run first, because
 * GenerateSymbolInformation does nothing while the structure is null. IsSymbolInformationNeeded
 * must run before GenerateSymbolInformation for the same call, since it sets the path pointer that
 * call uses. ExpandEntryExitCode adds the link-chain move and the string and parameter
 * initialisation through AddPStmntBegin, and CleanupSymbolInformation drops the shared structure.
 * ExpandGlobal and ExpandIndirectDBAccess usually allocate a local pointer, emit a grant at
 * insertPos and return an indirect access through that pointer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Public.Textual;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.NamedValueTypes.DOLPublic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.ProDiagSv.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.CLogging;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.BlkMemberTypeTree;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed partial class PlusExpand : PlusExpandBase
    {
        #region SymbolInformation

        /// <summary>
        /// Initialize SymbolInformation structure (from IdentManager)
        /// </summary>
        private void InitSymbolInformation(bool initForCall)
        {
            // A second call keeps the existing structure and its temp locals, so the temps are not
            // allocated again and the LStack is not adjusted twice.
            if (m_symbolInformation != null)
            {
                // already initialized from ExpandEntryExitCode()
                return;
            }
            // Without a caller there is no block area or number to record, so no structure is
            // created and every later GenerateSymbolInformation call is a no-op.
            if (this.Caller == null)
            {
                return;
            }

            // Determine if there are any SymbolInformation-Call to generate code
            var isThereSymbolInformationCode = false;

            // When initForCall is true this scan is skipped and the flag stays false. Otherwise
            // every block interface ident is scanned, and the first one with a path request count
            // above zero ends the scan.
            if (!initForCall)
            {
                // Check already here rather late
                var symInfoBlockInterfaceInfos = IdentManager.GetIdentsByType(typeof(IBlockInterfaceInfo), true, IdentSearchMode.All);
                foreach (IBlockInterfaceInfo blockInterfaceInfo in symInfoBlockInterfaceInfos)
                {
                    // Only the path request count is checked here, so plain symbol information
                    // requests alone never lead to the full setup below.
                    if ((blockInterfaceInfo as IBlockInterfaceInfoInternal).GetCurrentNumberOfSymbolInformationPathRequested() > 0)
                    {
                        isThereSymbolInformationCode = true;
                        break;
                    }
                }
            }

            // There are three cases. initForCall true creates a structure flagged false with no
            // temp locals. initForCall false without path requests creates nothing, so
            // m_symbolInformation stays null. Only the remaining case reaches the full setup.
            if (!isThereSymbolInformationCode)
            {
                if (initForCall)
                {
                    m_symbolInformation = new SymbolInformation(this.CompileContext, this.IdentManager, false, InitSymbolInformationSinkWriter());
                }
                return;
            }

            // initialize SymbolInformation structure and LVar only needed if there are calls with symbolInformation or symbolInformationPath 
            this.m_symbolInformation = new SymbolInformation(this.CompileContext, this.IdentManager, true, InitSymbolInformationSinkWriter());

            // create LVar (pointer to SymbolInformation structure)  
            this.m_symbolInformation.SymbolInfoLink = this.NewTempLocal_SymbolInformationLink(ParameterArea.IN);

            // create accumulator (InoutLvar): CallerOffset and OwnSymbols
            this.m_symbolInformation.SymbolInfoLinkData.CallerOffset = this.NewTempLocalOffset(
                TypeClass.DWORD, (int)(this.m_symbolInformation.SymbolInfoLink.AbsOffset + this.m_symbolInformation.SymbolInfoLinkData.OffsetCallerOffset), true);
            // OwnSymbols is an ANY-typed overlay at the link's AbsOffset plus OffsetOwnSymbols.
            // GenerateSymbolInformation writes the area, the caller number and the own-symbol
            // offset into it at OwnSymbols.AbsOffset, +16 and +32.
            this.m_symbolInformation.SymbolInfoLinkData.OwnSymbols = this.NewTempLocalOffset(
                TypeClass.ANY, (int)(this.m_symbolInformation.SymbolInfoLink.AbsOffset + this.m_symbolInformation.SymbolInfoLinkData.OffsetOwnSymbols), true);

            // adjust lstack
            this.IdentManager.ClassicLStackInitSize = this.IdentManager.GetMaxClassicLStack();
            // Both init sizes are taken from the current maxima, which already include the temps
            // created above, and the LStack is then reset to them. A later reset therefore returns
            // above these temps and not below them.
            this.IdentManager.TypeSafeLStackInitSize = this.IdentManager.GetMaxTypeSafeLStack();
            this.IdentManager.ResetLStackToInit();
        }

        /// <summary>
        /// Offers a default sink to an external command. The default sink writes into the immediate
        /// long table in the target byte order. If the command returns no sink, the default one is
        /// used.
        /// </summary>
        private ISymbolInformationSink InitSymbolInformationSinkWriter()
        {
            SymbolInformationIltSink defaultWriter = new SymbolInformationIltSink(this.m_ImmediateLongTable, IsTargetLittleEndian());
            ISymbolInformationSink writer = GetSymbolInformationSink(defaultWriter);
            return writer ?? defaultWriter;
        }

        /// <summary>
        /// Runs a common command from the working context's command processor. It passes the
        /// default sink, the project name, the block name and the PLC name as the command objects.
        /// </summary>
        private ISymbolInformationSink GetSymbolInformationSink(ISymbolInformationSink symbolInformationSink)
        {
            // try to load commonCommand
            ICommandProcessor commandProc = WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(((IBaseIdentManagerInternal)IdentManager).WorkingContext);
            ICommand command = commandProc.CreateCommand("IECPL.BlockLogic.SymbolInformation");
            command.CommandObjects = new List<object>() { symbolInformationSink, BlockUtilities.GetProjectName(m_block), m_block.Name, m_block.PLC.Name };
            var result = commandProc.Execute(command);
            // The as-cast turns any return value that is not an ISymbolInformationSink, including
            // null, into null, and InitSymbolInformationSinkWriter then falls back to its default
            // writer.
            return result.CommandResult.ReturnValue as ISymbolInformationSink;
        }

        /// <summary>
        /// Ends the link temp's lifetime at the last added statement when both exist. The structure
        /// is always cleared, so the next InitSymbolInformation call rebuilds it instead of
        /// returning early.
        /// </summary>
        private void CleanupSymbolInformation()
        {
            if (m_symbolInformation != null && m_symbolInformation.SymbolInfoLink != null)
            {
                // When no statement has been added yet, no lifetime end is recorded, but the
                // structure is still dropped.
                if (LastAddedStatement != null)
                {
                    LastAddedStatement.AddEndLifetime(m_symbolInformation.SymbolInfoLink);
                }
            }
            this.m_symbolInformation = null;
        }

        /// <summary>
        /// Reads both request values from the callee's interface and returns true when either one
        /// is nonzero. Both outputs are zeroed first, and the path pointer is reset to -1, so a
        /// previous call's pointer never carries over into GenerateSymbolInformation.
        /// </summary>
        private bool IsSymbolInformationNeeded(ICallInfo callInfo, out ushort symbolInfoReqValue, out uint symbolInfoPathValue)
        {
            this.m_symbolInfoPathPointer = -1;
            symbolInfoReqValue = 0;
            symbolInfoPathValue = 0;

            IBlockInterfaceInfo blockInterfaceInfo = callInfo.BlockInterfaceInfo;
            IBlockInterfaceInfoInternal blockInterfaceInfoInternal = blockInterfaceInfo as IBlockInterfaceInfoInternal;
            // An interface without the internal interface yields false with both values zero.
            if (blockInterfaceInfoInternal == null)
            {
                return false;
            }

            //2147483647 == 7fffffff
            symbolInfoReqValue = blockInterfaceInfoInternal.GetSymbolInformationRequested();
            // A requested value above 0x7fff counts as not requested. For example, 0x8000 becomes
            // 0, while 0x7fff is kept.
            if (symbolInfoReqValue > 0x7fff)
            {
                symbolInfoReqValue = 0;
            }
            symbolInfoPathValue = blockInterfaceInfoInternal.GetCurrentNumberOfSymbolInformationPathRequested();
            // The path count is clamped the same way. Anything above Int32.MaxValue, such as
            // 0x80000000, becomes 0, so later int casts stay non-negative.
            if (symbolInfoPathValue > Int32.MaxValue)
            {
                symbolInfoPathValue = 0;
            }

            if (symbolInfoReqValue == 0 && symbolInfoPathValue == 0)
            {
                return false;
            }
            // Only path requests record the path pointer and set the flag that ExpandEntryExitCode
            // checks before building the link chain. A call with only symbolInfoReqValue set
            // returns true with the pointer still -1.
            if (symbolInfoPathValue > 0)
            {
                this.m_symbolInfoPathPointer = blockInterfaceInfoInternal.GetSymbolInfoPathPointer();
                m_isThereAtLeastOnePathPointerCall = true;
            }
            return true;
        }

        /// <summary>
        /// FillSymbolInformation reports the caller's own-symbol offset and size. Statements are
        /// then appended to the end of the expanded list for each valid pointer: the callee's
        /// link-busy pointer and/or the path pointer.
        /// </summary>
        private void GenerateSymbolInformation(IPlusStatement plusStatement, ushort symbolInfoReqValue, uint symbolInfoPathValue)
        {
            if (m_symbolInformation == null)
            {
                return;
            }

            UInt32 ownSymbolOffset;
            UInt32 ownSymbolSize;

            // The area is derived from the caller's block type. It serves both as the granted area
            // and as the byte stored at the start of OwnSymbols.
            Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area area = PlusExpandUtilities.BlockTypeToMC7PlusArea(this.Caller.Blocktype, true);

            if (m_symbolInformation.FillSymbolInformation(plusStatement.CallInfo, area, (ushort)(Caller.Number), IsTargetLittleEndian(),
                symbolInfoReqValue, symbolInfoPathValue, out ownSymbolOffset, out ownSymbolSize))
            {
                int symbolInfoLinkBusyIndirectPointer = ((IBlockInterfaceInfoInternal)plusStatement.CallInfo.BlockInterfaceInfo).GetSymbolInfoPointer();
                // FillSymbolInformation has succeeded, so at least one target must exist. Neither
                // the callee's symbol info pointer nor the path pointer from
                // IsSymbolInformationNeeded being valid is treated as an expansion error.
                if (symbolInfoLinkBusyIndirectPointer < 0 && this.m_symbolInfoPathPointer < 0)
                {
                    throw new PlusExpandException("both Symbolinformation Pointer and SymbolInformation Path Pointer are invalid");
                }

                // Grants the callee's pointer, with isWrite false, ownSymbolSize bytes of the
                // caller's own-symbol area starting at ownSymbolOffset. Its type is then set to
                // the given constant with width 32.
                if (symbolInfoLinkBusyIndirectPointer >= 0)
                {
                    INativeIdent pointerToSymbolInfoLinkBusy = NewCallPointer(symbolInfoLinkBusyIndirectPointer);
                    this.ExpandedLinkList.AddPStmntEnd(CreateNADDR_DIRECT_GRANT(false, (int)ownSymbolSize, pointerToSymbolInfoLinkBusy, NewAreaAccess(area, ownSymbolOffset, ownSymbolSize)));
                    this.ExpandedLinkList.AddPStmntEnd(CreateSET_TYPE(
                        pointerToSymbolInfoLinkBusy,
                        34079630, // NS_IPE_LINK_BUSY,
                         32));
                }

                // Fills the OwnSymbols record: a byte for the area, an INT for the caller number
                // and a DWORD for the own-symbol offset. The path pointer is then granted 12 bytes
                // starting at the CallerOffset accumulator and typed with the second constant.
                if (this.m_symbolInfoPathPointer >= 0)
                {
                    this.ExpandedLinkList.AddPStmntEnd(CreateMOVE(TypeClass.BYTE, NewTempLocalOffset(TypeClass.BYTE, (int)(this.m_symbolInformation.SymbolInfoLinkData.OwnSymbols.AbsOffset), true),
                        NewNativeConstant(TypeClass.BYTE, OperandWidth.BYTE, (int)area)));
                    this.ExpandedLinkList.AddPStmntEnd(CreateMOVE(TypeClass.INT, NewTempLocalOffset(TypeClass.INT, (int)(this.m_symbolInformation.SymbolInfoLinkData.OwnSymbols.AbsOffset + 16), true),
                        NewNativeConstant(TypeClass.INT, OperandWidth.INT, (Int32)(Caller.Number))));
                    this.ExpandedLinkList.AddPStmntEnd(CreateMOVE(TypeClass.DWORD, NewTempLocalOffset(TypeClass.DWORD, (int)(this.m_symbolInformation.SymbolInfoLinkData.OwnSymbols.AbsOffset + 32), true),
                        NewNativeConstant(TypeClass.DWORD, OperandWidth.DWORD, ownSymbolOffset)));

                    INativeIdent pointerToSymbolInfoPathBusy = NewCallPointer(this.m_symbolInfoPathPointer);
                    this.ExpandedLinkList.AddPStmntEnd(CreateNADDR_DIRECT_GRANT(false, 12, pointerToSymbolInfoPathBusy, this.m_symbolInformation.SymbolInfoLinkData.CallerOffset));
                    this.ExpandedLinkList.AddPStmntEnd(CreateSET_TYPE(
                            pointerToSymbolInfoPathBusy,
                            34079633   //NS_IPE_LINK_BUSY_WITH_CALLER_OFFSET
                            , 32));
                }
            }

        }

        /// <summary>
        /// The byte order comes from the PLC's target attributes. The same flag feeds both the
        /// default sink and FillSymbolInformation, so both write the same byte order.
        /// </summary>
        private bool IsTargetLittleEndian()
        {
            return m_block.PLC.MDD.TisAttributes.LittleEndian;
        }
        #endregion // SymbolInformation

        // #554803  If setting breakpoint(without restart, closing block is enough) to a call or symbol info path block, it won't halt.
        private bool ExpandEntryExitCode()
        {
            // Without a caller nothing is prepended and success is reported. Every path through
            // this method returns true unless it throws.
            if (this.Caller == null)
            {
                return true;
            }

            IBLBlockInterface callerBlockInterface = this.Caller.BlockInterface;
            if (callerBlockInterface == null)
            {
                // A caller without a block interface stops the expansion with an exception.
                throw new PlusExpandException("Every block has to have a interface.");
            }

            IPlusCodeBlock callerPlusCodeBlock = this.Caller as IPlusCodeBlock;
            // A caller that is not a plus code block counts as zero path requests. A missing
            // memory layout gives the path pointer -1.
            int symbolInformationPathRequested = callerPlusCodeBlock == null ? 0 : callerPlusCodeBlock.SymbolInformationPathRequested;

            IBlockMemoryLayout blockMemoryLayout = callerBlockInterface.BlockMemoryLayout;
            int callerSymbolInfoPathPointer = blockMemoryLayout == null ? (-1) : blockMemoryLayout.SymbolInfoPathPointer;

            // The link chain needs a structure, at least one call that used a path pointer, a path
            // request on the caller itself, and a caller that is not a DB.
            if (this.m_symbolInformation != null && this.m_isThereAtLeastOnePathPointerCall
                && symbolInformationPathRequested > 0 && this.Caller.Blocktype != BlockClass.DB)
            {
                // SymbolInformation
                // entries already added after all callStatements
                this.CreateSymbolInformationLinkChain(callerSymbolInfoPathPointer);
            }

            // This push pairs with the Pop at the end, so the string and parameter initialisation
            // statements are created with 0 on top of ContextUIds.
            ContextUIds.Push(0);

            StringInitializer initString = new StringInitializer(Caller);
            initString.InitTempStrings();

            // These initialisation statements go through AddPStmntBegin, unlike the AddPStmntEnd
            // used by GenerateSymbolInformation for the per-call statements.
            foreach (IBaseStatement statement in initString.Statements)
            {
                ExpandedLinkList.AddPStmntBegin(statement);
            }

            ParameterInitializer parameterInit = new ParameterInitializer(LanguageLevel, IdentManager);
            parameterInit.Initialize(Caller);
            // Penalty bytes reported by the parameter initialiser are added to the running total,
            // and its statements are then added at the beginning as well.
            PenaltyBytes += (int)parameterInit.PenaltyBytes;
            foreach (IBaseStatement statement in parameterInit.Statements)
            {
                ExpandedLinkList.AddPStmntBegin(statement);
            }

            ContextUIds.Pop();
            return true;
        }//ExpandEntryExitCode

        #region SymbolInformation

        /// <summary>
        /// Moves the offset of the caller's own path pointer into the CallerOffset accumulator. The
        /// 12-byte region granted to each callee in GenerateSymbolInformation therefore starts with
        /// the value the caller received.
        /// </summary>
        private void CreateSymbolInformationLinkChain(int pathPointerNumber)
        {
            INativeIdent pointerToCallerBusyIndirect = NewBlockPointer(pathPointerNumber);
            this.ExpandedLinkList.AddPStmntBegin(CreateMOVE_OFFSET(
                NewTempLocalOffset(TypeClass.DWORD, (int)this.m_symbolInformation.SymbolInfoLinkData.CallerOffset.AbsOffset, true),
                pointerToCallerBusyIndirect));
        }

        #endregion SymbolInformation

        /// <summary>
        /// Picks one branch by operand kind. Most branches allocate a local pointer (the
        /// copy-in/out variant when usePtrCopyInOut), add a grant at insertPos and return an access
        /// through that pointer. When no branch sets an operand, the original operand is returned.
        /// </summary>
        private IIdent ExpandGlobal(bool isWrite, bool checksGrantSize, bool isGrantToParent, bool isTcs,
            ActualAccessInfo actualParameter, InsertPos insertPos, bool usePtrCopyInOut, bool doTransformIndirectAccess = false, bool dereference = true)
        {
            IIdent operand = null;
            IIdent opOperand;

            // String characters outside TCS, and IEC timers, are widened to their parent storage,
            // and the actual infos are read again so later sizes and offsets refer to the whole
            // parent.
            if ((actualParameter.IsStringChar && !isTcs) || actualParameter.IsIECTIMER)
            {
                opOperand = IdentManager.IdentFactory.GetTempParentIdent(actualParameter.Operand as ISimaticStorage);
                actualParameter = ParamManager.GetActualInfos(opOperand, true);
            }
            opOperand = actualParameter.Operand;

            #region OperandType = ISimpleAccess
            // The branches are tried in a fixed order: variable index, transform, DI range, grant
            // to parent for field access, size check. A simple access that matches none of them is
            // returned unchanged by the fallback at the end.
            if (opOperand is ISimpleAccess)
            {
                ISimpleAccess simpleAccess = actualParameter.Operand as ISimpleAccess;
                if (simpleAccess.IsVariableIndexedAccess())
                {
                    // access is something like a[b] or a.tarray3[i].x where an element of an array is addressed
                    ActualVariableIndexAccessInfo actualVariableIndexAccessInfo = actualParameter as ActualVariableIndexAccessInfo;
                    operand = CreateVarIndexAccess(isWrite, actualVariableIndexAccessInfo, insertPos, usePtrCopyInOut, isGrantToParent, dereference, checksGrantSize);
                }
                else if (doTransformIndirectAccess)
                {
                    // The transform grant is always for writing. It covers the access size rounded
                    // up to bytes, and the pointer itself, not an indirect access, is returned.
                    INativeIdent ptr = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                    AddPStmnt(CreateNADDR_DIRECT_GRANT(true, PlusExpandUtilities.CalcSizeInBytes(actualParameter.SizeInBitsActual), ptr, opOperand), insertPos);
                    operand = ptr;
                }
                else if (simpleAccess.Range == OperandRange.DI || simpleAccess.Range == OperandRange.DIX)
                {
                    // access is a DI range, probably something like a.tarray3[#i].x 
                    operand = NewNativePointerIndirectForSimple(actualParameter);
                }
                else if (isGrantToParent && PlusExpandUtilities.IsFieldAccess(simpleAccess))
                {
                    INativeIdent ptr = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                    int parentOffset = (int)simpleAccess.GetParentOffset(this.IdentManager);
                    // The grant reaches from the parameter's offset to the end of the parent. For
                    // example, a parent at offset 0 with size 64 and a parameter at 16 gives 48.
                    // That differs from a BitSize of 16, so a new access is created at offset 16.
                    int parentSizeMinusOffset = parentOffset + simpleAccess.GetParentSize() - actualParameter.GetOffset();
                    // An access that already starts at the parameter offset and reaches exactly to
                    // the parent's end is reused instead of a new one being created.
                    if (parentSizeMinusOffset != simpleAccess.BitSize || actualParameter.GetOffset() != simpleAccess.AbsOffset)
                    {
                        operand = this.IdentManager.IdentFactory.CreateSimpleAccess(null, simpleAccess.Range, (uint)actualParameter.GetOffset(),
                            simpleAccess.ParentOperandType, simpleAccess.SimAccModifier, false);
                    }
                    else
                    {
                        operand = actualParameter.Operand;
                    }
                    parentSizeMinusOffset = BitSizeToByteSize(parentSizeMinusOffset);
                    AddPStmnt(CreateNADDR_DIRECT_GRANT(isWrite, parentSizeMinusOffset, ptr, operand), insertPos);
                    // Offset 0 is used because the granted pointer already points at the
                    // parameter's own offset.
                    operand = NewPtrIndirectAccess(ptr, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), 0, actualParameter.IsByteBool);
                }
                else if (checksGrantSize)
                {
                    INativeIdent ptr = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                    // With a size check, only the parameter's actual byte size is granted over the
                    // original operand.
                    Int32 byteSize = actualParameter.SizeInBytesActual;
                    operand = actualParameter.Operand;
                    AddPStmnt(CreateNADDR_DIRECT_GRANT(isWrite, byteSize, ptr, operand), insertPos);
                    operand = NewPtrIndirectAccess(ptr, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), 0, actualParameter.IsByteBool);
                }
            }//end if (opOperand is ISimpleAccess)
            #endregion ISimpleAccess

            #region OperandType != ISimpleAccess
            else if (opOperand is IIndirectDBAccess)
            {
                // The indirect DB pointer is resolved here with isWrite false and the default
                // grant size check.
                operand = ExpandIndirectDBAccess(false, actualParameter, usePtrCopyInOut, insertPos, dereference);
            }//end if opOperand is IIndirectDBAccess
            else if (opOperand is ITriggerGlobalBytes)
            {
                ITriggerGlobalBytes triggerGlobalBytes = opOperand as ITriggerGlobalBytes;
                INativeIdent ptr = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();

                // The trigger area is granted by its bit size converted to bytes. The resulting
                // access is not type safe and carries the trigger's own Offset.
                int byteSize = BitSizeToByteSize((int)triggerGlobalBytes.BitSize);
                AddPStmnt(CreateNADDR_DIRECT_GRANT(isWrite, byteSize, ptr, opOperand), insertPos);
                operand = NewPtrIndirectAccess(ptr, false, (int)triggerGlobalBytes.Offset, false);
            }//if (opOperand is ITriggerGlobalBytes)
            else if (actualParameter.Operand.IsVariableIndexedAccess())
            {
                ActualVariableIndexAccessInfo actualVariableIndexAccessInfo = actualParameter as ActualVariableIndexAccessInfo;

                // A transform forces a non-dereferenced, size-checked access, overriding the
                // caller's dereference and checksGrantSize values.
                if (doTransformIndirectAccess)
                {
                    dereference = false;
                    checksGrantSize = true;
                }

                operand = CreateVarIndexAccess(isWrite, actualVariableIndexAccessInfo, insertPos, usePtrCopyInOut, isGrantToParent, dereference, checksGrantSize);
            }
            else
            {
                if (!checksGrantSize)
                {
                    // Copy-in and copy-out positions without a size check or grant to parent use a
                    // DB temp grant in the copy-in list. The method then returns early, and the
                    // pointer setup below is skipped.
                    if (!isGrantToParent && (insertPos == InsertPos.CopyIn || insertPos == InsertPos.CopyOut))
                    {
                        ExpandedLinkList.AddPStmntCopyIn(CreateDB_Temp_NADDR_DIRECT_GRANT(isWrite, actualParameter.AreaGrantLenFromOffset, true, actualParameter, out operand, false, true));
                        return operand ?? actualParameter.Operand;
                    }
                }

                IIdent opGlobalAccess = null;
                // A bare DB becomes a global access from offset 0 whose length is the offset plus
                // the size in bits. For example, offset 32 with 4 bytes gives 32 + 32 = 64 bits.
                if (opOperand is IDBBlock)
                {
                    IDBBlock ptrDb = (IDBBlock)opOperand;

                    // fbd pullout for db.a := ptr^.x;
                    opGlobalAccess = this.IdentManager.IdentFactory.CreateGlobalAccess(ptrDb.Number, 0, (uint)(actualParameter.GetOffset() + actualParameter.SizeInBytesActual * 8),
                        actualParameter.ParameterArea, actualParameter.Type, AccessModifier.NONE, false);
                }
                else if (opOperand is IGlobalAccess)
                {
                    IGlobalAccess globalAccess = actualParameter.Operand as IGlobalAccess;

                    if (isGrantToParent)
                    {
                        int parentOffset = (int)globalAccess.GetParentOffset(IdentManager);
                        // This is the same parent-span rule as in the simple-access branch: a new
                        // global access from the parameter offset to the parent's end, unless the
                        // existing one already matches exactly.
                        UInt32 globalAccessOffsetMinusSize = (UInt32)(parentOffset + globalAccess.GetParentSize() - actualParameter.GetOffset());
                        if (globalAccessOffsetMinusSize != globalAccess.BitSize || actualParameter.GetOffset() != globalAccess.AbsOffset)
                        {
                            opGlobalAccess = this.IdentManager.IdentFactory.CreateGlobalAccess(globalAccess.DBNumber, (uint)actualParameter.GetOffset(),
                                (uint)(parentOffset + globalAccess.GetParentSize() - actualParameter.GetOffset()), actualParameter.ParameterArea,
                                globalAccess.ParentOperandType, AccessModifier.NONE, globalAccess.IsByteBool);
                        }
                        else
                        {
                            opGlobalAccess = globalAccess;
                        }
                    }
                    else
                    {
                        opGlobalAccess = globalAccess;
                    }
                }
                else
                {
                    // Only DB blocks and global accesses reach the pointer setup below; any other
                    // operand kind is an error.
                    throw new PlusExpandException("Access is not handled.");
                }

                INativeIdent ptr = usePtrCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
                int byteSize = 0;
                int dbNumberTempGlobal = -1;
                ParameterArea paramAreaTempGlobal = actualParameter.ParameterArea;
                // There are three ways to size the grant. A transform uses the access size. A
                // plain grant covers from the DB start through offset plus AreaGrantLenFromOffset.
                // Otherwise the size is the fixed total offset plus the access size, so 80 + 16
                // bits gives 96, or 12 bytes.
                if (doTransformIndirectAccess)
                {
                    byteSize = PlusExpandUtilities.CalcSizeInBytes(actualParameter.SizeInBitsActual);
                }
                else if (!isGrantToParent && !checksGrantSize)
                {
                    byteSize = PlusExpandUtilities.CalcSizeInBytes(actualParameter.AreaGrantLenFromOffset + actualParameter.GetOffset());
                }
                else
                {
                    int accessSizeInBits = 0;
                    // Classic char or byte arrays are sized by their whole array, and a size of -1
                    // means none could be determined.
                    if (PlusExpandUtilities.isClassicCharOrByteArray(actualParameter))
                    {
                        accessSizeInBits = PlusExpandUtilities.GetClassicCharOrByteArraySizeInBits((ISimaticStorage)opGlobalAccess);

                        if (accessSizeInBits == -1)
                        {
                            throw new PlusExpandException("no valid access size available");
                        }
                    }
                    else if (((IGlobalAccess)opGlobalAccess).AccessModifier != AccessModifier.NONE)
                    {
                        // With an access modifier, the modified variable size is given in bytes
                        // and is converted to bits here.
                        accessSizeInBits = actualParameter.GetModifiedVariableSize() * 8;
                    }
                    else
                    {
                        accessSizeInBits = (int)((IGlobalAccess)opGlobalAccess).BitSize;
                    }
                    byteSize = (int)((long)PlusExpandStaticUtilities.GetFixedTotalOffset((IGlobalAccess)opGlobalAccess) + accessSizeInBits);
                    byteSize = BitSizeToByteSize(byteSize);
                }
                dbNumberTempGlobal = ((IGlobalAccess)opGlobalAccess).DBNumber;
                if (doTransformIndirectAccess)
                {
                    // For a transform the DB temp starts at the parameter offset, and the granted
                    // pointer itself is the result.
                    AddPStmnt(CreateNADDR_DIRECT_GRANT(true, byteSize, ptr, NewTempGlobal(dbNumberTempGlobal, paramAreaTempGlobal, actualParameter.GetOffset())), insertPos);
                    operand = ptr;
                }
                else
                {
                    // Otherwise the grant starts at DB offset 0, and the parameter offset is
                    // applied in the indirect access instead. A TCS access to a bare DB uses
                    // offset 0.
                    AddPStmnt(CreateNADDR_DIRECT_GRANT(isWrite, byteSize, ptr, NewTempGlobal(dbNumberTempGlobal, paramAreaTempGlobal, 0)), insertPos);

                    // check if the global access is just a db, in this case do not add the offset
                    int offset = (isTcs && opOperand is IDBBlock) ? 0 : actualParameter.GetOffset();
                    operand = NewPtrIndirectAccess(ptr, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), offset, actualParameter.IsByteBool);
                }

                // copy isByteBool flag from globalAccess to IndirectAccess
                ISimaticStorage opGlobalAccessSimaticStorage = opGlobalAccess as ISimaticStorage;
                // Copying IsByteBool only happens when the global access is simatic storage and
                // the result is a native indirect, so the DB-temp and transform results keep their
                // own flag.
                INativeIndirect operandAsNativeIndirect = operand as INativeIndirect;
                if (opGlobalAccessSimaticStorage != null && operandAsNativeIndirect != null)
                {
                    operandAsNativeIndirect.IsByteBool = opGlobalAccessSimaticStorage.IsByteBool;
                }
            }
            #endregion OperandType != ISimpleAccess
            // Branches that set nothing, such as a simple access matching no case, return the
            // original operand.
            if (operand == null)
            {
                operand = actualParameter.Operand;
            }

            return operand;
        }//Expand Global

        /// <summary>
        /// Resolves the interface ident behind the indirect DB access. A DB-ANY local pointer is
        /// reused at its native location. Any other pointer is expanded as a parameter and then
        /// loaded into a new local pointer with area P and offset 0.
        /// </summary>
        private IIdent ExpandIndirectDBAccess(bool isWrite, ActualAccessInfo actualParameter,
            bool usePtrCopyInOut, InsertPos insertPos, bool dereference, bool checkGrantSize = false)
        {
            INativeIdent ptr = null;
            IIndirectDBAccess operand = actualParameter.Operand as IIndirectDBAccess;
            ActualAccessInfo pointerToStructInfos = ParamManager.GetActualInfos(operand.GetInterfaceAccessIdent(), true);

            if (PlusExpandUtilities.IsDBAnyLocalPointer(pointerToStructInfos.Operand as IInterfaceAccess))
            {
                ptr = NewLocalPointer(pointerToStructInfos.NativeLocation);
            }
            else
            {
                if (usePtrCopyInOut)
                {
                    ptr = NewLocalPointerCopyInOut();
                }
                else
                {
                    ptr = NewLocalPointer();
                }

                IIdent convertedPointer = ExpandParameter(pointerToStructInfos, false, isWrite, false, insertPos, usePtrCopyInOut, checkGrantSize,
                    false, false, dereference);

                // When parameter expansion yields nothing, the unexpanded pointer operand is
                // loaded instead.
                if (convertedPointer == null)
                {
                    convertedPointer = pointerToStructInfos.Operand;
                }

                AddPStmnt(CreateNADDR(ptr, convertedPointer, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area.P, NewNativeConstant(TypeClass.DWORD, OperandWidth.DWORD, 0)), insertPos);
            }

            // Returns a constant-offset access through the pointer at the parameter's offset, not
            // type safe, whichever branch produced the pointer.
            return NewLocalPtrIndirectConstOffset(ptr, actualParameter.GetOffset(), false, false, false);
        }//ExpandIndirectDBAccess
    }
}
