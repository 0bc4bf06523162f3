/*
 * Private helpers of the partial PlusExpand class that emit low-level plus statements for
 * reference and pointer work: dereferencing dynamic arrays, copying a reference with a nil check,
 * storing a member through a temporary descriptor, and walking a chain of dereferences. Most
 * helpers append statements at the given InsertPos through AddPStmnt, while DerefRefAccess appends
 * its ADDOFF steps to the end of ExpandedLinkList. StoreToGlobal and StoreDrefToDIoArray carve
 * several typed slots out of one BUBY temporary at fixed byte offsets, so those slots overlap one
 * buffer whose start is the ULINT slot. Small nested types wrap an operand's type and bit size,
 * map a statement UId and operand number to a MOVE statement's UId, pair a value with two ids, and
 * hold width and error code constants.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOLComposite.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.Types;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.FlInst;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.FlInst;
using Siemens.Welrator.Lang.Toolbox.DotNet.Collections;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.CodeGenPlus.Impl.Symbols;
using Siemens.Welrator.Lang.BlockHandling.DOL.DomainBL;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.CodeGenPlus.Impl.MC7plus;
using Siemens.Welrator.Lang.BlockHandling.Backing;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Common.Interface.Diagnostics;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public sealed partial class PlusExpand : PlusExpandBase
    {

        #region Private utilities
        /// <summary>
        /// Operand type wrapper that pairs a software type with a bit size; the private constructor
        /// means instances come only from the two factories, which set BitSize.
        /// </summary>
        private sealed class Type : IPlusExpandOperandType
        {
            /// <summary>
            /// Software type whose Rid and TypeClass the Rid and OperandType properties expose.
            /// </summary>
            private readonly Lang.Types.DOLExternal.TypeSystem.ISplSwType m_OperandSoftwareType;

            private Type(Lang.Types.DOLExternal.TypeSystem.ISplSwType type)
            {
                m_OperandSoftwareType = type;
            }

            /// <summary>
            /// Derives BitSize from the type's TypeClass through TypeToBitsize, for types whose
            /// size follows from their class alone.
            /// </summary>
            public static Type FromType(Lang.Types.DOLExternal.TypeSystem.ISplSwType type)
            {
                return new Type(type)
                {
                    BitSize = type.TypeClass.TypeToBitsize()
                };
            }

            /// <summary>
            /// Uses the given bitSize as it stands instead of deriving it from the TypeClass.
            /// </summary>
            public static Type FromTypeAndSize(Lang.Types.DOLExternal.TypeSystem.ISplSwType type, uint bitSize)
            {
                return new Type(type)
                {
                    BitSize = bitSize
                };
            }

            /// <summary>
            /// Builds a new RId2 from the wrapped type's Rid on every read; nothing is cached.
            /// </summary>
            public Lang.Types.DOLExternal.RuntimeId.RId2 Rid
            {
                get { return new Lang.Types.DOLExternal.RuntimeId.RId2(m_OperandSoftwareType.Rid); }
            }
            public Lang.Types.DOLExternal.TypeSystem.TypeClass OperandType
            {
                get { return m_OperandSoftwareType.TypeClass; }
            }
            /// <summary>
            /// Written only by the object initializers in FromType and FromTypeAndSize.
            /// </summary>
            public uint BitSize { get; private set; }
        }

        /// <summary>
        /// Moves the address that srcIdent points to into destIdent, then generates and sets the
        /// dynamic array bounds for the same pair, both at insertPos and in that order.
        /// </summary>
        private void DRefDynArray(INativeIdent destIdent, INativeIdent srcIdent, InsertPos insertPos)
        {
            AddPStmnt(CreateMOVE_NADDR(destIdent, NewPtrIndirectAccess(srcIdent, true))
                , insertPos);

            GenerateAndSetDynamicArrayBounds(destIdent, srcIdent, insertPos);
        }

        /// <summary>
        /// With isInOut true the address read through refInOut goes into destIdent itself;
        /// otherwise it goes into the pointer reached through destIdent. Either way, the area check
        /// and the NADDR_NIL that follow act on destAddrPointer.
        /// </summary>
        private void RefToRefInOutFb2AndCRefToLocalIRef(INativeIdent destIdent
            , INativeIdent refInOut
            , InsertPos insertPos
            , bool isInOut = false)
        {
            // Holds the result present right after the address move, so it can be restored at the
            // end.
            IIdent temp_cond =
                NewLocalSlot(Lang.Types.DOLExternal.TypeSystem.TypeClass.BOOL);

            // Receives the area byte of destAddrPointer for the comparison against zero.
            IIdent compPointer =
                NewLocalSlot(Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE);
            
            INativeIdent destAddrPointer =
                NewPtrIndirectAccess(destIdent, true);

            AddPStmnt(CreateMOVE_NADDR(isInOut ? destIdent : destAddrPointer, NewPtrIndirectAccess(refInOut, true))
                      , insertPos);

            // Saves the current result before the area compare replaces it.
            AddPStmnt(CreateST(temp_cond)
                      , insertPos);

            AddPStmnt(CreateMOVE_AREA(compPointer, destAddrPointer)
                      , insertPos);

            // Compares the copied area byte, read as USINT, for not equal against the constant 0.
            AddPStmnt(CreateLD_COMP(PlcLanguages.PLInterface.Condition.NE
                                    , Lang.Types.DOLExternal.TypeSystem.TypeClass.USINT
                                    , compPointer
                                    , NewNativeConstant(Lang.Types.DOLExternal.TypeSystem.TypeClass.USINT
                                                        , OperandWidth.BYTE
                                                        , 0)
                                )
                      , insertPos);

            // Emitted after the comparison, at the same insertPos, on destAddrPointer.
            AddPStmnt(CreateNADDR_NIL(true, destAddrPointer)
                      , insertPos);

            // Reloads temp_cond, so the value left for following statements is the one saved after
            // the address move, not the comparison result.
            AddPStmnt(CreateLD_BOOL(temp_cond)
                      , insertPos);
        }

        /// <summary>
        /// Builds a descriptor inside one BUBY temporary (callee list index, member offset, area
        /// and optional array bounds) and then block-moves it to the place destIdent points to. If
        /// originalMoveStmtUid is not -1, the final move takes that UId.
        /// </summary>
        private void StoreToGlobal(INativeIdent destIdent
            , IIdent srcIdent
            , IMember srcMember
            , InsertPos insertPos
            , bool hasDynamicBounds
            , int originalMoveStmtUid = -1)
        {
            // All slots below are views at fixed byte offsets from this temporary's AbsOffset, so
            // they share one buffer starting at temp_moduleTypeSlot (offset 0), which the final
            // MOVE_BLOCK copies from.
            IInterfaceAccess temp_ia2 = NewTempLocal(BlockInterface.DOLExternal.ParameterArea.Undefined, TypeClass.BUBY);

            IIdent temp_destOffsetLocal =
                NewTempLocalOffset(TypeClass.UDINT, (int)temp_ia2.AbsOffset + 12, true);

            IIdent temp_area =
                NewTempLocalOffset(TypeClass.BYTE, (int)temp_ia2.AbsOffset + 8, true);

            IIdent temp_block =
                NewTempLocalOffset(TypeClass.DWORD, (int)temp_ia2.AbsOffset + 16, true);

            IIdent temp_calleeIndexSlot
                = NewTempLocalOffset(TypeClass.BYTE, (int)temp_ia2.AbsOffset + 68, true);

            IIdent temp_tempByteValue =
                NewTempLocalOffset(TypeClass.BYTE, (int)temp_ia2.AbsOffset + 9, true);

            IIdent temp_tempBlockLocation =
                NewTempLocalOffset(TypeClass.UINT, (int)temp_ia2.AbsOffset + 10, true);

            IIdent temp_moduleTypeSlot =
                NewTempLocalOffset(TypeClass.ULINT, (int)temp_ia2.AbsOffset, true);

            // The target area follows from the source member's operand type, mapped first to a
            // block type and then to an area.
            Area destArea = PlusExpandUtilities.BlockTypeToMC7PlusArea(BlockUtilities.OperandTypeToBlockType(srcMember.TypeData.OperandType), true);

            // Looked up with the member's current RId; throws when no index exists, so nothing
            // further is emitted in that case.
            int calleeListIndex = GetCalleeListIndex(srcIdent, (uint)srcMember.TypeData.GetCurrentRId());

            // Fills the callee index, byte, block location and module type slots from the constant
            // callee list index.
            AddPStmnt(CreateMOVE_INDEX(temp_calleeIndexSlot
                , temp_tempByteValue
                , temp_tempBlockLocation
                , temp_moduleTypeSlot
                , NewNativeConstant(TypeClass.UDINT, OperandWidth.DWORD, calleeListIndex))
                , insertPos);

            // Writes the member's absolute offset from its memory layout, or 0 when the layout has
            // no Member.
            AddPStmnt(CreateMOVE(TypeClass.DWORD
                , temp_destOffsetLocal
                , NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, srcMember.MemoryLayout.Member?.AbsoluteOffset ?? 0))
                , insertPos);

            // Stores the area enum's integer value as the area byte.
            AddPStmnt(CreateMOVE(TypeClass.BYTE
                , temp_area
                , NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, (int)destArea))
                , insertPos);

            // Only arrays with dynamic bounds get their bounds copied into temp_block; the
            // dimension count sets how much GenerateMc7ToMoveBounds writes.
            if (hasDynamicBounds)
            {
                uint srcOffset;
                uint regionOffset;
                int sourceModuleRegionIndex;
                GenerateDynamicArrayBounds(srcMember.TypeData
                    , out srcOffset
                    , out regionOffset
                    , out sourceModuleRegionIndex);

                GenerateMc7ToMoveBounds(temp_block,
                    NewAreaAccess(destArea, srcOffset, regionOffset), srcMember.TypeData.ArrayDimensions.Length, insertPos);
            }

            // The base length is 16 when the destination is BUBY or the source operand is
            // PARAMETER, otherwise 20.
            int bitCnt = (destIdent.DataTypeReference.Type.TypeClass == TypeClass.BUBY || srcMember.TypeData.OperandType == TypeClass.PARAMETER) ? 16 : 20;

            // Dynamic bounds add 8 per dimension plus 4, e.g. a base of 20 with two dimensions
            // gives 20 + 2 * 8 + 4 = 40; without dynamic bounds it stays at the base.
            int bitInCnt = hasDynamicBounds ? bitCnt + srcMember.TypeData.ArrayDimensions.Length * 8 + 4 : bitCnt;

            var plusMoveStmnt = CreateMOVE_BLOCK(TypeClass.BYTE, NewPtrIndirectAccess(destIdent, true), temp_moduleTypeSlot, bitInCnt, true);
            // -1 is the default and means no UId is passed, so the new statement keeps the one it
            // was created with.
            if (originalMoveStmtUid != -1)
            {
                plusMoveStmnt.UId = originalMoveStmtUid;
            }
            AddPStmnt(plusMoveStmnt, insertPos);
        }
        
        /// <summary>
        /// Creates a new CalleeListIndexRetriever on every call. It casts srcIdent's IdentManager
        /// to the internal workflow IIdentManager and Caller to IPlusCodeBlock, so either cast
        /// throws if the object has another type.
        /// </summary>
        private int GetCalleeListIndex(IIdent srcIdent, uint rid)
        {
            ICalleeListIndexRetriever calleeListIndexRetriever = new CalleeListIndexRetriever();
           
            int calleeListIndex = calleeListIndexRetriever.GetCalleeListIndexOfUDT((Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)srcIdent.IdentManager, (IPlusCodeBlock)Caller, rid);
            // A negative result means no callee list entry exists for the RId, and compilation
            // stops with an InstructionCompilerException.
            if (calleeListIndex < 0)
            {
                throw new InstructionCompilerException("No UDT callee list index found!");
            }

            return calleeListIndex;
        }

        /// <summary>
        /// Uses the same temporary layout as StoreToGlobal but without the callee index slot. It
        /// splits the source pointer into parts, zeroes the byte at offset 9, emits a direct grant
        /// and the array bounds, then copies a fixed 132 bytes from the source to the destination.
        /// </summary>
        private void StoreDrefToDIoArray(INativeIdent destIdent, INativeIdent srcIdent, ITypeData srcTypeData, InsertPos insertPos)
        {
            INativeIdent srcPointer = NewPtrIndirectAccess(srcIdent, true);
            IInterfaceAccess temp_ia2 = NewTempLocal(BlockInterface.DOLExternal.ParameterArea.Undefined, TypeClass.BUBY);

            IIdent temp_destOffsetLocal =
                NewTempLocalOffset(TypeClass.UDINT, (int)temp_ia2.AbsOffset + 12, true);

            IIdent temp_area =
                NewTempLocalOffset(TypeClass.BYTE, (int)temp_ia2.AbsOffset + 8, true);

            IIdent temp_block =
                NewTempLocalOffset(TypeClass.DWORD, (int)temp_ia2.AbsOffset + 16, true);

            IIdent temp_tempByteValue =
                NewTempLocalOffset(TypeClass.BYTE, (int)temp_ia2.AbsOffset + 9, true);

            IIdent temp_tempBlockLocation =
                NewTempLocalOffset(TypeClass.UINT, (int)temp_ia2.AbsOffset + 10, true);

            IIdent temp_moduleTypeSlot =
                NewTempLocalOffset(TypeClass.ULINT, (int)temp_ia2.AbsOffset, true);

            IIdent temp_tempPointer =
                NewLocalSlot(TypeClass.DINT);

            IIdent temp_tempLocalREGION =
                NewLocalSlot(TypeClass.DINT);

            INativeIdent tempPointer = NewLocalPointer();

            // Splits srcPointer into six destinations in one statement: block location, area,
            // offset, two DINT locals and the module type slot.
            AddPStmnt(CreateMOVE_NADDR_6(temp_tempBlockLocation
                , temp_area
                , temp_destOffsetLocal
                , temp_tempPointer
                , temp_tempLocalREGION
                , temp_moduleTypeSlot
                , srcPointer), insertPos);

            AddPStmnt(CreateMOVE(TypeClass.BYTE
                , temp_tempByteValue
                , NewNativeConstant(TypeClass.BYTE, OperandWidth.BYTE, 0)), insertPos);

            // The count passed is twice the dimension count plus one, e.g. a two-dimensional array
            // gives 2 * 2 + 1 = 5; temp_block is its last operand.
            AddPStmnt(CreateNADDR_DIRECT_GRANT(true
                , srcTypeData.ArrayDimensions.Length * 2 + 1
                , tempPointer
                , temp_block)
                      , insertPos);

            // Unlike StoreToGlobal, the bounds here are read through srcPointer rather than
            // through a separate area access.
            GenerateMc7ToMoveBounds(temp_block,
                srcPointer,
                srcTypeData.ArrayDimensions.Length,
                insertPos);

            // Fresh indirect accesses are built for the final block move instead of reusing
            // srcPointer.
            INativeIdent destPointer = NewPtrIndirectAccess(destIdent, true);
            INativeIdent srcValuePointer = NewPtrIndirectAccess(srcIdent, true);

            AddPStmnt(CreateMOVE_BLOCK(Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE, destPointer, srcValuePointer
                , 132, true)
                      , insertPos);
        }

        /// <summary>
        /// True only for the string, date-and-time, IEC timer and counter, UDT, SDT and
        /// ERROR_STRUCT classes listed below. Every other TypeClass returns false.
        /// </summary>
        internal static bool IsStructType(Lang.Types.DOLExternal.TypeSystem.TypeClass type)
        {
            switch (type)
            {
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.DATE_AND_TIME:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.STRING:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_COUNTER:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_TIMER:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.SDT:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.WSTRING:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_LTIMER:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_SCOUNTER:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_DCOUNTER:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_LCOUNTER:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_UCOUNTER:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_USCOUNTER:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_UDCOUNTER:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_ULCOUNTER:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.ERROR_STRUCT:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Resolves a chain of REF_TO dereferences and returns an indirect access through the last
        /// computed pointer. It starts from the first REF_TO ident of the storage, dereferences it
        /// once, then follows every later access object that carries a deref flag, adding the
        /// accumulated offset before each further dereference.
        /// </summary>
        internal IIdent DerefRefAccess(
            ISimaticStorage accessSimaticStorage
            , bool isCopyInOut
            , InsertPos insertPos)
        {
            IBaseAccessObject[] derefAccessObjects = accessSimaticStorage.BaseAccessObjects;

            //Get basic value
            IIdent lastRefIdent;
            // Starting point of the chain; everything below builds on this ident.
            lastRefIdent = IdentManager.IdentFactory.GetIdentToFirstREF_TO(accessSimaticStorage);

            ActualAccessInfo actualAccessInfo = new ActualAccessInfo
            {
                Operand = lastRefIdent as IOperand
            };

            // First step: Dereference absolute storage of base value (type REF_TO) -----------------------
            INativeIdent derefState0 = ExpandAccess(actualAccessInfo, insertPos
                    , isCopyInOut, false, dereference: false)
                as INativeIdent;
            // A result that is not an INativeIdent cannot be used as a pointer and aborts the
            // expansion.
            if (derefState0 == null)
            {
                throw new PlusExpandException("Ident could not be created");
            }

            derefState0 = DerefSimplePers(NewPtrIndirectAccess(derefState0, true)
                , (int)derefState0.BitSize, isCopyInOut, insertPos);

            // Second step: Run through rest of deref-chain -----------------------
            int i;
            //Find first object with deref flag
            for (i = 0; i < derefAccessObjects.Length && derefAccessObjects[i].DerefFlagsValue == DerefFlags.None; i++)
            {
            }

            // Use temporary pointer storages because a STEP7 Plus deref-chain contains more than one arrow (->)
            INativeIdent derefState1 = isCopyInOut ? NewLocalPointerCopyInOut() : NewLocalPointer();
            // The scan above leaves i at the first object whose deref flag is set, and that
            // object's own offset seeds the sum.
            int numberOfDerefObjects = derefAccessObjects.Length;
            // For example, if that object is Direct with ref id indices and RelBitOffset 32, and
            // the next object has no flag and RelBitOffset 16, the offset is 48 when the following
            // deref happens.
            uint accessOffset = GetOffsetOfObjectInArray(derefAccessObjects[i]);

            for (i++; i < numberOfDerefObjects; i++)
            {
                // Direct objects that carry ref id indices add their member's TComOffset when a
                // layout member exists; all other objects add their RelBitOffset.
                if (derefAccessObjects[i].RefIdIndices.Length > 0 && derefAccessObjects[i].DerefFlagsValue == DerefFlags.Direct)
                {
                    IMember derefMemberInfo = derefAccessObjects[i].GetMember();
                    if (derefMemberInfo.MemoryLayout.Member != null)
                    {
                        accessOffset += (uint)derefMemberInfo.MemoryLayout.Member.TComOffset;
                    }
                }
                else
                {
                    accessOffset += derefAccessObjects[i].RelBitOffset;
                }

                // At each flagged object, the pending offset is applied with ADDOFF into the
                // single derefState1 pointer, which is dereferenced into derefState0 before the
                // next ADDOFF overwrites it. The sum then restarts from this object's own offset.
                if (derefAccessObjects[i].DerefFlagsValue != DerefFlags.None)
                {
                    // ADDOFF steps are appended to the end of ExpandedLinkList, while
                    // DerefSimplePers receives insertPos.
                    ExpandedLinkList.AddPStmntEnd(CreateADDOFF(derefState1
                        , derefState0
                        , (int)accessOffset));

                    derefState0 = DerefSimplePers(NewPtrIndirectAccess(derefState1, true)
                        , (int)derefState1.BitSize, isCopyInOut, insertPos);

                    accessOffset = GetOffsetOfObjectInArray(derefAccessObjects[i]);
                }
            }

            // The final ADDOFF always loads derefState1 from the last dereferenced pointer, with
            // an offset of zero when no offset remains.
            if (accessOffset != 0)
            {
                //Add offset for last deref-chain element
                ExpandedLinkList.AddPStmntEnd(CreateADDOFF(derefState1, derefState0, (int)accessOffset));
            }
            else
            {
                ExpandedLinkList.AddPStmntEnd(CreateADDOFF(derefState1, derefState0, 0));
            }

            // The caller receives an indirect access through derefState1, not the pointer itself.
            INativeIdent derefTarget = NewPtrIndirectAccess(derefState1, true);
            
            return derefTarget;
        }

        /// <summary>
        /// Only a Direct object that carries ref id indices contributes its RelBitOffset as the
        /// starting offset; every other object starts from 0.
        /// </summary>
        private static uint GetOffsetOfObjectInArray(IBaseAccessObject accessObject)
        {
            if (accessObject.RefIdIndices.Length == 0 || accessObject.DerefFlagsValue != DerefFlags.Direct)
            {
                return 0;
            }
            return accessObject.RelBitOffset;
        }

        /// <summary>
        /// Wraps the message in a BlockCompilerException; it never returns normally.
        /// </summary>
        private static void ThrowCompilerError(string errorMessage)
        {
            throw new BlockCompilerException(errorMessage);
        }

        /// <summary>
        /// Read-only map from a statement UId and operand number to the UId of a MOVE statement.
        /// Add is private and called only from the constructor, so the content is fixed once built.
        /// </summary>
        private class BehindTcsInfo
        {
            /// <summary>
            /// Keyed by RealStmt, whose Equals and GetHashCode compare both numbers.
            /// </summary>
            private readonly Automation.Basics.Collections.Generic.PEDictionary<RealStmt, int> m_RealStmtToTcsMap = new Automation.Basics.Collections.Generic.PEDictionary<RealStmt, int>();

            private void Add(int realStmtUid, int realStmtOpndNr, int tcsUid)
            {
                m_RealStmtToTcsMap.Add(new RealStmt(realStmtUid, realStmtOpndNr), tcsUid);
            }

            /// <summary>
            /// Returns false and leaves tcsUid at its default when no MOVE was recorded for that
            /// pair.
            /// </summary>
            public bool TryToGetTcsUid(int realStmtUid, int realStmtOpndNr, out int tcsUid)
            {
                return m_RealStmtToTcsMap.TryGetValue(new RealStmt(realStmtUid, realStmtOpndNr), out tcsUid);
            }

            /// <summary>
            /// Value key: two instances are equal when both the UId and the operand number match.
            /// </summary>
            private class RealStmt
            {
                public int RealStmtUid { get; private set; }

                public int RealStmtOpndNr { get; private set; }

                public RealStmt(int realStmtUid, int realStmtOpndNr)
                {
                    RealStmtUid = realStmtUid;
                    RealStmtOpndNr = realStmtOpndNr;
                }

                public override int GetHashCode()
                {
                    // Shifts the UId left by three bits and adds the operand number in unsigned
                    // arithmetic, e.g. UId 5 and operand 2 give 40 + 2 = 42. Different pairs can
                    // share a hash, and Equals tells them apart.
                    return (int)(((uint)RealStmtUid << 3) + (uint)RealStmtOpndNr);
                }

                public override bool Equals(object obj)
                {
                    // A null or non-RealStmt argument is never equal.
                    RealStmt realStmt = obj as RealStmt;
                    if (realStmt == null)
                    {
                        return false;
                    }
                    return realStmt.RealStmtUid == RealStmtUid && realStmt.RealStmtOpndNr == RealStmtOpndNr;
                }
            }

            public BehindTcsInfo(IEnumerable<IPlusStatement> plusStatements)
            {
                // Only MOVE statements with both a real statement UId and an operand number set
                // (neither -1) and whose first operand is not KeepAlive are recorded.
                var referencingTcsSts = plusStatements.Where(stmt => stmt.Operation == PlusOperator.MOVE && stmt.RealStatUId != -1 && stmt.RealStatOpdNumber != -1 && !stmt.Operands[0].KeepAlive);
                foreach (IPlusStatement tcs in referencingTcsSts)
                {
                    Add(tcs.RealStatUId, tcs.RealStatOpdNumber, tcs.UId);
                }
            }
        }

        /// <summary>
        /// Immutable triple of a value with a compile unit id and an element id; the constructor
        /// takes the compile unit id first and the value last.
        /// </summary>
        private class UIdValuePair<TValue>
        {
            public TValue Value { get; private set; }
            public int ElementId { get; private set; }
            public int CompileUnitId { get; private set; }

            public UIdValuePair(int cuId, int elementId, TValue value)
            {
                this.Value = value;
                this.CompileUnitId = cuId;
                this.ElementId = elementId;
            }
        }

        /// <summary>
        /// Operand width codes as plain int constants, numbered consecutively from 0 (BIT) to 10
        /// (STRUCT).
        /// </summary>
        private static class Throw_Op_If_Width
        {
            /// <summary>
            /// data type Bool
            /// </summary>
            public const int BIT = 0;

            /// <summary>
            /// data type Byte
            /// </summary>
            public const int BYTE = 1;

            /// <summary>
            /// data type Word
            /// </summary>
            public const int WORD = 2;

            /// <summary>
            /// data type DWord
            /// </summary>
            public const int DWORD = 3;

            /// <summary>
            /// data type LWord
            /// </summary>
            public const int LWORD = 4;

            /// <summary>
            /// memory area offset [0..n] 
            /// </summary>
            public const int OFFSET = 5;

            /// <summary>
            /// data type Pointer 
            /// </summary>
            public const int MREF = 6;

            /// <summary>
            /// any DataType 
            /// </summary>
            public const int ANY = 7;

            /// <summary>
            /// data type String
            /// </summary>
            public const int STRING = 8;

            /// <summary>
            /// data type WString
            /// </summary>
            public const int WSTRING = 9;

            /// <summary>
            /// data type STRUCT
            /// </summary>
            public const int STRUCT = 10;
        }

        /// <summary>
        /// Integer error codes kept as plain int constants next to the width codes.
        /// </summary>
        private static class Throw_Op_If_ErrorCode
        {
            /// <summary>
            /// Area length error during write
            /// </summary>
            public const int AREA_LENGTH_ERROR_WRITE = 9507;

            /// <summary>
            /// Wrong block type
            /// </summary>
            public const int WRONG_DB_TYPE = 9523;

            /// <summary>
            /// No DB
            /// </summary>
            public const int NO_DB = 9530;
        }
        #endregion
    }
}
