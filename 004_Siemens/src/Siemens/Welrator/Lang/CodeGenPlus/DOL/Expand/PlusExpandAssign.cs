/*
 * Expands INSTANCE_OF parameter passing into copy-in statements for a function block call. Every
 * method checks the runtime subtypes of the formal and actual access infos, throws
 * PlusExpandException when the subtype it needs is missing, and then appends statements in order
 * to ExpandedLinkList at the copy-in position. An instance is handled as three parallel memory
 * parts: classic, retain (TsR) and volatile (TsV). Each part has its own formal call pointer and
 * its own actual location or offset. ExpSequence799 hands its work to ExpandInstanceMove,
 * ExpSequence800 can pass a know-how-protected operand on to ExpSequence806, and ExpSequence804
 * reads back the four-slot buffer layout that ExpSequence803 writes.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Statements.Welrator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Public.DebugInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Tis real INSTANCE_OF parameters are handled both by IDB and
        /// the mechanism, when a function is called by a function block.
        /// </summary>
        /// <param name="formalParameter">The formal parameter.</param>
        /// <param name="actualParameter">The actual parameter.</param>
        /// <exception cref="PlusExpandException">Formalparameter is not INSTANCE_OF</exception>
        /// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">Formalparameter is not INSTANCE_OF</exception>
        /// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">Actualparameter is not INSTANCE_OF</exception>
        private void ExpSequence799(FormalAccessInfo formalParameter, 
                                    ActualAccessInfo actualParameter)
        {
            // It is sufficient to copy the real instance-of data from IDB to IDB.
            // We don't need to check the signatures on this level.
            if (!(formalParameter is FormalInstanceOfInfo))
            {
                // The check runs before any statement is appended, so a wrong subtype leaves
                // ExpandedLinkList unchanged for this parameter.
                throw new PlusExpandException("Formalparameter is not INSTANCE_OF");
            }
            if (!(actualParameter is ActualInstanceOfAccessInfo))
            {
                throw new PlusExpandException("Actualparameter is not INSTANCE_OF");
            }

            // The casts cannot yield null here because both subtype checks above have passed. The
            // data move is placed at InsertPos.CopyIn, the same position every other sequence in
            // this file uses.
            ExpandInstanceMove(formalParameter as FormalInstanceOfInfo,
                               actualParameter as ActualInstanceOfAccessInfo,
                               InsertPos.CopyIn);
        }

        /// <summary>
        /// Expand sequence 800.
        /// </summary>
        /// <param name="formalParameter">The formal parameter.</param>
        /// <param name="actualParameter">The actual parameter.</param>
        /// <exception cref="PlusExpandException">Formalparameter is not INSTANCE_OF</exception>
        /// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">Formalparameter is not INSTANCE_OF</exception>
        private void ExpSequence800(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // FB->IDB->FB: It is sufficient to copy the real instance-of data from 
            // IDB to IDB. We don't need to check any signatures on this level.
            if (!(formalParameter is FormalInstanceOfInfo))
            {
                // Only the formal subtype is checked. The actual parameter is not tested as
                // ActualInstanceOfAccessInfo, because its operand is used directly below, either
                // as a protected block or as an IDB.
                throw new PlusExpandException("Formalparameter is not INSTANCE_OF");
            }

            // An operand of know-how-protected block type goes to ExpSequence806. The early return
            // means that none of the three IDB area copies below are emitted for it.
            if (actualParameter.Operand is ISimpleAccess)
            {
                // The 'as' cast cannot return null inside this branch because the 'is' test above
                // has just succeeded.
                if (((actualParameter.Operand as ISimpleAccess).Type.TypeClass == TypeClass.KnowHowProtectedBlock))
                {
                    this.ExpSequence806(formalParameter, actualParameter);
                    return;
                }
            }

            FormalInstanceOfInfo formalInfo = formalParameter as FormalInstanceOfInfo;
            // This is a direct cast, so an operand that is not an IDBBlock throws
            // InvalidCastException at this point. That includes a simple access whose type is not
            // know-how-protected.
            IDBBlock idbBlock = (IDBBlock)actualParameter.Operand;
            // The three area sizes come from the IDB's own block memory layout. They set the byte
            // count of each of the three grants below, so the whole instance is passed.
            IBlockLayout blockLayout = idbBlock.GetMemberDataView().BlockMemoryLayout.Block;
            int classicSize = blockLayout.ClassicAreaSize;
            int retainSize = blockLayout.RetainAreaSize;
            int volatileSize = blockLayout.VolatileAreaSize;

            // The technology of the data block behind the IDB decides which parameter area holds
            // the volatile part in the third grant.
            IDataBlock dataBlock = idbBlock.GetBlockBL() as IDataBlock;
            bool isNativeDB = dataBlock.Technology == DataBlockTechnology.Nat;
            // The classic part points the formal's NativeLocation call pointer at offset 0 of the
            // IDB's Input area. CalcSizeInBytes(classicSize) bounds the grant. Each part starts at
            // offset 0 because the whole IDB area is passed, not a member inside it.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true,
                                                     PlusExpandUtilities.CalcSizeInBytes(classicSize),
                                                     NewCallPointer(formalInfo.NativeLocation),
                                                     NewTempGlobal(idbBlock.Number,
                                                                   ParameterArea.Input,
                                                                   0)));
            // The retain part points the formal's TsR call pointer at offset 0 of the IDB's
            // Statics area. The grant is sized from RetainAreaSize.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true,
                                                     PlusExpandUtilities.CalcSizeInBytes(retainSize),
                                                     NewCallPointer(formalInfo.NativeLocaionTsR),
                                                     NewTempGlobal(idbBlock.Number,
                                                                   ParameterArea.Statics,
                                                                   0)));
            // The volatile part uses StatNat when the DB technology is Nat, and Temps for any
            // other technology. For example, a Nat-technology IDB has its volatile call pointer
            // aimed at StatNat offset 0.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true,
                                                     PlusExpandUtilities.CalcSizeInBytes(volatileSize),
                                                     NewCallPointer(formalInfo.NativeLocationTsV),
                                                     NewTempGlobal(idbBlock.Number,
                                                                   isNativeDB ? ParameterArea.StatNat : ParameterArea.Temps,
                                                                   0)));
        }

        /// <summary>
        /// Expand sequence 801.
        /// </summary>
        /// <param name="formalParameter">The formal parameter.</param>
        /// <param name="actualParameter">The actual parameter.</param>
        /// <exception cref="PlusExpandException">Formalparameter is not INSTANCE_OF</exception>
        /// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">Formalparameter is not INSTANCE_OF</exception>
        /// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">Actualparameter is not INSTANCE_OF</exception>
        private void ExpSequence801(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // FB->FB->FB: It is sufficient to copy the real instance-of data from 
            // DB to IDB. We don't need to check any signatures on this level.
            if (!(formalParameter is FormalInstanceOfInfo))
            {
                throw new PlusExpandException("Formalparameter is not INSTANCE_OF");
            }
            if (!(actualParameter is ActualInstanceOfAccessInfo))
            {
                throw new PlusExpandException("Actualparameter is not INSTANCE_OF");
            }

            // The untyped operand is kept so that the multi-instance helper calls below get the
            // same base operand for all three areas.
            IOperand baseOperand = actualParameter.Operand;

            FormalInstanceOfInfo formalInfo = formalParameter as FormalInstanceOfInfo;
            ActualInstanceOfAccessInfo actualInfo = actualParameter as ActualInstanceOfAccessInfo;

            // The operand is taken as IWelratorStorage without a check, and HasIndex is read at
            // once, so any other operand type fails here.
            ISimaticStorage llStorage = actualInfo.Operand as ISimaticStorage;
            INativeIdent nativePointer;
            // With a constant index, the three addresses are computed by
            // CreateMultiInstanceVarIndexAccess instead of plain offset additions. The classic
            // call passes true as its fifth argument, and the retain and volatile calls pass
            // false.
            if (llStorage.HasIndex == HasIndex.IndexedWithConstant)
            {
                // The volatile address goes into a fresh local pointer rather than straight into
                // the formal. That same pointer is later copied to the formal and also read for
                // the signature.
                nativePointer = NewLocalPointer(); 
                this.CreateMultiInstanceVarIndexAccess(NewCallPointer(formalInfo.NativeLocation),
                                                       baseOperand,
                                                       InsertPos.CopyIn,
                                                       MemoryArea.Classic,
                                                       true,
                                                       actualParameter);
                this.CreateMultiInstanceVarIndexAccess(NewCallPointer(formalInfo.NativeLocaionTsR),
                                                       baseOperand,
                                                       InsertPos.CopyIn,
                                                       MemoryArea.Nena_Retain,
                                                       false,
                                                       actualParameter);
                // Classic and retain addresses are written directly into the formal's call
                // pointers. Only the volatile one goes through nativePointer.
                this.CreateMultiInstanceVarIndexAccess(nativePointer, 
                                                       baseOperand,
                                                       InsertPos.CopyIn,
                                                       MemoryArea.Nena_Volatile,
                                                       false,
                                                       actualParameter);

                // This copies the computed volatile address into the formal's TsV call pointer.
                // Both this copy and the Spa statement are appended before the signature macro.
                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(NewCallPointer(formalInfo.NativeLocationTsV),
                                                                  nativePointer));
                // A Spa statement is emitted with the local volatile pointer as its only operand.
                // No operation flag is given.
                ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.Spa,
                                                                  null,
                                                                  new IIdent[] { nativePointer }));

                // Move the signature to check it.
                ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.Nop));
                // The inline macro takes four operands: a hex word constant, byte constants tagged
                // op and type in the trailing comments, and the word read indirectly through the
                // volatile pointer at offset 0. The signature is read from that offset-0 word.
                ExpandedLinkList.AddPStmntCopyIn(NewPlusStatement(PlusOperator.InlineMacro,
                                                                  OperationFlag.Undef,
                                                                  null,
                                                                  new IIdent[] {
                                                                             NewNativeConstant(TypeClass.Hex, OperandWidth.W, 0x2523), 
                                                                             NewNativeConstant(TypeClass.UInt, OperandWidth.Byte, 1), // op
                                                                             NewNativeConstant(TypeClass.UInt, OperandWidth.Byte, 10), // type
                                                                             NewLocalPtrIndirectConstOffset(nativePointer, 0, false, false, false),  // signature
                                                                         }));

                // The return skips the non-indexed offset paths below, so only the indexed
                // statements are emitted for this parameter.
                return;
            }

            // Copy away the native instance-of data from 
            // DB to IDB.
            // Check whether our actual parameter is one with indirection. 
            if (!(actualParameter.IsInNative))
            {
                // For an actual parameter that is not in native storage, each formal pointer
                // becomes the own instance's area base plus that area's stored offset: Input plus
                // OffsetCl, Statics plus OffsetTsR, and Temps plus OffsetTsV. For example, an
                // OffsetCl of 40 aims the classic pointer 40 past the own-instance Input base.
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(NewCallPointer(formalInfo.NativeLocation), 
                                                              NewBlockPtrOwnInst(ParameterArea.Input), 
                                                              (actualInfo.OffsetCl)));
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(NewCallPointer(formalInfo.NativeLocaionTsR), 
                                                              NewBlockPtrOwnInst(ParameterArea.Statics), 
                                                              (actualInfo.OffsetTsR)));
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(NewCallPointer(formalInfo.NativeLocationTsV), 
                                                              NewBlockPtrOwnInst(ParameterArea.Temps), 
                                                              (actualInfo.OffsetTsV)));
            }
            else
            {
                // Case for non-indirect parameter
                // due to simple access and no indirect in ParPool
                ISimaticStorageExtended welratorStorageActualParameter = actualParameter.Operand as ISimaticStorageExtended;

                // In native storage, the offsets are sums collected per memory area by
                // GetOffsetSumForMultiFB over the nested multi-instance structure. Each sum is
                // added to the actual's own block pointer for that area. They are cast to int
                // before CreateADDOFF receives them.
                int sumCl = (int)PlusExpandUtilities.GetOffsetSumForMultiFB(MemoryArea.Classic, welratorStorageActualParameter);
                int sumTsR = (int)PlusExpandUtilities.GetOffsetSumForMultiFB(MemoryArea.Nena_Retain, welratorStorageActualParameter);
                int sumTsV = (int)PlusExpandUtilities.GetOffsetSumForMultiFB(MemoryArea.Nena_Volatile, welratorStorageActualParameter);

                // formal parameter IDB has to add own instance offset due too MFB structure 
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(NewCallPointer(formalInfo.NativeLocation),
                                                              NewBlockPointer(actualInfo.NativeLocation), sumCl));
                // The retain and volatile parts follow the classic pattern exactly. Each pairs its
                // own formal call pointer with the actual's matching location and its own area
                // sum.
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(NewCallPointer(formalInfo.NativeLocaionTsR), 
                                                              NewBlockPointer(actualInfo.NativeLocaionTsR), sumTsR));
                ExpandedLinkList.AddPStmntCopyIn(CreateADDOFF(NewCallPointer(formalInfo.NativeLocationTsV), 
                                                              NewBlockPointer(actualInfo.NativeLocationTsV), sumTsV));
            }
        }

        /// <summary>
        /// Expand sequence 802.
        /// </summary>
        /// <param name="formalParameter">The formal parameter.</param>
        /// <param name="actualParameter">The actual parameter.</param>
        /// <exception cref="PlusExpandException">Formalparameter is not INSTANCE_OF</exception>
        /// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">Formalparameter is not INSTANCE_OF</exception>
        /// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">Actualparameter is not INSTANCE_OF</exception>
        private void ExpSequence802(FormalAccessInfo formalParameter,
                                    ActualAccessInfo actualParameter)
        {
            // The actual parameter is INSTANCE_FB INSTANCE_FBR INSTANCE_FBV 
            // residing in IDB 055 and the formal parameter is INSTANCE_OF.
            if (!(formalParameter is FormalInstanceOfInfo))
            {
                throw new PlusExpandException("Formalparameter is not INSTANCE_OF");
            }
            if (!(actualParameter is ActualInstanceOfAccessInfo))
            {
                throw new PlusExpandException("Actualparameter is not INSTANCE_OF");
            }

            // Both casts cannot yield null here because of the two subtype checks above.
            FormalInstanceOfInfo formalInfo = formalParameter as FormalInstanceOfInfo;
            ActualInstanceOfAccessInfo actualInfo = actualParameter as ActualInstanceOfAccessInfo;

            // Get the size of the FB parameter in bytes and save it in the corresponding
            // INSTANCE_OF parameter as CALL POINTER.
            // Use the stored real INSTANCE_OF signature from the IDB for a signature check.
            INativeIdent localMemoryClassic = NewLocalPointer();
            // There is one local pointer per memory area. They exist only for the span of the
            // grants and the signature check, and are set to nil at the end of this method.
            INativeIdent localMemoryRetain = NewLocalPointer();
            INativeIdent localMemoryVolatile = NewLocalPointer();

            // Each grant is limited to the formal's size in bytes for that area. It points at the
            // actual's block location for the same area. The classic, retain and volatile grants
            // are appended in that order.
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR_GRANT(true, 
                                                                    formalInfo.SizeInBytesCl, 
                                                                    localMemoryClassic, 
                                                                    NewBlockPointer(actualInfo.NativeLocation)));
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR_GRANT(true, 
                                                                    formalInfo.SizeInBytesTsR, 
                                                                    localMemoryRetain, 
                                                                    NewBlockPointer(actualInfo.NativeLocaionTsR)));
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR_GRANT(true, 
                                                                    formalInfo.SizeInBytesTsV, 
                                                                    localMemoryVolatile, 
                                                                    NewBlockPointer(actualInfo.NativeLocationTsV)));

            // The check compares the formal's SignatureID with the value found at offset 0 of the
            // actual's volatile location. The flags and IsByteBool are passed through to the
            // indirect pointer unchanged.
            ExpandedLinkList.AddPStmntCopyIn(CreateCheckSignature(formalInfo.SignatureID,
                                                                  NewBlockPtrIndirectConstOffset(actualInfo.NativeLocationTsV, 
                                                                  0, 
                                                                  true,
                                                                  true,
                                                                  actualInfo.IsByteBool)));

            // Clear the CALL POINTERS.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(true, localMemoryClassic));
            // All three local pointers are set to nil once the check has been appended. None of
            // them keeps a grant past this call sequence.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(true, localMemoryRetain));
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(true, localMemoryVolatile));
        }

        /// <summary>
        /// Expand of sequence 803.
        /// </summary>
        /// <param name="formalParameter">The formal parameter.</param>
        /// <param name="actualParameter">The actual parameter.</param>
        /// <exception cref="PlusExpandException">Actualparameter is not INSTANCE_OF</exception>
        /// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">Actualparameter is not INSTANCE_OF</exception>
        private void ExpSequence803(FormalAccessInfo formalParameter,
                                    ActualAccessInfo actualParameter)
        {
            // The actual parameter lives in a DB and the formal parameter 
            // is instance-of.
            if (!(actualParameter is ActualInstanceOfAccessInfo))
            {
                // Only the actual subtype is checked, because formalParameter is never read in
                // this method.
                throw new PlusExpandException("Actualparameter is not INSTANCE_OF");
            }

            ActualInstanceOfAccessInfo actualInfo = actualParameter as ActualInstanceOfAccessInfo;

            // Build the 32 bit inter-segment pointer and save it in the INSTANCE_OF parameter.
            INativeIdent nativePointer = NewLocalPointer();
            // The DB number of the buffer is taken from the operand as IGlobalAccess. The operand
            // therefore has to implement that interface for the first statement to be built.
            IGlobalAccess globalAccess = actualParameter.Operand as IGlobalAccess;

            // A 16-byte buffer is granted in the DB's Temps area at the actual's offset. The four
            // statements after it fill slots at 0, 32, 64 and 96 within this buffer.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_DIRECT_GRANT(true, 
                                                                      16, 
                                                                      nativePointer, 
                                                                      NewTempGlobal(globalAccess.DBNumber,
                                                                                    ParameterArea.Temps,
                                                                                    actualParameter.GetOffset())));

            // Fill the inter-segment pointer
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE(TypeClass.Dint,
                                                        NewLocalPtrIndirectConstOffset(nativePointer, 
                                                                                       0, 
                                                                                       true, 
                                                                                       true, 
                                                                                       false), 
                                                        NewNativeConstant(TypeClass.Dint, 
                                                                          OperandWidth.DWord, 
                                                                          actualInfo.SignatureID)));

            // The classic, retain and volatile locations go to slots 32, 64 and 96, in that order.
            // ExpSequence804 reads back the same positions relative to the actual's offset, with
            // classic at +32, retain at +64 and volatile at +96, and the signature at +0.
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_OFFSET(NewLocalPtrIndirectConstOffset(nativePointer, 
                                                                                              32, 
                                                                                              true, 
                                                                                              true, 
                                                                                              false), 
                                                              NewBlockPointer(actualInfo.NativeLocation)));
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_OFFSET(NewLocalPtrIndirectConstOffset(nativePointer, 
                                                                                              64, 
                                                                                              true, 
                                                                                              true, 
                                                                                              false), 
                                                              NewBlockPointer(actualInfo.NativeLocaionTsR)));
            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_OFFSET(NewLocalPtrIndirectConstOffset(nativePointer, 
                                                                                              96, 
                                                                                              true, 
                                                                                              true, 
                                                                                              false), 
                                                              NewBlockPointer(actualInfo.NativeLocationTsV)));
        }

        /// <summary>
        /// Expand sequence 804.
        /// <para>
        /// Lives this FB in an IDB which lives in a DB?<br />
        /// </para>
        /// </summary>
        /// <param name="formalParameter">The formal parameter.</param>
        /// <param name="actualParameter">The actual parameter.</param>
        /// <exception cref="PlusExpandException">Actualparameter is not INSTANCE_OF</exception>
        /// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">Actualparameter is not INSTANCE_OF</exception>
        /// <exception cref="Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">Actualparameter is not INSTANCE_OF</exception>
        private void ExpSequence804(FormalAccessInfo formalParameter,
                                    ActualAccessInfo actualParameter)
        {
            // The actual parameter lives own-B instance-of in a DB whose number is
            // greater than 16383 and the formal parameter is instance-of

            // The signature check is done at this level.
            if (!(actualParameter is ActualInstanceOfAccessInfo))
            {
                // Both subtype checks run before any statement is appended, so a failure leaves
                // ExpandedLinkList unchanged.
                throw new PlusExpandException("Actualparameter is not INSTANCE_OF");
            }
            if (!(formalParameter is FormalInstanceOfInfo))
            {
                throw new PlusExpandException("Actualparameter is not INSTANCE_OF");
            }


            // The casts cannot yield null because of the checks above. actualInfo is used mainly
            // for GetOffset, which locates the buffer in the own instance's Temps area.
            ActualInstanceOfAccessInfo actualInfo = actualParameter as ActualInstanceOfAccessInfo;
            FormalInstanceOfInfo formalInfo = formalParameter as FormalInstanceOfInfo;

            // Get the size of the FB parameter in bytes and save it in the corresponding
            // INSTANCE_OF parameter as CALL POINTER.
            // Use the stored real INSTANCE_OF signature from the DB for a signature check.
            INativeIdent localMemoryClassic = NewLocalPointer();
            // There is one local pointer per area, as in ExpSequence802. Here, however, the
            // addresses are read from the stored buffer rather than from block locations.
            INativeIdent localMemoryRetain = NewLocalPointer();
            INativeIdent localMemoryVolatile = NewLocalPointer();

            // Each grant combines the formal's area size, a local pointer, the buffer entry at
            // offset +16, an area selector and the area's slot. For the classic part, the selector
            // is Area.Rk and the slot is at +32, matching where ExpSequence803 stores the classic
            // location.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT(true,
                                                formalInfo.SizeInBytesCl,
                                                localMemoryClassic,
                                                NewBlockPtrOwnInstIndirectConstOffset(ParameterArea.Temps,
                                                                                      actualInfo.GetOffset()+16,
                                                                                      false),
                                                Area.Rk,
                                                NewBlockPtrOwnInstIndirectConstOffset(ParameterArea.Temps,
                                                                                      actualInfo.GetOffset() + 32,
                                                                                      false)));
                              

            // The retain part uses the same +16 entry with Area.Dir and the slot at +64.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT(true,
                                        formalInfo.SizeInBytesTsR,
                                        localMemoryRetain,
                                        NewBlockPtrOwnInstIndirectConstOffset(ParameterArea.Temps,
                                                                              actualInfo.GetOffset()+16,
                                                                              false),
                                        Area.Dir,
                                        NewBlockPtrOwnInstIndirectConstOffset(ParameterArea.Temps,
                                                                              actualInfo.GetOffset() + 64,
                                                                              false)));
         

            // The volatile part uses the same +16 entry with Area.Stack and the slot at +96.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_GRANT(true,
                                        formalInfo.SizeInBytesTsV,
                                        localMemoryVolatile,
                                        NewBlockPtrOwnInstIndirectConstOffset(ParameterArea.Temps,
                                                                              actualInfo.GetOffset()+16,
                                                                              false),
                                        Area.Stack,
                                        NewBlockPtrOwnInstIndirectConstOffset(ParameterArea.Temps,
                                                                              actualInfo.GetOffset() + 96,
                                                                              false)));


            // The signature is read from slot 0 of the buffer, the position where ExpSequence803
            // writes SignatureID. It is compared with the formal's SignatureID.
            ExpandedLinkList.AddPStmntCopyIn(CreateCheckSignature(formalInfo.SignatureID,
                                                                  NewBlockPtrOwnInstIndirectConstOffset(ParameterArea.Temps,
                                                                                                        actualInfo.GetOffset(),
                                                                                                        false)));
            
            // Clear the CALL POINTERS.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(true, localMemoryClassic));
            // The pointers are set to nil after the signature check. The comparison that follows
            // then runs against the nil volatile pointer. It uses condition Eq on a Ptr48 value
            // read at the buffer's offset 0.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(true, localMemoryRetain));
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(true, localMemoryVolatile));

            // Clear the Areaindex
            ExpandedLinkList.AddPStmntCopyIn(CreateLD_COMP(PlcLanguages.PLInterface.Condition.Eq,
                                                           TypeClass.Ptr48,
                                                           NewBlockPtrOwnInstIndirectConstOffset(ParameterArea.Temps,
                                                                                                 actualInfo.GetOffset(),
                                                                                                 false),
                                                           localMemoryVolatile));  

            // Move the CALL POINTERS to zero, so that the called block knows that this is 
            // an INSTANCE_OF in FB->IDB->FB.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(true, localMemoryClassic));
            // The three nil statements are appended again after the comparison. This is the last
            // statement group the method adds to the copy-in list.
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(true, localMemoryRetain));
            ExpandedLinkList.AddPStmntCopyIn(CreateNADDR_NIL(true, localMemoryVolatile));
        }
    }
}
