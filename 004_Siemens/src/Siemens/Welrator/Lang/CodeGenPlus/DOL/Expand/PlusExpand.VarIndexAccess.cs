using System;
using System.Linq;

using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Comp;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentAccess;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Statement;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Statement.DOLPlus;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Statement.DOLBasic;
using Siemens.Welrator.Lang.IdentManager.TCInternal.StatementTypes;

using Siemens.Welrator.Lang.Common.DOLExternal;
using Siemens.Automation.Utilities.DOLExternal.Comp;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using PLRegexType = Siemens.Welrator.PlcLanguages.PLRegExType;
using Siemens.Welrator.PlcLanguages.ActivationDbTypes.HwVariableAccessInfo;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.DOLSortedElements;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
	public sealed partial class PlusExpand : PlusExpandBase
	{
        /// <summary>
        /// Creates the dynamic access pointer for the given statement.
        /// <para>Depending on the <see cref="Siemens.Simatic.PlcLanguages.BlockLogic.IPlusCodeBlock.LanguageLevel">LanguageLevel</see> and the
        /// access itself, the processing of the dynamic access depends either on "slowness" or "access length" or both. Hence, you can control
        /// the output depending on the <paramref name="checkGrantSize"/>.
        /// </para>
        /// </summary>
        /// <param name="write">Specifies if it is read or write access.</param>
        /// <param name="actAccessInfo">Additional info of the actual access.</param>
        /// <param name="insertPos">Defines the position where the new statements are inserted.</param>
        /// <param name="usePtrCopyInOut">Specifies if a copy in out variable should be used for the access pointer.</param>
        /// <param name="grantToParent"> Specifies if the grant should be reduced by the insufficient array elements at runtime.</param>
        /// <param name="dereference"> Specifies if pointer dereferencing is used.</param>
        /// <param name="checkGrantSize">Specifies if a slow pointer should be created.
        /// The parameter is false by default.</param>
        private INativeIdent CreateVarIndexAccess(bool write, ActualVariableIndexAccessInfo actAccessInfo,
            InsertPos insertPos, bool usePtrCopyInOut, bool grantToParent, bool dereference, bool checkGrantSize = false)
        {
            INativeIdent accessPtrBlock = null;

            // This check is required otherwise potential endless loop
            if (actAccessInfo.Operand is IDataTypeAccess)
            {
                // IDataTypeAccess operands are rejected up front, because processing them here
                // could lead to an endless loop.
                throw new PlusExpandException("Var index access is not allowed for IDataTypeAccess.");
            }

            if (actAccessInfo.IsIECTIMER)
            {
                // IEC timer accesses are redirected to their temporary parent ident, and the
                // access info is re-read for that parent before any pointer is built.
                IIdent helperIvAccess = IdentManager.IdentFactory.GetTempParentIdent(actAccessInfo.Operand as ISimaticStorage);
                actAccessInfo = (ActualVariableIndexAccessInfo)ParamManager.GetActualInfos(helperIvAccess, true);
            }

            if (!checkGrantSize)
            {
                // For one-dimensional variable indices, or arrays that need a variable-length
                // sequence, the choice depends on language level: the LL6 sequence from level 6,
                // the LL3 sequence from level 3, and the one-dimensional fallback below that.
                if (IsOneDimensionalVarIndex(actAccessInfo.Operand as ISimaticStorage)
                    || PlusExpandUtilities.NeedsVariableLengthArrayAccessSequence(actAccessInfo.Operand))
                {
                    if (LanguageLevel >= 6)
                    {
                        accessPtrBlock = CreateLL6VarIndexAccess(write, actAccessInfo, insertPos, usePtrCopyInOut, dereference);
                    }
                    // TIA: Since language level 3 and above we have variable access sequences in any array dimensions, therefore we have to use the LL3 variable access sequences.
                    else if (LanguageLevel >= 3)
                    {
                        accessPtrBlock = CreateLL3VarIndexAccess(write, actAccessInfo, insertPos, usePtrCopyInOut, dereference);
                    }
                    else
                    {
                        accessPtrBlock = CreateOneDimensionalVarIndexAccess(write, actAccessInfo, insertPos, usePtrCopyInOut, grantToParent, dereference);
                    }
                }
                else if (!grantToParent && LanguageLevel >= 3)
                {
                    if (LanguageLevel >= 6)
                    {
                        accessPtrBlock = CreateLL6VarIndexAccess(write, actAccessInfo, insertPos, usePtrCopyInOut, dereference);
                    }
                    else
                    {
                        accessPtrBlock = CreateLL3VarIndexAccess(write, actAccessInfo, insertPos, usePtrCopyInOut, dereference);
                    }
                }
                else
                {
                    accessPtrBlock = CreateGeneralVarIndexAccess(write, actAccessInfo, insertPos, usePtrCopyInOut, grantToParent, dereference);
                }
            }
            else
            {
                // When checkGrantSize is set, the general path is always used, regardless of
                // language level or index shape.
                accessPtrBlock = CreateGeneralVarIndexAccess(write, actAccessInfo, insertPos, usePtrCopyInOut, grantToParent, dereference);
            }

            // When debugging store dynamic access. Basically done for TCS pointers only...
            if (DIManager.IsDebuggingEnabled)
            {
                IOperand dynAccess;
                if (dereference)
                {
                    dynAccess = accessPtrBlock;
                }
                else
                {
                    // Without dereferencing, the debug info stores an indirect access at offset 0
                    // through the created pointer, rather than the pointer itself.
                    dynAccess = IdentManager.IdentFactory.CreateNativeIndirect(accessPtrBlock.RefId, 0, false, PlusExpandUtilities.IsTypeSafe(actAccessInfo.ParameterArea));
                }

                // There's only one dynamic access per statement, the last one will be used...
                if (insertPos == InsertPos.CopyIn || insertPos == InsertPos.CopyOut)
                {
                    if (DIManager.GetSavedDIIdent(actAccessInfo.Operand.RefId) == null)
                    {
                        DIManager.SaveDIIdent(actAccessInfo.Operand.RefId, dynAccess);
                    }
                }
            }

            return accessPtrBlock;
        }

        /// <summary>
        /// Checks if an ident is a one dimensional array with variable index or a structure arrays (which might also use unknown bounds).
        /// </summary>
        /// <param name="operand">The ident that we check.</param>
        /// <returns>A boolean that describes if the ident is a 1-dim variable index array.</returns>
        private bool IsOneDimensionalVarIndex(ISimaticStorage operand)
        {
            if (operand == null)
            {
                throw new PlusExpandException("Access can not have variable offset.");
            }

            if (operand.HasIndex != HasIndex.VariableIndex && !PlusExpandUtilities.NeedsVariableLengthArrayAccessSequence(operand))
            {
                throw new PlusExpandException("Access has no variable index and no unknwon bounds.");
            }

            ISimaticStorage simaticStorage = operand;
            IBaseIdentManager identManager = simaticStorage.IdentManager;

            int index = 0;

            // For global and data type accesses the first base access object is skipped, so the
            // scan starts at index 1.
            if (operand is IGlobalAccess)
            {
                index = 1;
            }
            if (operand is IDataTypeAccess) //handle IIDataTypeAccess like IIGlobalAccess
            {
                index = 1;
            }

            bool first = false;

            for (; index < simaticStorage.BaseAccessObjects.Length; index++)
            {
                IBaseAccessObject baseAccObj = simaticStorage.BaseAccessObjects[index];

                // The result is true only when exactly one level has a variable index and that
                // level is one-dimensional. A second variable-index level returns false, and no
                // such level at all also returns false.
                if (PlusExpandUtilities.LevelHasVarIndex(baseAccObj, identManager) == true)
                {
                    if (!first)
                    {
                        if (!PlusExpandUtilities.LevelIsOneDimensionalVarIndex(baseAccObj, identManager))
                        {
                            return false;
                        }
                        first = true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return first;
        }

        /// <summary>
        /// Creates a pointer to an array and store it to a new local pointer.
        /// </summary>
        /// <param name="isWrite">The access to the pointer will be read or write</param>
        /// <param name="actualAccessInfo">The access info about the array</param>
        /// <param name="insertPos">If you want to insert a copy-in or copy-out array</param>
        /// <param name="usePtrCopyInOut">Do you use the new pointer as a copy-in copy-out variable</param>
        /// <param name="grantLength">The grant-length toward the end of the array that should be checked.</param>
        /// <returns>The new local pointer, that points on an array</returns>
        private INativeIdent CreateArrayAccessPointer(
            bool isWrite, ActualAccessInfo actualAccessInfo,
            InsertPos insertPos, bool usePtrCopyInOut, int grantLength)
        {
            IIdent accessOperand = actualAccessInfo.Operand;
            ActualAccessInfo actualAccessTemp = null;
            bool isArrayStructWithConstantBoundsSimpleType =
                !PlusExpandUtilities.NeedsVariableLengthArrayAccessSequence(accessOperand);

            INativeIdent accessPtrBlock = null;

            // The cast assumes the caller always passes an ActualVariableIndexAccessInfo. Any
            // other type throws InvalidCastException here.
            int baseOffset = ((ActualVariableIndexAccessInfo)actualAccessInfo).GetBaseOffset();

            bool dereference = PlusExpandUtilities.IsAccessDeref(actualAccessInfo.Operand);

            if (accessOperand is IGlobalAccess)
            {
                accessPtrBlock = usePtrCopyInOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();
                IGlobalAccess access = accessOperand as IGlobalAccess;

                IIdent globRange = NewTempGlobal(access.DBNumber, actualAccessInfo.ParameterArea, baseOffset);
                AddPStmnt(CreateNADDR_DIRECT_GRANT(isWrite, grantLength, accessPtrBlock, globRange), insertPos);
            }
            else if (accessOperand is ISimpleAccess)
            {
                accessPtrBlock = usePtrCopyInOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();

                ISimpleAccess access = accessOperand as ISimpleAccess;
                IIdent simpRange = NewTempSimple(access.Range, OperandWidth.WBIT, (uint)baseOffset, access.SimAccModifier);
                AddPStmnt(CreateNADDR_DIRECT_GRANT(isWrite, grantLength, accessPtrBlock, simpRange), insertPos);
            }
            else if (accessOperand is IInterfaceAccess)
            {
                IInterfaceAccess interAccess = null;
                // When non-persistent FB references are supported and an FB dereference needs an
                // array sequence, the access info is replaced by the one for the first REF_TO. The
                // original is kept in actualAccessTemp, which later selects the TEMP handling.
                if( PlusExpandUtilities.IsNonPersistentFbtReferenceSupported( m_block ) && PlusExpandUtilities.IsAccessDerefOfFbt( accessOperand ) && PlusExpandUtilities.NeedsArrayAccessSequence( accessOperand ) )
                {
                    // Check is required to ensure we access the variable not the dereferenced pointer in LL7+, but not for single pointer.
                    ISimaticStorage temp = IdentManager.IdentFactory.GetIdentToFirstREF_TO( actualAccessInfo.Operand as ISimaticStorage ) as ISimaticStorage;

                    actualAccessTemp = actualAccessInfo;
                    actualAccessInfo = ParamManager.GetActualInfos( temp, true );

                    interAccess = actualAccessInfo.Operand as IInterfaceAccess;
                }
                else
                {
                    interAccess = accessOperand as IInterfaceAccess;
                }

                if (interAccess.Section == Section.TEMP)
                {
                    if (actualAccessTemp != null)
                    {
                        // If temp-access also has previous access of pointer type we need to use this instead of original access,
                        // because the original access might be virtual (especially for LL7+).
                        if (PlusExpandUtilities.IsRootTempReference(accessOperand))
                        {
                            ActualInstanceOfAccessInfo aioai = actualAccessInfo as ActualInstanceOfAccessInfo;

                            // For a temp-rooted reference reached through a REF_TO, the existing
                            // pointer location is returned directly, without emitting any
                            // statements.
                            return NewLocalPointer(aioai.NativeLocationTsV);
                        }
                        else
                        {
                            accessPtrBlock = usePtrCopyInOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();
                            ParameterArea paramArea = ParameterArea.TEMP;
                            if (PlusExpandUtilities.IsTypeSafe(interAccess.AccessedArea))
                            {
                                paramArea = ParameterArea.TEMP_TYPSAFE;
                            }
                            IIdent tmpRange = IdentManager.IdentFactory.CreateInterfaceAccess(null, (uint)baseOffset, OperandWidth.WBIT, paramArea);
                            AddPStmnt(CreateNADDR_DIRECT_GRANT(isWrite, grantLength, accessPtrBlock, tmpRange), insertPos);
                        }
                    }
                    else if (PlusExpandUtilities.IsRootTempReference(accessOperand))
                    {
                        return NewLocalPointer(actualAccessInfo.NativeLocation);
                    }
                    else
                    {
                        accessPtrBlock = usePtrCopyInOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();
                        ParameterArea paramArea = ParameterArea.TEMP;
                        if (PlusExpandUtilities.IsTypeSafe(interAccess.AccessedArea))
                        {
                            paramArea = ParameterArea.TEMP_TYPSAFE;
                        }
                        IIdent tmpRange = IdentManager.IdentFactory.CreateInterfaceAccess(null, (uint)baseOffset, OperandWidth.WBIT, paramArea);
                        AddPStmnt(CreateNADDR_DIRECT_GRANT(isWrite, grantLength, accessPtrBlock, tmpRange), insertPos);
                    }
                }
                else
                {
                    INativeIdent blockPtr = NewBlockPointer(actualAccessInfo.NativeLocation);

                    // When the root is a temp reference, the block pointer already is the access
                    // pointer, so no offset or grant is added.
                    if (PlusExpandUtilities.IsRootTempReference(accessOperand))
                    {
                        // The actual access area has to be a pointer and additionally the root point must be a temp variable
                        return blockPtr;
                    }

                    accessPtrBlock = usePtrCopyInOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();
                    AddPStmnt(CreateADDOFF(accessPtrBlock, blockPtr, baseOffset), insertPos);

                    // An explicit grant length is emitted only for constant-bounds arrays, and
                    // only when the debug switch is on.
                    if ((isArrayStructWithConstantBoundsSimpleType) &&
                        (((IPlusCodeBlock)Caller).DebugSwitch != DebugSwitch.Off))
                    {
                        AddPStmnt(CreateNADDR_GRANT_LEN(isWrite, grantLength, accessPtrBlock), insertPos);
                    }
                }
            }
            else
            {
                throw new PlusExpandException("This ident cannot have variable index array access");
            }

            return accessPtrBlock;
        }
        private INativeIdent CreateOneDimensionalVarIndexAccess(bool write, ActualVariableIndexAccessInfo actAccessInfo,
            InsertPos insertPos, bool usePtrCopyInOut, bool grantToParent, bool dereference)
        {
            // First store final index in temp array, if not already a temp one (Including OUT and INOUT)
            IIdent tempIndex = NewLocalSlot(TypeClass.BOOL);
            // The boolean state is stored before the offset sequence and reloaded at the end,
            // because the instructions emitted in between may overwrite it.
            AddPStmnt(CreateST(tempIndex), insertPos);

            // Grant as expected
            int grantLength = GetOneDimensionalArrayGrantLength(actAccessInfo, MemoryArea.Default);
            INativeIdent accessPtrBlock = CreateArrayAccessPointer(write, actAccessInfo, insertPos, usePtrCopyInOut, grantLength);
            IIdent tmpIVlocal = actAccessInfo.Operand;

            // Create ADDOFF with var index for additional offset
            INativeIdent arrayOffset = CreateOneDimensionalArrayOffsetSequence(tmpIVlocal, insertPos, MemoryArea.Default, usePtrCopyInOut);

            // Dereference if required
            if (dereference)
            {
                bool isByteBool = false;
                if (actAccessInfo.Operand is ISimaticStorage)
                {
                    isByteBool = ((ISimaticStorage)actAccessInfo.Operand).IsByteBool;
                }
                accessPtrBlock = NewLocalPtrIndirectSlotOffset(accessPtrBlock, arrayOffset, false, PlusExpandUtilities.IsTypeSafe(actAccessInfo.ParameterArea), isByteBool);
            }
            else
            {
                AddPStmnt(CreateADDOFF(accessPtrBlock, accessPtrBlock, arrayOffset), insertPos);
            }

            // and back again
            AddPStmnt(CreateLD_BOOL(tempIndex), insertPos);

            return accessPtrBlock;
        }
        private void CreateMultiInstanceVarIndexAccess(INativeIdent accessPtr, IOperand operand, InsertPos insertPos,
            MemoryArea area, bool createIndexTcs, ActualAccessInfo access)
        {
            int areaByteSize = 0;
            ISimaticStorage simStor = operand as ISimaticStorage;
            IGlobalAccess global = operand as IGlobalAccess;

            int baseOffset = PlusExpandUtilities.GetBaseOffset(area, access);
            IIdent index;

            //we can not create index TCS for variable indices because the index
            //of a multi instance must be fix. The complete access must be recalculated with WR_VARF_TCS
            bool oldCreateIndexTCS = DIManager.CreateIndexTCS;
            DIManager.CreateIndexTCS = createIndexTcs;
            INativeIdent offset = RuntimeOffsetSequence(simStor, accessPtr, baseOffset, insertPos, false, false, area, 0, out index);
            DIManager.CreateIndexTCS = oldCreateIndexTCS;

            areaByteSize = PlusExpandUtilities.GetMultiInstAreaByteSize(simStor, area);

            // Non-global areas grant the multi-instance area size from the instance block pointer.
            // Global areas build the pointer through the DB number and range instead.
            if (global == null)
            {
                IIdent areaSize = NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, areaByteSize);
                AddPStmnt(CreateADDOFF_GRANT(accessPtr,
                    access != null && access.IsInNative ? NewBlockPointer(
                        PlusExpandUtilities.GetNativeLocation(access as ActualInstanceOfAccessInfo, area)) :
                        NewBlockPtrOwnInst(PlusExpandUtilities.MemoryAreaToParamArea(area)),
                    offset, areaSize), insertPos);
            }
            else
            {
                AddPStmnt(CreateNADDR_GRANT_BLOCK(true, accessPtr,
                    NewNativeConstant(TypeClass.INT, OperandWidth.WORD, global.DBNumber),
                    GetDBRange(PlusExpandUtilities.MemoryAreaToParamArea(area)),
                    offset, NewNativeConstant(TypeClass.INT, OperandWidth.WORD, areaByteSize)),
                    insertPos);
            }
        }
        /// <summary>
        /// Creation of a dynamic access pointer for a single array or a structure with constant bounds.
        /// </summary>
        /// <returns>Dynamic access pointer.</returns>
        private INativeIdent CreateGeneralVarIndexAccess(bool write, ActualVariableIndexAccessInfo actAccessInfo,
            InsertPos insertPos, bool usePtrCopyInOut, bool grantToParent, bool dereference)
        {
            IIdent accessOperand = actAccessInfo.Operand;
            IIdent areaId = null;
            IIdent dbRange = null;
            IIdent saveBoolPointer = null;
            IIdent tempMaximum = null;
            IIdent negPtrOffset = null;
            INativeIdent accessTemp = null;
            bool usedBoundsForParentSizeCalculationLL6 = false;   //information is needed for the LL6 and below mode because the offset range in the TEMP area for the pointer is wrong

            // Below language level 6 the boolean state is saved to a local slot here and reloaded
            // after the pointer sequence, because the generated instructions may overwrite it. At
            // level 6 and above this is not done.
            if (LanguageLevel < 6)
            {
                // First store final index in temp array, if not already a temp one (Including OUT and INOUT)
                saveBoolPointer = NewLocalSlot(TypeClass.BOOL);
                AddPStmnt(CreateST(saveBoolPointer), insertPos);
            }

            if (accessOperand is IInterfaceAccess)
            {
                IInterfaceAccess interAccess = accessOperand as IInterfaceAccess;

                // Don't get confused by access to OUT and INOUT
                bool isTempReference = PlusExpandUtilities.IsRootTempReference(interAccess);

                // A TEMP access that is not rooted in a temp reference has a fixed area id of 0
                // and a range chosen by type safety. Every other interface access reads area,
                // range and offset at runtime from the stored pointer.
                if (interAccess.Section == Section.TEMP && isTempReference == false)
                {
                    // Range of temp access is 4 byte full UDINT in LL<6, 4 byte masked UINT and PARAMETER area otherwise
                    areaId = NewNativeConstant(TypeClass.UDINT, OperandWidth.DWORD, 0);
                    OperandRange memAreaId = OperandRange.RNG_TMP;
                    if (PlusExpandUtilities.IsTypeSafe(interAccess.AccessedArea))
                    {
                        memAreaId = OperandRange.RNG_ISMP;
                    }
                    dbRange = NewNativeConstant(TypeClass.UDINT, OperandWidth.DWORD, PlusExpandUtilities.AreaToBitCoding(memAreaId));
                }
                else
                {
                    // The range is stored in a variable and has to be read from here.
                    areaId = NewLocalSlot(TypeClass.UINT);
                    dbRange = NewLocalSlot(TypeClass.BYTE);
                    // This slot is reserved here even when it is only filled later, so that temp
                    // slot allocation maps it correctly.
                    negPtrOffset = NewLocalSlot(TypeClass.DINT);    //asks liveness analysis to reserve the temp slot and creates a correct mapping
                    if (isTempReference && interAccess.Section == Section.TEMP)
                    {
                        accessTemp = NewLocalPointer(actAccessInfo.NativeLocation);
                    }
                    else if (actAccessInfo.IsInNative)
                    {
                        accessTemp = NewBlockPointer(actAccessInfo.NativeLocation);
                    }
                    else
                    {
                        accessTemp = NewBlockPtrOwnInst(actAccessInfo.ParameterArea);
                    }

                    // #63663 The bounds of the last dim might be unknown, we need to store the maximum and minimum, because the generic code doesn't handle unknwon bounds

                    if (PlusExpandUtilities.IsParentArrayWithUnknownBounds(interAccess.BaseAccessObjects[interAccess.BaseAccessObjects.Length - 1]))
                    {
                        // and for the 'transparent' offset we need the difference between min and max struct as well
                        usedBoundsForParentSizeCalculationLL6 = true;
                        tempMaximum = NewLocalSlot(TypeClass.LINT);
                        // When the parent array has unknown bounds, the four-value move also loads
                        // the maximum into tempMaximum. The grant calculation further down then
                        // uses this runtime value in place of a constant parent size.
                        AddPStmnt(CreateMOVE_NADDR_4((INativeIdent)areaId, (INativeIdent)dbRange, (INativeIdent)negPtrOffset, (INativeIdent)tempMaximum, accessTemp), insertPos);
                    }
                    else
                    {
                        AddPStmnt(CreateMOVE_NADDR_3((INativeIdent)areaId, (INativeIdent)dbRange, (INativeIdent)negPtrOffset, accessTemp), insertPos);
                    }
                }
            }
            else if (accessOperand is IGlobalAccess)
            {
                IGlobalAccess glAcc = accessOperand as IGlobalAccess;
                INativeIdent dbNoPointer = NewLocalPointer();
                areaId = NewLocalSlot(TypeClass.UINT);

                dbRange = GetDBRange(actAccessInfo.ParameterArea);

                if (LanguageLevel < 6)
                {
                    // Prepare local pointer with valid link.
                    AddPStmnt(CreateNADDR_DIRECT(dbNoPointer, NewTempGlobal(
                               glAcc.DBNumber, actAccessInfo.ParameterArea)), insertPos);

                    // Copy DBNo to UINT
                    AddPStmnt(CreateMOVE_DBNO((INativeIdent)areaId, dbNoPointer), insertPos);
                }
                else
                {
                    // From language level 6 on, the DB number is a constant. Below that it is
                    // copied at runtime out of a pointer that was prepared with NADDR_DIRECT.
                    areaId = NewNativeConstant(TypeClass.UDINT, OperandWidth.DWORD, glAcc.DBNumber);
                }
            }
            else if (accessOperand is ISimpleAccess)
            {
                ISimpleAccess simpAcc = accessOperand as ISimpleAccess;
                areaId = NewNativeConstant(TypeClass.UDINT, OperandWidth.DWORD, 0);

                OperandRange range = simpAcc.Range;
                dbRange = NewNativeConstant(TypeClass.UDINT, OperandWidth.DWORD, PlusExpandUtilities.AreaToBitCoding(range));
            }
            else
            {
                throw new PlusExpandException("This ident can not have variable index.");
            }

            IIdent offsetPtrIdent = null;
            INativeIdent runtimeOffset = RuntimeOffsetSequence(actAccessInfo.Operand, accessTemp,
                actAccessInfo.GetBaseOffset(), insertPos, usePtrCopyInOut,
                grantToParent, MemoryArea.Default, actAccessInfo.RelSliceBitOffset, out offsetPtrIdent);

            //if we have a negativ pointer offset we must add this offset to the runtimeoffset too. Otherwise we would create a pointer
            //which would point to code. This is invalid!
            if (accessOperand is IInterfaceAccess && negPtrOffset != null)
            {
                // The negative pointer offset read from the stored pointer is added to the runtime
                // offset. Without it the resulting pointer would be shifted and would point
                // outside the data area.
                AddPStmnt(CreateADD(TypeClass.UDINT, runtimeOffset, negPtrOffset, runtimeOffset), insertPos);
            }

            INativeIdent accessPtr = usePtrCopyInOut ? NewLocalPointerCopyInOut(false) : NewLocalPointer();
            IIdent grantIdent = null;

            // Grant as expected, but NOT for fixed sized arrays (in TC6)
            // We need to take care of grant (reduce only the parent size) in case when toplevel structure unknown bounds array is grated to max allocation possible
            if (grantToParent && offsetPtrIdent != null)
            {
                if (offsetPtrIdent is INativeIdent)
                {
                    grantIdent = offsetPtrIdent;
                }

                if (offsetPtrIdent is INativeIdent)
                {
                    if (!usedBoundsForParentSizeCalculationLL6)
                    {
                        // Bounds must not be utilized twice, but this might happen for some edge cases.
                        // If a bound is used already. We calculate the size additionally, for those cases.
                        int paramSize = PlusExpandUtilities.GetParentSize(accessOperand as ISimaticStorageExtended);
                        if (!actAccessInfo.IsByteBool &&
                            actAccessInfo.Type == TypeClass.BOOL)  // address of a bit, needs normalization
                        {
                            paramSize += 7;
                        }
                        paramSize /= 8;   // full bytes, no bits where granted
                        tempMaximum = NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, paramSize);
                    }
                    // The shift right by 3 turns the runtime bit offset into a byte offset, so the
                    // subtraction below works in bytes on both operands. For example, 80 bits
                    // becomes 10 bytes.
                    AddPStmnt(CreateSR(TypeClass.DINT, offsetPtrIdent, offsetPtrIdent, 3), insertPos);
                    // The grant is the space from the accessed element to the end of the parent.
                    // For example, a 20 byte parent with a 10 byte offset gives a grant of 10
                    // bytes. When the bounds were already read at runtime, tempMaximum holds the
                    // value loaded by MOVE_NADDR_4 and not the constant parent size.
                    AddPStmnt(CreateSUB(TypeClass.UDINT, grantIdent, tempMaximum, offsetPtrIdent), insertPos);
                }
                else if (offsetPtrIdent is IConstant)
                {
                    // For a constant offset the grant is computed at compile time as the parent
                    // size minus the offset, then converted to bytes.
                    int valueInByteForConstantOffset =
                        PlusExpandUtilities.GetParentSize(accessOperand as ISimaticStorageExtended) -
                            ((IConstant)offsetPtrIdent).ConstantValue.DintVal;
                    valueInByteForConstantOffset = PlusExpandUtilities.CalcSizeInBytes(valueInByteForConstantOffset);
                    grantIdent = NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, valueInByteForConstantOffset);
                }
                else
                {
                    // An offset ident that is neither native nor constant cannot produce a grant,
                    // so expansion stops here.
                    throw new PlusExpandException("Invalid ident type.");
                }
            }
            else
            {
                if (PlusExpandUtilities.IsSliceSequenceNeeded(actAccessInfo.Operand))
                {
                    // A slice access grants exactly the bit size of its type divided by 8. For
                    // example, a 16 bit slice grants 2 bytes.
                    grantIdent = NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, actAccessInfo.VariableType.TypeToBitsize() / 8);
                }
                else
                {
                    // Standard case (no forced access limit)
                    grantIdent = NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, actAccessInfo.SizeInBytesActual);
                }
            }

            CreateAndValidateAccessPtr(write, insertPos, areaId, dbRange, runtimeOffset, accessPtr, grantIdent);

            if (LanguageLevel < 6)
            {
                // and back again
                AddPStmnt(CreateLD_BOOL(saveBoolPointer), insertPos);
            }

            if (dereference)
            {
                // TEMP size: 4byte, Range masked: 4byte, must be immateriell
                bool isByteBool = false;
                if (actAccessInfo.Operand is ISimaticStorage)
                {
                    isByteBool = ((ISimaticStorage)actAccessInfo.Operand).IsByteBool;
                }
                accessPtr = NewLocalPtrIndirectConstOffset(accessPtr, 0, true, PlusExpandUtilities.IsTypeSafe(actAccessInfo.ParameterArea), isByteBool);
            }

            return accessPtr;
        }

        /// <summary>
        /// Convenience function.
        /// </summary>
        /// <returns>Area constant.</returns>
        private IConstant GetDBRange(ParameterArea parameterArea)
        {
            OperandRange dbRange = OperandRange.BNONE;
            // Only TEMP, TEMP_TYPSAFE and INPUT map to a DB range. Any other area throws an
            // exception.
            switch (parameterArea)
            {
                case ParameterArea.TEMP:
                    dbRange = OperandRange.RNG_I;
                    break;
                case ParameterArea.TEMP_TYPSAFE:
                    dbRange = OperandRange.RNG_TSDB;
                    break;
                case ParameterArea.INPUT:
                    dbRange = OperandRange.RNG_IDB;
                    break;
                default:
                    throw new PlusExpandException("The area is wrong.");
            }
            return NewNativeConstant(TypeClass.UDINT, OperandWidth.DWORD, PlusExpandUtilities.AreaToBitCoding(dbRange));
        }
    }
}
