/*
 * Builds the statements that compute, at runtime, the offset of an access whose array index is
 * variable or whose array bounds are not fixed. Every statement is appended at the caller's
 * InsertPos through AddPStmnt, so the order of the calls is the order of the emitted code.
 * RuntimeOffsetSequence walks the operand's BaseAccessObjects level by level. Levels with offsets
 * known at compile time are summed into one constant. Levels with indices get their own offset
 * slot, filled by RuntimeOffsetSequenceInstructions below LanguageLevel 6 or by
 * RuntimeOffsetSequenceLL6Instructions from 6 on, and each slot is added into one DWORD result
 * slot. CreateAndValidateAccessPtr separately emits a grant statement, also chosen by
 * LanguageLevel.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Expand macro for code generation using the statements of the MC7+ L4x assembler
    /// </summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Creates statements to (re)validate an access pointer has write/read access.
        /// </summary>
        private void CreateAndValidateAccessPtr(
            bool write, 
            InsertPos insertPos, 
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent dbNoIdent, 
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent areaIdent, 
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent totalOffsetIdent, 
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent accessPtr, 
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent grantLen)
        {
            // Below LanguageLevel 6 the IF form of the grant is emitted, otherwise the BLOCK form;
            // both receive the same arguments, and the write flag is passed through unchanged.
            if (LanguageLevel < 6)
            {
                AddPStmnt(CreateNADDR_GRANT_IF(write, accessPtr, dbNoIdent, areaIdent, totalOffsetIdent, grantLen), insertPos);
            }
            else
            {
                AddPStmnt(CreateNADDR_GRANT_BLOCK(write, accessPtr, dbNoIdent, areaIdent, totalOffsetIdent, grantLen), insertPos);
            }

        }

        /// <summary>
        /// Retrieves the total variable offset of the used access object. 
        /// The returned native offset contains the total offset relative to the beginning of the block 
        /// which has to be cumulated with the absolute access pointer offset (pAccessPtr) in order to get the absolute pointer offset.
        /// If the last level of an interface parameter array is addressed, lastLevelRelOffset is returning its relative offset
        /// </summary>
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent RuntimeOffsetSequence(
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent operand, 
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent accessPointer, 
            int baseOffset, 
            InsertPos insertPos, 
            bool useNativesCopyInOut,
            bool isGrantToParent, 
            MemoryArea area, 
            int relSliceBitOffset, 
            out Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent lastLevelRelOffset)
        {
            // Only ISimaticStorage operands expose the BaseAccessObjects and HasIndex data this
            // method walks, so any other operand kind is rejected with a PlusExpandException
            // before any statement is emitted.
            if (!(operand is ISimaticStorage))
            {
                throw new PlusExpandException("Access can not have variable offset.");
            }

            // A runtime sequence is produced only if the operand has a variable index or needs the
            // variable-length array sequence; an access with neither is rejected, so callers must
            // handle fully fixed accesses elsewhere.
            if (((ISimaticStorage)operand).HasIndex != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.HasIndex.HasIndex
                && PlusExpandUtilities.NeedsVariableLengthArrayAccessSequence(operand) == false)
            {
                 throw new PlusExpandException("Access has no variable index and the bounds are known.");
            }

            // The out parameter must be set on every path; it stays null unless isGrantToParent is
            // set and the last level is reached in one of the branches below.
            lastLevelRelOffset = null;

            var simAccess = operand as ISimaticStorage;
            // The ident manager is needed later to decide per level whether an index is variable,
            // through LevelHasVarIndex.
            var identManager = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent)simAccess).IdentManager;

            // Variable offset access -> create the offset slot first
            var offsetIdent = useNativesCopyInOut
                ? NewLocalSlotCopyInOut(TypeClass.DWORD, false)
                : NewLocalSlot(TypeClass.DWORD);

            // Collects every offset part known at compile time across all levels, so a single ADD
            // can be emitted after the loop instead of one per level.
            uint constantAccessOffset = 0;

            // relative offset calculated for interface parameter
            var relativeOffset = 0;

            // A temp-reference root makes level 0 count in the static branch for interface and
            // simple accesses, which otherwise skip level 0.
            var rootIsTempRef = PlusExpandUtilities.IsRootTempReference(operand);
            // The result slot starts at baseOffset; every later ADD or OFFSET_FOR_INDEX_2
            // accumulates into this same slot, so this MOVE must come first.
            AddPStmnt(CreateMOVE(TypeClass.DWORD, offsetIdent, NewNativeConstant(TypeClass.DWORD, OperandWidth.DWORD, baseOffset)), insertPos);
            // Below LanguageLevel 6 a set-RLO statement is placed ahead of the offset statements,
            // except for IDataTypeAccess operands.
            if (LanguageLevel < 6 &&
                !(operand is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeAccess))
            {
                AddPStmnt(CreateSET_RLO(), insertPos);
            }

            int firstIndexToBeAnalyzed = 0;
            var isLastLevel = false;
            // From LanguageLevel 6 on, the first indexed level is added to the result with a plain
            // ADD and every later indexed level is combined through OFFSET_FOR_INDEX_2; this flag
            // tracks which case applies.
            bool firstDimensionAccessHandled = true;

            // For GLOBAL access the first BaseAccessObject is the db address itself, which don't need to be analyzed
            if (operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess ||
                operand is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeAccess)
                firstIndexToBeAnalyzed = 1;

            // Each pass handles one access level and either adds to constantAccessOffset or emits
            // statements into a per-level slot, never both for the same index.
            for (int i = firstIndexToBeAnalyzed; i < simAccess.BaseAccessObjects.Length; ++i)
            {
                // Calculate members relative offset, and if a member in a member is accessed all its relative offsets will be cumulated.
                // All relative offsets will be summed up with the absolute offset to get the finale
                var relOffset = 0;
                // Reset once per level but not per index, so after the first variable index of a
                // level all later indices of that level are passed on as variable too, which
                // selects the checked path at LanguageLevel 6.
                bool bVariableBoundFound = false;
                // The level object supplies the member, its type and its RefIdIndices for all
                // later decisions in this pass.
                var structAccessObject = simAccess.BaseAccessObjects[i] as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAccessObject;
                var bIsCurLvlNotAnArrayOrOfArraydimensionsWithFixedBounds =
                    PlusExpandUtilities.IsCurrentLevelNotAnArrayOrOfArraydimensionsWithFixedBounds(structAccessObject);
                // isLastLevel is only used to decide whether the static branch records
                // lastLevelRelOffset.
                if(i == simAccess.BaseAccessObjects.Length - 1)
                {
                    isLastLevel = true;
                }

                // If this is a struct (that is sref, sinterf... accesses) or the array doesn't have dynamic bounds, we can calculate the offset
                if (!PlusExpandUtilities.LevelHasVarIndex(structAccessObject, identManager) && bIsCurLvlNotAnArrayOrOfArraydimensionsWithFixedBounds)
                {
                    // Static offset access
                    bool createRelGrant = isGrantToParent && isLastLevel;

                    // Because && binds tighter than ||, the condition includes every global level
                    // except index 1, interface or simple levels other than 0 (or level 0 too when
                    // the root is a temp reference), and every data-type level; levels of other
                    // operand kinds add nothing here.
                    if (operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess && i != 1
                        || ((operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess
                            || operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess)
                            && (i != 0
                                || rootIsTempRef)
                            || operand is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeAccess))
                    {
                        // An explicit area from the caller wins; only Default is refined from the
                        // operand below.
                        MemoryArea accArea = area;

                        // Calculate the offset according to the memory area of the variable symbol, if explicit area is not given
                        if(area == MemoryArea.Default)
                        {
                            // With no explicit area, array or AnyType levels take their area from
                            // the operand's AccessedArea; other levels keep Default and use the
                            // plain member offset.
                            if (structAccessObject.ArrayType.TypeClass == TypeClass.ARRAY ||
                                structAccessObject.ArrayType.TypeClass == TypeClass.AnyType ||
                                structAccessObject.Type.TypeClass == TypeClass.ARRAY ||
                                structAccessObject.Type.TypeClass == TypeClass.AnyType)
                            {
                                accArea = PlusExpandUtilities.ParamAreaToMemoryArea(((ISimaticStorageExtended)operand).AccessedArea);
                            }
                        }

                        // Default area takes the level's offset directly; for a last-level grant
                        // the member's plain Relative offset is remembered as well.
                        if(accArea == MemoryArea.Default)
                        {
                            relOffset = (int)Welrator.PlcLanguages.Utilities.PlusExpandStaticUtilities.GetOffsetForAccessLevel(structAccessObject);
                            if (createRelGrant)
                                relativeOffset = structAccessObject.GetMember().MemoryLayout.Member.Relative;
                        }
                        else if (accArea == MemoryArea.Nena_Retain
                            || accArea == MemoryArea.Nena_Volatile)
                        {
                            // Data-type accesses use the overload with a layout flag, true for the
                            // two Nena areas and false for Classic.
                            if(operand is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeAccess)
                            {
                                relOffset = (int)Welrator.PlcLanguages.Utilities.PlusExpandStaticUtilities.GetOffsetForAccessLevel(operand as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeAccess, structAccessObject, true);
                            }
                            else if (structAccessObject.ArrayType.TypeClass == TypeClass.ARRAY ||
                                structAccessObject.ArrayType.TypeClass == TypeClass.AnyType ||
                                structAccessObject.Type.TypeClass == TypeClass.ARRAY ||
                                structAccessObject.Type.TypeClass == TypeClass.AnyType)
                            {
                                // Arrays in a Nena area get their base from the MultiFB layout for
                                // that specific area.
                                relOffset = (int)PlusExpandUtilities.GetOffsetForMultiFBArray(accArea, structAccessObject.GetMember().MemoryLayout.MultiFB);
                               
                            }
                            else
                            {
                                // In an explicit area only data-type accesses and array or AnyType
                                // levels can be resolved statically; anything else stops code
                                // generation.
                                throw new PlusExpandException("Invalid access for area: " + accArea.ToString());
                            }
                            // The relative offset for a grant in a Nena area comes from the
                            // natural memory layout, and in the Classic area from the classic
                            // layout.
                            if (createRelGrant)
                                relativeOffset = structAccessObject.GetMember().MemoryLayout.Member.GetRelativeOffset(MemoryLayoutKind.NaturalMemoryLayout);
                        }
                        else if (accArea == MemoryArea.Classic)
                        {
                            if (operand is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeAccess)
                            {
                                // The false flag selects the classic layout, matching the Nena
                                // branch above, which passes true.
                                relOffset = (int)Welrator.PlcLanguages.Utilities.PlusExpandStaticUtilities.GetOffsetForAccessLevel(operand as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeAccess, structAccessObject, false);
                            }
                            else if (structAccessObject.ArrayType.TypeClass == TypeClass.ARRAY ||
                                structAccessObject.ArrayType.TypeClass == TypeClass.AnyType ||
                                structAccessObject.Type.TypeClass == TypeClass.ARRAY ||
                                structAccessObject.Type.TypeClass == TypeClass.AnyType)
                            {
                                // Classic arrays also take their base from the MultiFB layout,
                                // with the area passed in to pick the matching start.
                                relOffset = (int)PlusExpandUtilities.GetOffsetForMultiFBArray(accArea, structAccessObject.GetMember().MemoryLayout.MultiFB);

                            }
                            else
                            {
                                throw new PlusExpandException("Invalid access for area: " + accArea.ToString());
                            }
                            // Only the last level with isGrantToParent stores a relative offset;
                            // relativeOffset otherwise stays 0.
                            if (createRelGrant)
                                relativeOffset = structAccessObject.GetMember().MemoryLayout.Member.GetRelativeOffset(MemoryLayoutKind.Classic);
                        }

                        // relOffset stays 0 if accArea matched none of the branches, so such a
                        // level adds nothing. For example, two static levels at offsets 64 and 32
                        // leave 96 in the accumulator.
                        constantAccessOffset += (uint)relOffset;

                        // In the static case the last-level offset is known at compile time, so a
                        // constant is returned instead of a runtime slot.
                        if (createRelGrant)
                        {
                            lastLevelRelOffset = NewNativeConstant(TypeClass.DWORD, OperandWidth.DWORD, relativeOffset);
                        }
                    }
                }
                else
                {
                    // Variable offset access
                    // First, calculate the base address for array access according to memory area
                    // The memory area of the complete array is the same as the array base address -> the member cannot have been accessed with a variable offset again once we reach this point in the function
                    // -> if the member has sub-members only the other way round will be checked/applied
                    IMember structMember = structAccessObject.GetMember().Parent as IMember;
                    // Offsets for an indexed level come from the parent member, because the array
                    // itself is the parent of the element being addressed.
                    IMemoryLayout structLayout = structMember.MemoryLayout;
                    MemoryArea accArea = area;

                    // A missing or offset-less layout leaves nothing to compute a base from, so
                    // generation stops here.
                    if (structLayout == null || structLayout.HasOffsets == false)
                    {
                        throw new PlusExpandException("Interface must have valid offsets at that point but does not have.");
                    }

                    // For GLOBAL access the first BaseAccessObject is the db address itself, which don't need to be analyzed
                    if (operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess && i != 1
                        || ((operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess 
                            || operand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess)
                            && i != 0 || operand is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeAccess))
                    {
                        // With no explicit area, an array takes its area from the operand, while a
                        // non-array parent adds its plain Relative offset and stays Default, so
                        // none of the area branches below adds it a second time.
                        if(accArea == MemoryArea.Default)
                        {
                            if (structAccessObject.ArrayType.TypeClass == TypeClass.ARRAY
                                     || structAccessObject.ArrayType.TypeClass == TypeClass.AnyType)
                            {
                                accArea = PlusExpandUtilities.ParamAreaToMemoryArea(((ISimaticStorageExtended)operand).AccessedArea);
                            }
                            else
                            {
                                constantAccessOffset += (uint)(structLayout.Member.Relative);
                            }
                        }

                        // In the Classic area an array starts at the classic area start of the
                        // MultiFB layout, and a non-array parent adds its classic relative offset.
                        if (accArea == MemoryArea.Classic)
                        {
                            if (structAccessObject.ArrayType.TypeClass == TypeClass.ARRAY
                                     || structAccessObject.ArrayType.TypeClass == TypeClass.AnyType)
                            {
                                constantAccessOffset += (uint)structLayout.MultiFB.StartOfClassicArea;
                            }
                            else
                            {
                                constantAccessOffset += (uint)(structLayout.Member.GetRelativeOffset(MemoryLayoutKind.Classic));
                            }
                        } else if (accArea == MemoryArea.Nena_Retain || accArea == MemoryArea.Nena_Volatile)
                        {
                            // In the Nena areas an array starts at the retain or volatile start of
                            // the MultiFB layout, chosen by the area; a non-array parent adds its
                            // natural-layout relative offset.
                            if (structAccessObject.ArrayType.TypeClass == TypeClass.ARRAY
                                     || structAccessObject.ArrayType.TypeClass == TypeClass.AnyType)
                            {
                                if(accArea == MemoryArea.Nena_Retain)
                                {
                                    constantAccessOffset += (uint)structLayout.MultiFB.StartOfRetainArea;
                                }else
                                {
                                    constantAccessOffset += (uint)structLayout.MultiFB.StartOfVolatileArea;
                                }
                                
                            }
                            else
                            {
                                constantAccessOffset += (uint)(structLayout.Member.GetRelativeOffset(MemoryLayoutKind.NaturalMemoryLayout));
                            }
                        }
                    }
                                        
                    // Without RefIdIndices this level adds only the base offsets above and emits
                    // no index statements.
                    if (structAccessObject.RefIdIndices != null)
                    {
                        // The parent's type holds the array dimensions or string length, so the
                        // index positions map to its ArrayDimensions by indexNr.
                        ITypeData dataType = structMember.TypeData;

                        // A fresh slot per level keeps this level's offset apart, so it can be
                        // copied for lastLevelRelOffset before it is added to the result.
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent offsetCurrArray = NewLocalSlot(TypeClass.DWORD);

                        // Below LL3 the offset is initialized explicitly
                        bool useOffsetForIndexInitInstr = LanguageLevel >= 3;
                        // Below LanguageLevel 3 the slot is zeroed explicitly; from 3 on, the
                        // first index of the older helper writes the slot itself with an INIT
                        // form, so no zeroing is needed.
                        if (!useOffsetForIndexInitInstr)
                        {
                            AddPStmnt(CreateMOVE(TypeClass.DWORD, offsetCurrArray, NewNativeConstant(TypeClass.DWORD, OperandWidth.DWORD, 0)), insertPos);
                        }

                        // IndexIdents (variable access) exist in DOL
                        for (int indexNr = 0; indexNr < structAccessObject.RefIdIndices.Length; ++indexNr)
                        {
                            // The index ident is resolved through the same ident manager as the
                            // operand.
                            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent indexIdent = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent)simAccess).IdentManager.Get(structAccessObject.RefIdIndices[indexNr]);
                            int indexIdentIntVal = 0;
                            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent indexAccessIdent = null;
                            TypeClass indexType = indexIdent.AsIOperand().Type.TypeClass;
                            // A constant index keeps its value for compile-time arithmetic and
                            // range checks; a variable one is expanded through ExpandIndexAccess,
                            // which returns the ident the offset instructions read.
                            if (indexIdent is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)
                            {
                                // Immediate index
                                indexIdentIntVal = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)indexIdent).ConstantValue.DintVal;
                            }
                            else
                            {
                                // Variable index
                                bVariableBoundFound = true;
                                indexAccessIdent = ExpandIndexAccess(indexIdent, insertPos);
                            }

                            // Verify indices
                            int loBound = 0, upBound = 0;
                            // Only arrays and strings can be indexed; any other type stops
                            // generation with an exception.
                            if (dataType.IsArray || dataType.IsAnyString)
                            {
                                if (dataType.IsArray)
                                {
                                    // The bounds of the dimension matching this index position
                                    // feed both the range check and the emitted instructions.
                                    IDimension dimension = dataType.ArrayDimensions[indexNr];
                                    loBound = dimension.LowerBound;
                                    upBound = dimension.UpperBound;

                                    // First check allowed indices!
                                    if ((indexIdent is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant) && bIsCurLvlNotAnArrayOrOfArraydimensionsWithFixedBounds)
                                    {
                                        if ((indexIdentIntVal < loBound) || (indexIdentIntVal > upBound))
                                        {
                                            throw new PlusExpandException("Index out of range.");
                                        }
                                    }
                                }
                                else if (dataType.IsAnyString)
                                {
                                    // Index for x[n] access

                                    // Note: String lengths are always fixed => Only the maximum length must be used as upper bound
                                    loBound = 1;
                                    // A string index runs from 1 to the declared maximum length.
                                    upBound = dataType.MaxStringLength;

                                    // Skip length field of string
                                    constantAccessOffset += (uint)((((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)simAccess).Type.TypeClass == TypeClass.CHAR) ? 16 : 32);
                                }
                                else
                                {
                                    throw new PlusExpandException("Invalid access for variable index.");
                                }

                                // Mc7 code indicating the width (size in bits) of the next array dimension or the element (in bool case) to be addressed 
                                var nextSize = 0;
                                // An index other than the last multiplies by the size of the next
                                // dimension, but only when the bounds are fixed; with variable
                                // bounds nextSize stays 0. The last index uses the element bit
                                // size.
                                if (indexNr != structAccessObject.RefIdIndices.Length - 1)
                                {
                                    // Array increment
                                    if(bIsCurLvlNotAnArrayOrOfArraydimensionsWithFixedBounds)
                                    {
                                        nextSize = PlusExpandUtilities.GetDimensionSize(dataType, indexNr);
                                    }
                                }
                                else
                                {
                                    // Element increment
                                    nextSize = PlusExpandUtilities.GetElementBitSize(area, structAccessObject);
                                }
                                // The LanguageLevel 6 helper also needs the access pointer, layout
                                // and type for runtime bounds, while the older helper needs the
                                // flag that selects its INIT form.
                                if (LanguageLevel >= 6)
                                {
                                    RuntimeOffsetSequenceLL6Instructions(
                                        insertPos, 
                                        accessPointer,
                                        area,
                                        structAccessObject, 
                                        offsetCurrArray, 
                                        structLayout,
                                        dataType,
                                        indexNr, 
                                        indexIdent, 
                                        indexIdentIntVal, 
                                        indexAccessIdent, 
                                        indexType, 
                                        loBound, 
                                        upBound, 
                                        nextSize,
                                        bIsCurLvlNotAnArrayOrOfArraydimensionsWithFixedBounds,
                                        bVariableBoundFound);
                                }
                                else
                                {
                                    RuntimeOffsetSequenceInstructions(
                                        insertPos, 
                                        offsetCurrArray,
                                        useOffsetForIndexInitInstr,
                                        indexIdent, 
                                        indexIdentIntVal, 
                                        indexAccessIdent, 
                                        indexType, 
                                        loBound, 
                                        upBound, 
                                        nextSize);
                                }

                                // Reset to false to handle next
                                useOffsetForIndexInitInstr = false;
                            }
                            else
                            {
                                // An indexed level whose parent is neither an array nor a string
                                // is invalid here.
                                throw new Welrator.PlcLanguages.BlockLogic.PlusExpandException("Must be array but it is not.");
                            }
                        }

                        // For a grant to the parent, the last level's own offset is copied before
                        // it is merged into the result, which makes it the runtime counterpart of
                        // the constant set in the static branch.
                        if (isGrantToParent && i == simAccess.BaseAccessObjects.Length - 1)
                        {
                            lastLevelRelOffset = NewLocalSlot(TypeClass.DWORD);
                            AddPStmnt(CreateMOVE(TypeClass.DWORD, lastLevelRelOffset, offsetCurrArray), insertPos);
                        }

                        // Add the accumulated result of this deeper level calculation
                        if (LanguageLevel >= 6)
                        {
                            // The first indexed level is added plainly; later levels are merged
                            // with OFFSET_FOR_INDEX_2 using bounds 0..Int32.MaxValue and size 1,
                            // so the slot acts as an already scaled index.
                            if (firstDimensionAccessHandled)
                            {
                                AddPStmnt(CreateADD(TypeClass.DINT, offsetIdent, offsetIdent, offsetCurrArray), insertPos);
                                firstDimensionAccessHandled = false;
                            }
                            else
                            {
                                AddPStmnt(CreateOFFSET_FOR_INDEX_2(offsetIdent, 0, Int32.MaxValue, 1, TypeClass.DINT, offsetCurrArray), insertPos);
                            }
                        }
                        else
                        {
                            // Below LanguageLevel 6 every level's offset is simply added to the
                            // result.
                            AddPStmnt(CreateADD(TypeClass.DINT, offsetIdent, offsetIdent, offsetCurrArray), insertPos);
                        }
                    }
                }
            }

            // Finally, add the bit offset into the slice, if needed, and the constant offsets
            if (relSliceBitOffset > 0)
            {
                // Only a positive slice bit offset is added; zero or negative values are ignored.
                constantAccessOffset += (uint)relSliceBitOffset;
            }

            // All static parts are added in one ADD, and the ADD is skipped when they sum to 0.
            // For example, a Classic array start of 128 plus a string length field of 32 gives one
            // ADD of 160.
            if (constantAccessOffset != 0)
            {
                AddPStmnt(CreateADD(TypeClass.DINT, offsetIdent, offsetIdent,
                    NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, constantAccessOffset)), insertPos);
            }

            // The slot now holds baseOffset, the per-level runtime offsets and the constant parts.
            return offsetIdent;
        }

        /// <summary>
        /// Creates the statements required to calculate a dynamic offset for 
        /// an dimension of an array (excluding relative offset relation 
        /// A = A * lastSize)
        /// </summary>
        private void RuntimeOffsetSequenceInstructions(
            InsertPos insertPos,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent offsetCurrArray, 
            bool useOffsetForIndexInitInstr, 
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent index, 
            int indexVal, 
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent indexAccessIdent, 
            TypeClass indexType, 
            int lowerBound, 
            int upperBound, 
            int nextSize)
        {
            // The first index writes the slot instead of adding to it. For a constant index the
            // value is folded now: bounds 1..10, index 3 and nextSize 16 give (3-1)*16 = 32.
            if (useOffsetForIndexInitInstr)
            {
                // First offset calculation, the access in the last "left"-dimension ends without
                // the multiplication with it's size -> Use "OFFSET_FOR_INDEX_INIT"
                if (index is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)
                {
                    // Calculate offset for immediate index access
                    var constIndexOffset = (indexVal - lowerBound) * nextSize;

                    // Load index offset
                    AddPStmnt(CreateMOVE(TypeClass.DINT, offsetCurrArray,
                        NewNativeConstant(TypeClass.DWORD, OperandWidth.DWORD, constIndexOffset)), insertPos);
                }
                else
                {
                    // For a variable index the INIT instruction receives the bounds, the size and
                    // the index type so that it can compute the first offset at runtime.
                    AddPStmnt(
                        CreateOFFSET_FOR_INDEX_INIT(offsetCurrArray, lowerBound, upperBound, nextSize, indexType, indexAccessIdent), insertPos);
                }
            }
            else
            {
                // Subsequent offset calculation -> Use "OFFSET_FOR_INDEX"
                if (index is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant)
                {
                    // Calculate offset for immediate index access 
                    var constIndexOffset = indexVal - lowerBound;

                    // Load index and add to current offset (see OFFSET_FOR_INDEX)
                    AddPStmnt(CreateADD(TypeClass.DINT, offsetCurrArray, offsetCurrArray, NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, constIndexOffset)), insertPos);
                    // The MUL must follow the ADD; reversing them would scale the old offset
                    // without the new index.
                    AddPStmnt(CreateMUL(TypeClass.DINT, offsetCurrArray, offsetCurrArray, NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, nextSize)), insertPos);
                }
                else
                {
                    // A variable index leaves both the add and the scaling to the OFFSET_FOR_INDEX
                    // instruction.
                    AddPStmnt(CreateOFFSET_FOR_INDEX(offsetCurrArray, lowerBound, upperBound, nextSize,indexType, indexAccessIdent), insertPos);
                }
            }
        }

        /// <summary>
        /// Emits the statements for one index position of an indexed level at LanguageLevel 6 or
        /// higher. It chooses checked instructions when the index is variable or the bounds are
        /// only known at runtime, and plain constant arithmetic otherwise. With runtime bounds it
        /// reads them through accessPointer, and for a partial index list it scales the result by
        /// the remaining elements and the element size.
        /// </summary>
        private void RuntimeOffsetSequenceLL6Instructions(
            InsertPos insertPos,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent accessPointer,
            MemoryArea area,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBaseAccessObject currentLevel,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent offsetCurrArray,
            IMemoryLayout memoryLayout,
            ITypeData dataType,
            int currentDim,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent index,
            int indexVal,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent indexAccessIdent,
            TypeClass indexType,
            int lowerBound,
            int upperBound,
            int nextSize,
            bool areBoundsKnown,
            bool variableIndexFound)
        {
            // Checked instructions are used if any index of this level so far was variable or the
            // bounds are not fixed; only fully constant accesses with fixed bounds reach the
            // arithmetic at the end.
            if (variableIndexFound || !areBoundsKnown)
            {
                // Pointer based access with index check -> OFFSET_FOR_INDEX_CHECK

                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent index2 = indexAccessIdent;
                // A constant index is wrapped as a DINT constant so that the checked instructions
                // always get an index operand.
                if (index2 == null)
                {
                    index2 = NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, indexVal);
                }

                if (areBoundsKnown)
                {
                    // With fixed bounds the first dimension starts the slot with INIT_2 and later
                    // dimensions accumulate with OFFSET_FOR_INDEX_2.
                    if (currentDim == 0)
                    {
                        AddPStmnt(
                           CreateOFFSET_FOR_INDEX_INIT_2(
                        offsetCurrArray,
                        lowerBound, 
                        upperBound, 
                        nextSize,
                        indexType,
                        index2),
                        insertPos);
                    }
                    else
                    {
                        AddPStmnt(
                          CreateOFFSET_FOR_INDEX_2(
                              offsetCurrArray,
                              lowerBound,
                              upperBound,
                              nextSize,
                              indexType,
                              index2),
                          insertPos);

                    }
                }
                else
                {
                    // Variable bounds: the access pointer provides the bounds at runtime

                    if(accessPointer == null)
                    {
                        // Runtime bounds cannot be read without the access pointer, so generation
                        // stops here.
                        throw new PlusExpandException("no accessPointer available for dynamic array access.");
                    }
                    // The CHECK instruction has no initializing form here, so the slot is zeroed
                    // before the first dimension accumulates into it.
                    if (currentDim == 0)
                    {
                        AddPStmnt(
                            CreateMOVE(TypeClass.DWORD,
                                offsetCurrArray,
                                NewNativeConstant(TypeClass.DWORD, OperandWidth.DWORD, 0)),
                            insertPos);
                    }
                    var nextSizeInstr = 0;
                    // Only the last dimension passes the element size, and for BOOL arrays the
                    // second-to-last dimension passes -1; all other dimensions pass 0, since the
                    // bounds come from the access pointer.
                    if (currentDim == dataType.ArrayDimensions.Length - 1)
                    {
                        nextSizeInstr = nextSize;
                    }
                    else if (dataType.OperandType == TypeClass.BOOL && currentDim == dataType.ArrayDimensions.Length - 2)
                    {
                        // BOOL arrays: the second to last dimension is marked with -1
                        nextSizeInstr = -1;
                    }
                    // The dimension number tells the instruction which bounds to read from the
                    // access pointer for this index.
                    AddPStmnt(
                        CreateOFFSET_FOR_INDEX_CHECK(
                            offsetCurrArray,
                            accessPointer, 
                            currentDim,
                            nextSizeInstr,
                            indexType, 
                            index2),
                        insertPos);

                    // Multi-dimensional access must be increased by remaining elements
                    if (currentDim == currentLevel.RefIdIndices.Length - 1
                        && currentDim < dataType.ArrayDimensions.Length - 1)
                    {
                        // Calculate the remaining elements by using REMAINING_ELEMENTS

                        if(currentDim < dataType.ArrayDimensions.Length - 2)
                        {
                            // When fewer indices than dimensions are given and at least two
                            // dimensions remain after this one, the offset is multiplied by the
                            // remaining element count read from the access pointer. For example,
                            // one index into a 3-D array reads from dimension 1, while one index
                            // into a 2-D array skips this step.
                            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent remainingElements = NewLocalSlot(TypeClass.UDINT);
                            if (dataType.OperandType == TypeClass.BOOL)
                            {
                                // BOOL arrays count their remaining elements with a dedicated
                                // instruction.
                                AddPStmnt(CreateREMAINING_ELEMENTS_BOOL(remainingElements, accessPointer, currentDim + 1), insertPos);
                            }
                            else
                            {
                                AddPStmnt(CreateREMAINING_ELEMENTS(remainingElements, accessPointer, currentDim + 1), insertPos);
                            }
                            AddPStmnt(CreateMUL(TypeClass.DINT, offsetCurrArray, offsetCurrArray, remainingElements), insertPos);
                        }
                        // A partial index list always ends by scaling with the element bit size
                        // for the area, which turns the element count into an offset.
                        AddPStmnt(CreateMUL(TypeClass.DINT, offsetCurrArray, offsetCurrArray,
                           NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD,
                                 PlusExpandUtilities.GetElementBitSize(area, currentLevel))), insertPos);
                    }
                }
            }
            else
            {
                // Fixed bounds and constant indices need no runtime checks; the first dimension
                // loads (index - lowerBound) * nextSize directly, so bounds 0..9, index 5 and
                // nextSize 8 load 40.
                if (currentDim == 0)
                {
                    int indexConstant = (indexVal - lowerBound) * nextSize;

                    // Load index offset
                    AddPStmnt(CreateMOVE(TypeClass.DINT, offsetCurrArray,
                            NewNativeConstant(TypeClass.DWORD, OperandWidth.DWORD, indexConstant)), insertPos);
                }

                else
                {
                    // Later dimensions follow (offset + index - lowerBound) * nextSize, the same
                    // scheme as in the older helper but keyed on the dimension number instead of
                    // an init flag.
                    int indexConstant = indexVal - lowerBound;

                    // Load index and add to current offset (see OFFSET_FOR_INDEX)
                    AddPStmnt(
                        CreateADD(TypeClass.DINT, offsetCurrArray, offsetCurrArray,
                            NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, indexConstant)), insertPos);
                    // The scaling has to follow the ADD, so that the newly added index is included
                    // in the product.
                    AddPStmnt(
                        CreateMUL(TypeClass.DINT, offsetCurrArray, offsetCurrArray,
                            NewNativeConstant(TypeClass.DINT, OperandWidth.DWORD, nextSize)), insertPos);
                }
            }
        }

    }
}
