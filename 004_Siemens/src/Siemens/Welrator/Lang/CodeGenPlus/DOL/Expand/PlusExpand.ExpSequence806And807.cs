/*
 * Emits copy-in statements into ExpandedLinkList that bind an INSTANCE_OF formal parameter to its
 * actual instance, and expands index operands and implicit type conversions for parameters.
 * ExpSequence806 takes a DBANY actual: it expands the actual once, grants a local pointer onto it,
 * and writes the InstanceBlockValid and InstanceIsExtern slots through MOVE_MIX. It then grants
 * the formal's native locations onto the actual's memory areas. ExpSequence807 binds a
 * multi-instance actual, either through runtime index access or through direct grants at constant
 * offsets into a global data block. ExpandIndexAccess and CreateConvert both pass operands through
 * ParamManager and ExpandAccess and append the results with AddPStmnt, and callbacks can add their
 * own statements.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
#pragma warning disable CS1591 // disable documentation warnings 
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    using System.Collections.Generic;
    using System.Linq;

    using global::Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using global::Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using global::Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using global::Siemens.Welrator.Lang.CodeGenPlus.Public;
    using global::Siemens.Welrator.Lang.FLDiagram.Compiler.Core.Language;
    using global::Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
    using global::Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
    using global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using global::Siemens.Welrator.PlcLanguages.BlockLogic;
    using global::Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using global::Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
    using global::Siemens.Welrator.PlcLanguages.BlockLogic.DOL;
    using global::Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
    using global::Siemens.Welrator.PlcLanguages.PLInterface;
    using global::Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

    /// <summary>
    /// Plus expansion workflow.
    /// </summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Requires a FormalInstanceOfInfo formal and an actual that ExpandAccess can resolve, and
        /// throws PlusExpandException otherwise. Every statement goes to the copy-in position, in
        /// the order the runtime must execute them: pointer grant, flag writes, DB number
        /// comparison, then the area grants.
        /// </summary>
        private void ExpSequence806(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            if (!(formalParameter is FormalInstanceOfInfo))
            {
                throw new PlusExpandException( "Formalparameter is not INSTANCE_OF");
            }

            // The type test above means this cast cannot yield null.
            var realFormalParam = formalParameter as FormalInstanceOfInfo;
            // The resulting ident is the source of every grant in this method. The third argument
            // is true only when the formal both copies in and copies out.
            var actualDbanyCreator = this.ExpandAccess(
                actualParameter,
                InsertPos.CopyIn,
                formalParameter.DoCopyIn && formalParameter.DoCopyOut,
                false,
                false,
                true);
            if (actualDbanyCreator == null)
            {
                throw new PlusExpandException( "Actualparameter DBANY has no dbNumber");
            }

            IIdent extSlotInTempSegment = null;
            INativeIdent extSlotInTempSegmentPtr = null;
            // Defaults to the volatile area. It switches to Nena_Temp only when the formal's type
            // has external block logic whose instance data block technology is PCo. The area
            // chosen here sets the target of the first grant and of the TsV grant, and decides
            // whether the extra flag path below runs.
            Area dbanyArea = Area.Nena_Volatile;

            if (formalParameter.Member.TypeData.GetExternalBlockLogic() is IIECPLObject externalBlock
                    && externalBlock.GetDBTypeForTypeInstance(true) == DataBlockTechnology.PCo)
            {
                dbanyArea = Area.Nena_Temp;
            }

            // A 4-byte grant at offset 0 in dbanyArea, followed by INC on the same pointer, builds
            // the pointer that the later MOVE_MIX and DWORD read go through.
            var localDbanyPointer = this.NewLocalPointer();
            this.ExpandedLinkList.AddPStmntCopyIn(this.CreateNADDR_GRANT(true, 4, localDbanyPointer, actualDbanyCreator, dbanyArea, this.NewNativeConstant(TypeClass.DINT, OperandWidth.x24, 0)));
            this.ExpandedLinkList.AddPStmntCopyIn(this.NewPlusStatement(PlusOperator.INC, OperationFlag.Undef, null, localDbanyPointer));
            // In the Temp case the current result is stored in a BOOL slot before a second pointer
            // is granted onto the same actual in the volatile area. A_BOOL then combines the saved
            // bit back, and the same slot is reloaded further down.
            if (dbanyArea == Area.Nena_Temp)
            {
                extSlotInTempSegment = this.NewLocalSlot(TypeClass.BOOL);
                this.ExpandedLinkList.AddPStmntCopyIn(this.CreateST(extSlotInTempSegment));
                extSlotInTempSegmentPtr = this.NewLocalPointer();
                this.ExpandedLinkList.AddPStmntCopyIn(this.CreateNADDR_GRANT(true, 4, extSlotInTempSegmentPtr, actualDbanyCreator, Area.Nena_Volatile, this.NewNativeConstant(TypeClass.DINT, OperandWidth.x24, 0)));
                this.ExpandedLinkList.AddPStmntCopyIn(this.NewPlusStatement(PlusOperator.INC, OperationFlag.Undef, null, extSlotInTempSegmentPtr));
                this.ExpandedLinkList.AddPStmntCopyIn(this.CreateA_BOOL(extSlotInTempSegment));
            }

            // S target      : InstanceBlockValid
            this.ExpandedLinkList.AddPStmntCopyIn(this.NewPlusStatement(
                PlusOperator.MOVE_MIX,
                OperationFlag.Undef,
                null,
                new IIdent[]
                {
                    this.NewNativeConstant(TypeClass.WORD, OperandWidth.x24, (uint)PlusNativeSlot.InstanceBlockValid),
                                this.NewNativeConstant(TypeClass.UINT, OperandWidth.x16, 1),
                                this.NewNativeConstant(TypeClass.UINT, OperandWidth.x16, 10),         // 10 = 80BITS = Anzahl der zu kopierenden "WORD x" aus der ANY Variable!!
                                this.NewLocalPtrIndirectConstOffset(localDbanyPointer, 0, false, false, false)
                }));

            // Only in the Temp case: the saved bit is reloaded with LD_BOOL and written to
            // InstanceIsExtern through the volatile pointer, not through localDbanyPointer.
            if (dbanyArea == Area.Nena_Temp)
            {
                this.ExpandedLinkList.AddPStmntCopyIn(this.CreateLD_BOOL(extSlotInTempSegment));
                this.ExpandedLinkList.AddPStmntCopyIn(this.NewPlusStatement(
                        PlusOperator.MOVE_MIX,
                        OperationFlag.Undef,
                        null,
                        new IIdent[]
                        {
                            this.NewNativeConstant(TypeClass.WORD, OperandWidth.x24, (uint)PlusNativeSlot.InstanceIsExtern),
                            this.NewNativeConstant(TypeClass.UINT, OperandWidth.x16, 1),
                            this.NewNativeConstant(TypeClass.UINT, OperandWidth.x16, 10),         // 10 = 80BITS = Anzahl der zu kopierenden "WORD x" aus der ANY Variable!!
                            this.NewLocalPtrIndirectConstOffset(extSlotInTempSegmentPtr, 0, false, false, false)
                        }));
            }

            // S target      : InstanceIsExtern
            var dbNumOfPSource = this.NewLocalSlot(TypeClass.DWORD);
            // Reads a DWORD through localDbanyPointer with different indirection flags than the
            // MOVE_MIX uses. This value is the left side of the comparison below.
            this.ExpandedLinkList.AddPStmntCopyIn(this.CreateMOVE(TypeClass.DWORD, dbNumOfPSource,
                this.NewLocalPtrIndirectConstOffset(localDbanyPointer, 0, true, true, false)));

            // We need the native type id of the multi fb which is currently compiled:
            uint nativeTypeIdOfCaller = (uint)formalParameter.Member.TypeData.GetCurrentRId();

            // If the caller is a multi fb, we must recalculate the index into the fb list or the data block would not work!
            if ((nativeTypeIdOfCaller & 0xFF000000u) == 0x93000000u)
            {
                // This branch runs only when the caller's RId has 0x93 in its top byte. For
                // example, 0x93000012 masked with 0xFF000000 gives 0x93000000 and takes it, while
                // 0x12000000 goes to the else branch.
                ICalleeListIndexRetriever calleeListIndexRetriever = new CalleeListIndexRetriever();
                var recordDBNumberPSource = this.NewLocalSlot(TypeClass.DB_NUMBER);
                var fbCalleeListIndex = calleeListIndexRetriever.GetCalleeListIndexOfFB(
                    (Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)recordDBNumberPSource.IdentManager,
                    (Siemens.Welrator.PlcLanguages.BlockLogic.IPlusCodeBlock)this.Caller,
                    nativeTypeIdOfCaller);

                // A negative index means no entry was found. Throwing here prevents a MOVE_INDEX
                // with an invalid constant index from being emitted.
                if (fbCalleeListIndex < 0)
                {
                    throw new InstructionCompilerException("No FB callee list index found!");
                }

                var calleeRecordPSource = this.NewLocalSlot(TypeClass.CALLEE_TABLE_RECORD);
                var offsetPSource = this.NewLocalSlot(TypeClass.UINT);
                var fbOffsetPSource = this.NewLocalSlot(TypeClass.UINT);

                var fbCalleeListIndexConstant = this.NewNativeConstant(TypeClass.CALLEE_TABLE_INDEX, OperandWidth.x32, fbCalleeListIndex);

                // MOVE_INDEX fills four slots from the callee table entry at the constant index.
                // Only recordDBNumberPSource is used further in this method.
                this.ExpandedLinkList.AddPStmntCopyIn(this.CreateMOVE_INDEX(offsetPSource, fbOffsetPSource, recordDBNumberPSource, calleeRecordPSource, fbCalleeListIndexConstant));

                // Mask out unneeded bits (since the data block DB/FB shares the same space, so macro can decide DB or FB):
                var dbNumberConverted = this.NewLocalSlot(TypeClass.DWORD);
                // Converts the DB number from the record into a DWORD slot so that it can be
                // combined bitwise and compared with dbNumOfPSource.
                this.ExpandedLinkList.AddPStmntCopyIn(this.CreateConvert(TypeClass.CALLEE_TABLE_INDEX, dbNumberConverted, TypeClass.DB_NUMBER, recordDBNumberPSource));
                // The XOR writes back into the same slot it reads and toggles the two bits of
                // 0x03000000. For example, 0x01000005 becomes 0x02000005.
                this.ExpandedLinkList.AddPStmntCopyIn(this.CreateXOR(false, TypeClass.DWORD, dbNumberConverted, dbNumberConverted, this.NewNativeConstant(TypeClass.DWORD, OperandWidth.x32, 0x03000000)));

                // The comparison result is what the MOVE_MIX after the branch writes to
                // InstanceIsExtern, in the same way PTR and SET provide the result in
                // ExpSequence807.
                this.ExpandedLinkList.AddPStmntCopyIn(this.CreateLD_COMP(Condition.NONE, TypeClass.DWORD, dbNumOfPSource, dbNumberConverted));
            }
            else
            {
                // For a caller that is not a multi FB, the comparison is against the RId taken as
                // a DWORD constant at expansion time.
                this.ExpandedLinkList.AddPStmntCopyIn(this.CreateLD_COMP(Condition.NONE, TypeClass.DWORD, dbNumOfPSource, this.NewNativeConstant(TypeClass.DWORD, OperandWidth.x32, (uint)formalParameter.Member.TypeData.GetCurrentRId())));
            }

            this.ExpandedLinkList.AddPStmntCopyIn(this.NewPlusStatement(
                PlusOperator.MOVE_MIX, OperationFlag.Undef, null, new IIdent[]
                {
                    this.NewNativeConstant(TypeClass.WORD, OperandWidth.x24, (uint)PlusNativeSlot.InstanceIsExtern),
                    this.NewNativeConstant(TypeClass.UINT, OperandWidth.x16, 1),
                    this.NewNativeConstant(TypeClass.UINT, OperandWidth.x16, 10),         // 10 = 80BITS = Anzahl der zu kopierenden "WORD x" aus der ANY Variable!!
                    this.NewLocalPtrIndirectConstOffset(localDbanyPointer, 0, false, false, false)
                }));

            // These sizes stay 0 when the member has no BlockSlotPointer. In that case the classic
            // and retain grants are skipped, but the TsV grant is still emitted with size 0.
            int finalClassiclArSize = 0;
            int finalRetainArSize = 0;
            int finalTempArSize = 0;

            IMemoryLayout memLayout = formalParameter.BlockParameterInfo.GetMember().MemoryLayout;

            if (memLayout.BlockSlotPointer != null)
            {
                // Each area size in the layout is in bits and is converted to bytes before it is
                // used as a grant length.
                finalClassiclArSize = BitSizeToByteSize(memLayout.BlockSlotPointer.ClassicAreaSize);
                finalRetainArSize = BitSizeToByteSize(memLayout.BlockSlotPointer.RetainAreaSize);
                finalTempArSize = BitSizeToByteSize(memLayout.BlockSlotPointer.VolatileAreaSize);
            }

            // build DBANY -> instance record
            this.ExpandedLinkList.AddPStmntCopyIn(
                this.CreateNADDR_GRANT(
                    true, finalTempArSize, this.NewCallPointer(realFormalParam.NativeLocationTsV),
                    actualDbanyCreator, dbanyArea,
                    this.NewNativeConstant(TypeClass.DINT, OperandWidth.x24, 0)));
            // The classic and retain location grants are emitted only for areas with a nonzero
            // byte size.
            if (finalClassiclArSize > 0)
            {
                this.ExpandedLinkList.AddPStmntCopyIn(
                    this.CreateNADDR_GRANT(
                        true, finalClassiclArSize, this.NewCallPointer(realFormalParam.NativeLocation),
                        actualDbanyCreator, Area.Classic,
                        this.NewNativeConstant(TypeClass.DINT, OperandWidth.x24, 0)));
            }

            if (finalRetainArSize > 0)
            {
                this.ExpandedLinkList.AddPStmntCopyIn(
                    this.CreateNADDR_GRANT(
                        true, finalRetainArSize, this.NewCallPointer(realFormalParam.NativeLocaionTsR),
                        actualDbanyCreator, Area.Nena_Retain,
                        this.NewNativeConstant(TypeClass.DINT, OperandWidth.x24, 0)));
            }

            // 'Kludge' if INSTANCE OF FB with DI support
            if (actualParameter.ActualMatrixType == ActualParameterType.DB_ANY_Temp)
            {
                // For DB_ANY_Temp actuals the creator ident is recorded under the operand's RefId
                // only the first time. Later expansions with the same RefId keep the ident that
                // was saved first.
                var savedDIIdent = this.DIManager.GetSavedDIIdent(actualParameter.Operand.RefId);
                if (savedDIIdent == null)
                {
                    this.DIManager.SaveDIIdent(actualParameter.Operand.RefId, actualDbanyCreator);
                }
            }
        }

        /// <summary>
        /// Requires INSTANCE_OF types for both the formal and the actual, and throws
        /// PlusExpandException otherwise. The operand must also implement ISimaticStorage: the
        /// as-cast yields null otherwise, and the HasIndex read then throws. An indexed operand is
        /// resolved at runtime, and any other operand is granted at offsets computed now.
        /// </summary>
        private void ExpSequence807(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            if (!(formalParameter is FormalInstanceOfInfo))
            {
                throw new PlusExpandException("Formalparameter is not INSTANCE_OF");
            }

            if (!(actualParameter is ActualInstanceOfAccessInfo))
            {
                throw new PlusExpandException("Actualparameter is not INSTANCE_OF");
            }

            var operand = actualParameter.Operand;
            var realFormalParam = formalParameter as FormalInstanceOfInfo;
            var realActualParam = actualParameter as ActualInstanceOfAccessInfo;
            INativeIdent localDbanyPointer;

            // If we evtalin multi, we do not have a constant dbnumber, we have to create the correct DBANY at runtime!
            ISimaticStorage actualOp = realActualParam.Operand as ISimaticStorage;

            // Each of the three areas gets its own runtime index access. The classic and retain
            // results go straight to the formal's locations. The volatile result goes to a local
            // pointer and is then copied into the TsV location, so the local pointer stays
            // available for the InstanceBlockValid write below. Only the classic call passes true
            // as the fifth argument.
            if (actualOp.HasIndex == HasIndex.HasIndexer)
            {
                localDbanyPointer = this.NewLocalPointer();
                CreateMultiInstanceVarIndexAccess(this.NewCallPointer(realFormalParam.NativeLocation), operand, InsertPos.CopyIn, MemoryArea.Classic, true, actualParameter);
                CreateMultiInstanceVarIndexAccess(this.NewCallPointer(realFormalParam.NativeLocaionTsR), operand, InsertPos.CopyIn, MemoryArea.Nena_Retain, false, actualParameter);
                CreateMultiInstanceVarIndexAccess(localDbanyPointer, operand, InsertPos.CopyIn, MemoryArea.Nena_Volatile, false, actualParameter);

                this.ExpandedLinkList.AddPStmntCopyIn(this.CreateMOVE_NADDR(this.NewCallPointer(realFormalParam.NativeLocationTsV), localDbanyPointer));

                // PTR followed by SET loads a true result, and the MOVE_MIX then writes it to
                // InstanceBlockValid through the local DBANY pointer.
                this.ExpandedLinkList.AddPStmntCopyIn(this.NewPlusStatement(PlusOperator.PTR, null, new IIdent[] { localDbanyPointer }));
                this.ExpandedLinkList.AddPStmntCopyIn(this.NewPlusStatement(PlusOperator.SET));
                this.ExpandedLinkList.AddPStmntCopyIn(this.NewPlusStatement(
                        PlusOperator.MOVE_MIX,
                        OperationFlag.Undef,
                        null,
                        new IIdent[] {
                            this.NewNativeConstant(TypeClass.WORD, OperandWidth.x24, (uint)PlusNativeSlot.InstanceBlockValid),
                            this.NewNativeConstant(TypeClass.UINT, OperandWidth.x16, 1),
                            this.NewNativeConstant(TypeClass.UINT, OperandWidth.x16, 10),         // 10 = 80BITS = Anzahl der zu kopierenden "WORD x" aus der ANY Variable!!
                            this.NewLocalPtrIndirectConstOffset(localDbanyPointer, 0, false, false, false)
                        }));
            }
            else
            {
                // The non-indexed operand must be an IGlobalAccess, which gives a constant DB
                // number. Sizes come from the member's MultiFB layout and offsets from
                // GetOffsetSumForMultiFB per area. This path writes no InstanceBlockValid or
                // InstanceIsExtern flags.
                IGlobalAccess globalOperand = operand as IGlobalAccess;

                int dbNumber = globalOperand.DBNumber;

                IMultiFBLayout multiLayout = ((ISimaticStorage)globalOperand).GetMember().MemoryLayout.MultiFB;
                int classicSize   = multiLayout.ClassicAreaSize;
                int retainSize    = multiLayout.RetainAreaSize;
                int temporarySize = multiLayout.VolatileAreaSize;

                // The offset sums are cast to int because NewTempGlobal takes int offsets.
                int classicOffset   = (int)PlusExpandUtilities.GetOffsetSumForMultiFB(MemoryArea.Classic, globalOperand);
                int retainOffset    = (int)PlusExpandUtilities.GetOffsetSumForMultiFB(MemoryArea.Nena_Retain, globalOperand);
                int temporaryOffset = (int)PlusExpandUtilities.GetOffsetSumForMultiFB(MemoryArea.Nena_Volatile, globalOperand);

                // build DBANY -> instance record
                this.ExpandedLinkList.AddPStmntCopyIn(
                    this.CreateNADDR_DIRECT_GRANT(
                        true, PlusExpandUtilities.CalcSizeInBytes(classicSize),
                        this.NewCallPointer(realFormalParam.NativeLocation),
                        this.NewTempGlobal(dbNumber, ParameterArea.Classic, classicOffset)));
                // Unlike ExpSequence806, all three direct grants are emitted even when an area
                // size is 0. Each size passes through CalcSizeInBytes.
                this.ExpandedLinkList.AddPStmntCopyIn(
                    this.CreateNADDR_DIRECT_GRANT(
                        true, PlusExpandUtilities.CalcSizeInBytes(retainSize),
                        this.NewCallPointer(realFormalParam.NativeLocaionTsR),
                        this.NewTempGlobal(dbNumber, ParameterArea.Retain, retainOffset)));
                this.ExpandedLinkList.AddPStmntCopyIn(
                    this.CreateNADDR_DIRECT_GRANT(
                        true, PlusExpandUtilities.CalcSizeInBytes(temporarySize),
                        this.NewCallPointer(realFormalParam.NativeLocationTsV),
                        this.NewTempGlobal(dbNumber, ParameterArea.Temporary, temporaryOffset)));
            }
        }

        /// <summary>
        /// Native idents are returned unchanged. Other idents are expanded at insertPos, and when
        /// ExpandAccess returns null the original ident is returned instead, so the result is never
        /// null for a non-null input. Actual infos are fetched even for native idents, where they
        /// go unused.
        /// </summary>
        private IIdent ExpandIndexAccess(IIdent indexIdent, InsertPos insertPos)
        {
            IIdent returnIdent;
            var actualParam = this.ParamManager.GetActualInfos(indexIdent, true);

            if (indexIdent is INativeIdent)
            {
                returnIdent = indexIdent;
            }
            else
            {
                returnIdent = this.ExpandAccess(actualParam,
                    insertPos,
                    false,
                    false,
                    false,
                    true);
            }

            if (returnIdent == null)
            {
                returnIdent = indexIdent;
            }

            // Callback statements are added only when both CreateIndexTCS and IsDebuggingEnabled
            // are set. Each callback receives the expanded ident and the original ident, which
            // must both be IOperand, and its statements are added at insertPos in callback order.
            if (this.DIManager.CreateIndexTCS)
            {
                // debugging of external data blocks must work: here we must save the indexIdent
                if (this.DIManager.IsDebuggingEnabled)
                {
                    foreach (var expandCallback in this.m_ExpandCallbacks)
                    {
                        var stmts = expandCallback.OnIndex((IOperand)returnIdent, (IOperand)indexIdent, null);
                        foreach (var pStmnt in stmts)
                        {
                            AddPStmnt(pStmnt, insertPos);
                        }
                    }
                }
            }

            return returnIdent;
        }

        /// <summary>
        /// Throws on an Undef type. insertPos must be CopyIn or CopyOut, because for any other
        /// value convStmnts stays null and the loops at the end throw. After the conversion is
        /// built, each statement gets a UID and has its operands expanded, and only then are all
        /// statements inserted.
        /// </summary>
        private void CreateConvert(IBlockParameterInfo formalParam, ActualAccessInfo actualParam, TypeClass destType, ref IIdent destIdent, TypeClass srcType, ref IIdent srcIdent, InsertPos insertPos, ICallExpandImplicitConvertHelper impliciter)
        {
            if (destType == TypeClass.Undef || srcType == TypeClass.Undef)
            {
                throw new PlusExpandException("type is undef.");
            }

            IList<IPlusStatement> convStmnts = null;

            if (insertPos == InsertPos.CopyIn)
            {
                // The lambda can run once per conversion step. convertCount limits the copy-in
                // callbacks and the watched-parameter entry to the first step. For example, a
                // conversion with three steps runs the lambda three times, but only the first run
                // prepends callback statements.
                var convertCount = 0;

                convStmnts = impliciter.ConvertInIfNeeded(srcIdent, srcType, destType, ref destIdent,
                                      (infoBase, convertSource, convertDest, stmt) =>
                                      {
                                          var copyInStmnt = new List<IPlusStatement>();

                                          // Only call the word watch hooks when we implicitly convert the parameter and not in case of array copy code
                                          if (convertCount < 1)
                                          {
                                              var opToConvert = (IOperand)convertSource;
                                              // For the char-in-string pair the watched operand is
                                              // the conversion's destination rather than its
                                              // source.
                                              if (infoBase is SGetCharInStringPair)
                                              {
                                                  opToConvert = (IOperand)convertDest;
                                              }

                                              this.CallCopyInCallBacks(opToConvert, PlusExpand.Type.FromTypeAndSize(actualParam.SwType, (uint)actualParam.SizeInBitsActual), copyInStmnt.Add, actualParam);

                                              // for backwards compatibility. We watch the parameter only once.
                                              this.m_AlreadyWatchedParameters.Add(formalParam);
                                              convertCount++;
                                          }

                                          // Callback statements come before the conversion
                                          // statements of the same step.
                                          return copyInStmnt.Concat(this.m_ParameterConvertCallback(infoBase, convertSource, convertDest, stmt));
                                      }, m_ParameterLanguageElementId);
            }
            else if (insertPos == InsertPos.CopyOut)
            {
                // This value is overwritten on every step, so after ConvertOutIfNeeded it holds
                // the operand of the last step, or stays null if no step ran.
                IOperand destOfLastConversion = null;

                convStmnts = impliciter.ConvertOutIfNeeded(destIdent, destType, srcType, ref srcIdent,
                                       (infoBase, convertSource, convertDest, stmt) =>
                                       {
                                           if (infoBase is SSetCharInStringPair)
                                           {
                                               destOfLastConversion = (IOperand)convertSource;
                                           }
                                           else
                                           {
                                               destOfLastConversion = (IOperand)convertDest;
                                           }

                                           return this.m_ParameterConvertCallback(infoBase, convertSource, convertDest, stmt);
                                       }, m_ParameterLanguageElementId);

                if (destOfLastConversion != null)
                {
                    // Copy-out callbacks run only after all steps and append to convStmnts through
                    // Add, so their statements follow the conversion statements.
                    this.CallCopyOutCallBacks(destOfLastConversion, PlusExpand.Type.FromTypeAndSize(actualParam.SwType, (uint)actualParam.SizeInBitsActual), convStmnts.Add, actualParam);

                    // for backwards compatibility. We watch the parameter only once.
                    this.m_AlreadyWatchedParameters.Add(formalParam);
                }
            }

            // if the implicit conversion is done by executing a callstack call, we need an UID
            // and we need to expand the access to the operand of the callstack call if neccessary
            foreach (var s in convStmnts)
            {
                var indexOfOp = 0;

                // A UID of 0 counts as unassigned. Statements that already carry a UID keep it.
                if (s.UId == 0)
                {
                    s.UId = this.GetNextStatementUID();
                }

                foreach (var op in s.Operands)
                {
                    // Each operand is expanded at the same insertPos. Its write flag is looked up
                    // by position through indexOfOp, which must advance exactly once per operand
                    // to stay aligned.
                    var opActualInfo = this.ParamManager.GetActualInfos(op.Operand, true);
                    var newOp = this.ExpandAccess(opActualInfo, insertPos, false, s.IsWriteAccess(indexOfOp), false, true);
                    op.Operand = newOp;
                    indexOfOp++;
                }
            }

            // insert stmnt
            foreach (var s in convStmnts)
            {
                // Insertion comes last, so every statement already has a UID and expanded operands
                // when it enters the list, and statements keep the order the converter produced.
                this.AddPStmnt(s, insertPos);
            }
        }
    }
}
#pragma warning restore CS1591 // restore warnings
