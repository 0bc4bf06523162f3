using System;
using System.Linq;
using Siemens.Automation.Errors;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.Async;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Catalog.ElementCatalogCache.ECC_Datatype;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Resources;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentManager;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.LanguagesSpecification.Instructions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public sealed partial class PlusExpand
    {
        #region Offsetsequences



        /// <summary>
        /// LL1: OFFSET_FOR_INDEX_INIT(offset, lowBound, upperBound, elementBytesize, index)
        /// offset = (index-lowBound)*elementBytesize
        /// Performs boundscheck.
        /// 
        /// LL2: PW_TO_DW
        /// CALC_OFFSET(offset, baseAddress, index)
        /// offset = baseAddress + (index-1)*2   
        /// 
        /// LL3+: 
        /// MOVE(offset, index)
        /// EXPAND_CARRAY_INDEX
        /// ADD
        /// with corresponding checks
        /// (index must already be CARRAY_INDEX)
        /// </summary>
        /// <param name="operand"></param>
        /// <param name="insertPos"></param>
        /// <param name="area"></param>
        /// <param name="useCopyInOut"></param>
        /// <returns></returns>
        private INativeIdent CreateOneDimensionalArrayOffsetSequence(IIdent operand, InsertPos insertPos, MemoryArea area, bool useCopyInOut)
        {
            if (!(operand is ISimaticStorage))
            {
                throw new PlusExpandException("Access can not have variable offset.");
            }

            if (((ISimaticStorage)operand).HasIndex != HasIndex.Index)
            {
                throw new PlusExpandException("Access has no variable index.");
            }

            ISimaticStorage operandAsSimaticStorage = operand as ISimaticStorage;

            IBaseIdentManager identManager = operandAsSimaticStorage.IdentManager;

            INativeIdent offset = useCopyInOut ? this.NewLocalSlotCopyInOut(TypeClass.DInt, false) : this.NewLocalSlot(TypeClass.DInt);

            uint totalOffsetToAdd = 0;
            // From language level 3 on, the first variable-index level writes the offset slot
            // itself through OFFSET_FOR_INDEX_INIT. The flag is then cleared so that any deeper
            // variable-index level adds to that value instead.
            bool markerForLL2 = (LanguageLevel >= 3);

            // Below language level 3, OFFSET_FOR_INDEX only adds to the slot, so the slot has to
            // hold zero before the first level is emitted.
            if (!markerForLL2)
            {
                //init offset to zero
                AddPStmnt(CreateMOVE(TypeClass.DInt, offset, NewNativeConstant(TypeClass.DInt, OperandWidth.L, 0)), insertPos);

            }

            // only for global access and DT access: first element is HeaderFile; must be ignored
            int firstAccessObjectIdx = 0;
            // The header element at index 1 is skipped only for global and data type accesses.
            // Interface and simple accesses start at their first level.
            if ((operand is IGlobalAccess || operand is IDataTypeAccess))
            {
                firstAccessObjectIdx = 1;
            }

            for (; firstAccessObjectIdx < operandAsSimaticStorage.BaseAccessObjects.Length; firstAccessObjectIdx++)
            {
                IBaseAccessObject currentAccessObject = operandAsSimaticStorage.BaseAccessObjects[firstAccessObjectIdx];

                if (!PlusExpandUtilities.LevelHasVarIndex(currentAccessObject, identManager))
                {
                    uint offsetForVarAccess = 0;

                    // The top level, index 1 for global and index 0 for interface or simple
                    // accesses, adds no constant offset of its own. For data type accesses every
                    // level from index 1 on adds its offset.
                    if ((operand is IGlobalAccess && firstAccessObjectIdx != 1) || ((operand is IInterfaceAccess || operand is ISimpleAccess) && firstAccessObjectIdx != 0) || operand is IDataTypeAccess)
                    {
                        // Default, Classic and Nena each lay out members differently, so the same
                        // level can give a different offset per area. Any other area adds zero
                        // here.
                        if (area == MemoryArea.Default)
                        {
                            //nota bene: only constant path has to modified (data area), so only offsets relevant
                            offsetForVarAccess = PlusExpandStaticUtilities.GetOffsetForAccessLevel((IAccessObject)currentAccessObject);
                        }
                        else if ((area == MemoryArea.Nena_Retain || area == MemoryArea.Nena_Volatile))
                        {
                            //nota bene: OB 1 should stay nena as well; it is always direct0; so move the nena from data block is equivalent to direct0
                            offsetForVarAccess = PlusExpandStaticUtilities.GetOffsetForAccessLevel(operand as IDataTypeAccess, currentAccessObject, true);
                        }
                        else if (area == MemoryArea.Classic)
                        {
                            offsetForVarAccess = PlusExpandStaticUtilities.GetOffsetForAccessLevel(operand as IDataTypeAccess, currentAccessObject, false);
                        }

                        // Constant offsets are summed here and emitted as one ADD at the end
                        // instead of one statement per level.
                        totalOffsetToAdd += (offsetForVarAccess);
                    }
                }
                else
                {
                    // The layout is taken from the parent member because the indexed access object
                    // describes the element, while bounds and offsets belong to the array or
                    // string that holds it.
                    Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember currentMember = currentAccessObject.GetMember().Parent as Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
                    Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemoryLayout currentMemoryLayout = currentMember.MemoryLayout;
                    // Without computed offsets the constant part of the address cannot be known,
                    // so expansion stops here.
                    if (currentMemoryLayout == null || !currentMemoryLayout.HasOffsets)
                    {
                        throw new PlusExpandException("Interface must have valid offsets at that point but does not have.");
                    }

                    if ((operand is IGlobalAccess && firstAccessObjectIdx != 1) || ((operand is IInterfaceAccess || operand is ISimpleAccess) && firstAccessObjectIdx != 0) || operand is IDataTypeAccess)
                    {
                        if (area == MemoryArea.Default)
                        {
                            totalOffsetToAdd += (uint)currentMemoryLayout.Member.Relative;
                        }
                        else if (area == MemoryArea.Classic)
                        {
                            totalOffsetToAdd += (uint)currentMemoryLayout.Member.GetRelativeOffset(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind.Classic);
                        }
                        else if ((area == MemoryArea.Nena_Retain || area == MemoryArea.Nena_Volatile))
                        {
                            totalOffsetToAdd += (uint)currentMemoryLayout.Member.GetRelativeOffset(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind.Nena);
                        }
                    }

                    // A level with a variable index but no index reference adds only its own
                    // offset.
                    if (currentAccessObject.RefIdIndices != null)
                    {
                        ITypeData currentTypeData = currentMember.TypeData;

                        // Only one index per level is supported. A nested struct array starts a
                        // new variable-index level, so a multi-dimensional index here is an error.
                        if (currentAccessObject.RefIdIndices.Length != 1)
                        {
                            throw new PlusExpandException("Unexpected one-dimensional array index");
                        }

                        // because of length only 1-dimensional array can be handled, valid as a nested struct array starts a new variable index
                        int lowBound = 0;
                        int upBound = 0;

                        if (currentTypeData.IsArray || currentTypeData.IsAnyString)
                        {
                            if (currentTypeData.IsArray)
                            {
                                IDimension dimension = currentTypeData.ArrayDimensions[0];
                                lowBound = dimension.LowerBound;
                                upBound = dimension.UpperBound;
                            }
                            else if (currentTypeData.IsAnyString)
                            {
                                // String characters are indexed from 1 up to the maximum length,
                                // so index 1 addresses the first character.
                                lowBound = 1;
                                upBound = currentTypeData.MaxStringLength;
                                // This skips the string header in front of the characters, 16 for
                                // CHAR elements and 32 otherwise. Example: if itemSize is 8, a
                                // CHAR string indexed with 3 gives 16 + (3 - 1) * 8 = 32.
                                totalOffsetToAdd += (uint)(operandAsSimaticStorage.Type.TypeClass == TypeClass.CHAR ? 16 : 32);
                            }
                            else
                            {
                                throw new PlusExpandException("Invalid access for variable index.");
                            }

                            // The element size comes from the memory area because areas can pad
                            // elements differently. Lower bound, index and this size together give
                            // the element offset.
                            int itemSize = PlusExpandUtilities.GetElementBitSize(area, currentAccessObject);//(element has been expanded);
                            // The index reference is resolved through the ident manager of the
                            // operand, not through this expander.
                            IIdent offsetOrArrayIndex = operandAsSimaticStorage.IdentManager.Get(currentAccessObject.RefIdIndices[0]);

                            IIdent arrayIndex = null;

                            TypeClass offsetOrArrayIndexTypeClass = ((IOperand)offsetOrArrayIndex).Type.TypeClass;

                            // at this point it is definitely not a constant
                            if (offsetOrArrayIndex is IConstant)
                            {
                                throw new PlusExpandException("Constant index in CreateOneDimensionalArrayOffsetSequence.");
                            }

                            if (markerForLL2)
                            {
                                if (offsetOrArrayIndex is IConstant)
                                {
                                    // LL2, array index is a constant; directly calculate offset
                                    int offset2 = itemSize * (((IConstant)offsetOrArrayIndex).ConstantValue.DintVal - lowBound);

                                    AddPStmnt(CreateMOVE(TypeClass.DWord, offset, NewNativeConstant(TypeClass.DInt, OperandWidth.L, offset2)), insertPos);
                                }
                                else
                                {
                                    // LL2, "index" is a n anyString or an array with 1 dimension
                                    arrayIndex = ExpandIndexAccess(offsetOrArrayIndex, insertPos);
                                    // perform bounds check; add base address because PW_TO_DW is not available in this case
                                    AddPStmnt(CreateOFFSET_FOR_INDEX_INIT(offset, lowBound, upBound, itemSize, offsetOrArrayIndexTypeClass, arrayIndex), insertPos);
                                }
                                // no longer LL2 below LL2_4312 or for pure index sequence
                                markerForLL2 = false;


                            }
                            else
                            {
                                if (offsetOrArrayIndex is IConstant)
                                {
                                    // A constant index is folded into the constant sum. Example:
                                    // itemSize 16, lowBound 2 and index 5 give 16 * (5 - 2) = 48.
                                    totalOffsetToAdd += (uint)(itemSize * (((IConstant)offsetOrArrayIndex).ConstantValue.DintVal - lowBound));
                                }
                                else
                                {
                                    arrayIndex = ExpandIndexAccess(offsetOrArrayIndex, insertPos);
                                    // perform bounds check

                                    AddPStmnt(CreateOFFSET_FOR_INDEX(offset, lowBound, upBound, itemSize, offsetOrArrayIndexTypeClass, arrayIndex), insertPos);
                                }
                            }

                        }
                    }

                }
            }

            // An ADD of zero would only add a statement, so it is emitted only when some constant
            // offset was collected.
            if (totalOffsetToAdd != 0)
            {
                AddPStmnt(CreateADD(TypeClass.DWord, offset, offset, NewNativeConstant(TypeClass.DWord, OperandWidth.L, totalOffsetToAdd)), insertPos);
            }

            // The returned slot is a DInt local, or a copy-in/out local when useCopyInOut is set.
            // It holds the summed offset of the variable and constant parts.
            return offset;

        }
        #endregion
        #region Handle Strings
        private void InitTempString(ActualAccessInfo access, IInterfaceAccess stringBegin, IIdent src)
        {
            IIdent srcAsTopMostData = src;

            // Only operands whose top type is STRING get a temp string init. For any other type
            // the source is dropped and the initializer gets null.
            if (((access.Operand as ISimaticStorage).TopType != TypeClass.STRING))
            {
                // is no string; don't init
                srcAsTopMostData = null;
            }
            else if (srcAsTopMostData != null)
            {
                // Top-most data operand of acutal parameter
                IInterfaceAccess srcAsInterfaceAccess = access.Operand as IInterfaceAccess;

                // If the actual is not an interface access, such as global or local storage, no
                // source is passed and the main level handles it.
                if (srcAsInterfaceAccess == null)
                {
                    // do not check input level if storage behind (input) storage -> handling on main level is correct like with global or local storage
                    srcAsTopMostData = null;
                }
                else
                {
                    // TempSTRING behind a main input parameter needs no init because overall data belongs to one string; main level must not be initiated
                    IMember parentMember = srcAsInterfaceAccess.GetMember();
                    // For Input or InOut parameters the whole data belongs to one string, so the
                    // top-most source must not be initialised again.
                    if ((parentMember.ParameterAccess == ParameterAccess.Input) || (parentMember.ParameterAccess == ParameterAccess.InOut))
                    {
                        srcAsTopMostData = null;
                    }
                }
            }

            // The calling block is preferred. Without one, the block of the ident manager context
            // is used so that the initializer always has a block.
            IBlock block = Caller ?? ((IBaseIdentManager)this.IdentManager).ExternalContext.ContextBL as IBlock
               ;

            StringInitializer stringInit = new StringInitializer(block);

            // The absolute bit position is the access's absolute offset plus its relative offset.
            // The area is mapped to its local stack counterpart because the temporary lives on the
            // stack.
            stringInit.EmitTempStringInitCode(access.Type, (int)(stringBegin.AbsOffset + stringBegin.RelOffset),
                access.SizeInBitsActual, stringBegin.AccessedArea.ToLocalStackStorage(), InsertPos.CopyIn, true, srcAsTopMostData);

            // Generated statements are appended to the copy-in list so they run before the call,
            // in the order the initializer produced them.
            foreach (IPlusStatement stmt in stringInit.Statements.OfType<IPlusStatement>())
            {
                this.ExpandedLinkList.AddPStmntCopyIn(stmt);
            }
        }

        /// <summary>
        /// Copy-In Initializations for formal temporary aggregated STRUCTs and UDTs containing TempSTRINGs - at entry  
        /// </summary>
        private void InitTempStructStrings(IIdent tempAccess, ActualAccessInfo actualParameter)
        {
            // Offsets and the accessed area are read through IInterfaceAccess below, so any other
            // ident kind cannot be placed.
            if (!(tempAccess is IInterfaceAccess))
            {
                // if this happens, a split of the access object is not available (AccessObjectSplitter ??? OperandSplitter)
                throw new PlusExpandException("Tempident must be interface access. ");
            }

            IMemberContainer memberDataView = null;

            ISimaticStorage probeOperand = actualParameter.Operand as ISimaticStorage;
            if (probeOperand != null)
            {
                IMember actualMember = probeOperand.GetMember();
                // An actual with no member has nothing to initialise, so the method returns
                // without emitting code.
                if (actualMember == null)
                {
                    return;
                }

                ITypeData actualParamTypeData = actualMember.TypeData;

                // DIAG_589
                if (actualParamTypeData.Kind == TypeDataKind.Regular)
                {
                    // no init of temporaries needed for arrays (e.g. arrays of strings)
                    if (!actualParamTypeData.IsArray || !actualParamTypeData.IsAnyString)
                    {
                        return;
                    }
                }

                // plain structs are constructions for grouping variables and no arrays of structures in difference to PlainStructInstance
                if (TypeDataUtilities.IsPlainStruct(actualParamTypeData)
                    // arrays of strings (ARRAY[0..10] OF STRING[254]) are accepted in LL6 and are initialized below; scalar strings are handled in InitTempString;
                    || actualParamTypeData.IsAnyString
                    || (
                    // CQ_00984403 must handle SDTs! Also used for array of struct or SDT of STRING
                    // include pointer and replaceable pointer (array of pointers should also be a memberdataview!!!)

                    actualParamTypeData.IsExternalType && (TypeDataUtilities.IsSystemDataType(actualParamTypeData) ||
                     actualParamTypeData.IsType(TypeClass.POINTER) ||
                     actualParamTypeData.IsType(TypeClass.ANY_POINTER))))
                {
                    memberDataView = actualMember;
                }

                // Reaching this point means the type was neither a plain struct, a string, a
                // system data type nor a pointer type. An init for it cannot be built.
                if (memberDataView == null)
                {
                    // due to DIAG_589, no check is done if the temp parameter is a struct (= before must be struct)
                    throw new PlusExpandException("member is no struct/udt/sdt: " + actualMember.Name + " (type: " + actualMember.TypeName + ")");
                }
            }
            else
            {
                // or an FB?
                if (!(actualParameter.Operand is IAufDBBlock))
                {
                    return;
                }

                memberDataView = ((IAufDBBlock)actualParameter.Operand).GetMemberDataView();
            }

            // use init code at entry
            IBlock block = Caller ?? ((IBaseIdentManager)this.IdentManager).ExternalContext.ContextBL as IBlock;

            IInterfaceAccess ifAccess = tempAccess as IInterfaceAccess;
            StringInitializer stringInit = new StringInitializer(block);

            // Strings are initialised in reverse order starting at the temporary's absolute plus
            // relative offset.
            stringInit.InitAllStringsInReverseOrder(memberDataView,
                ifAccess.AccessedArea.ToLocalStackStorage(), InsertPos.CopyIn, 
                (int)(ifAccess.AbsOffset + ifAccess.RelOffset));



            foreach (IPlusStatement stmt in stringInit.Statements.OfType<IPlusStatement>())
            {
                this.ExpandedLinkList.AddPStmntCopyIn(stmt);
            }
        }

        /// <summary>
        /// Special case for aggregated temporaries 
        /// </summary>
        private void InitTempStructStrings(FormalAccessInfo formalParameter, IIdent tempAccess, ActualAccessInfo actualParameter)
        {
            if (!(tempAccess is IInterfaceAccess))
            {
                // if this happens, a split of the access object is not available (AccessObjectSplitter ??? OperandSplitter)
                throw new PlusExpandException("Tempident must be interface access. ");
            }

            IMemberContainer memberDataView = null;

            IMember member = formalParameter.BlockParameterInfo.GetMember();
            // A formal parameter without a member is a dead access, so no init code is produced.
            if (member == null)
            {
                // dead access
                return;
            }

            ITypeData parmeterTypeData = member.TypeData;

            // DIAG_589 
            if (parmeterTypeData.Kind == TypeDataKind.Regular)
            {
                // no init of temporaries needed for arrays (e.g. arrays of strings)
                if (!parmeterTypeData.IsArray || !parmeterTypeData.IsAnyString)
                {
                    return;
                }
            }

            // plain structs are constructions for grouping variables and no arrays of structures in difference to PlainStructInstance
            if (TypeDataUtilities.IsPlainStruct(parmeterTypeData)

                // arrays of strings (ARRAY[0..10] OF STRING[254]) are accepted in LL6 and are initialized below; scalar strings are handled in InitTempString;
                || parmeterTypeData.IsAnyString

                 || (parmeterTypeData.IsExternalType && (TypeDataUtilities.IsSystemDataType(parmeterTypeData) ||
                                                         parmeterTypeData.IsType(TypeClass.POINTER) ||
                                                         parmeterTypeData.IsType(TypeClass.ANY_POINTER))))

            {
                // CQ_00984403 must handle SDTs! Also used for array of struct or SDT of STRING
                // include pointer and replaceable pointer (array of pointers should also be a memberdataview!!!)
                memberDataView = member; // and its "memberDataView"
            }

            // At this point the formal parameter has to be a struct-like type or a string.
            // Anything else stops expansion.
            if (memberDataView == null)
            {
                // due to DIAG_589, no check is done if the temp parameter is a struct (= before must be struct)
                throw new PlusExpandException("member is no struct: " + member.Name + " (type: " + member.TypeName + ")");
            }


            IBlock block = Caller ?? ((IBaseIdentManager)this.IdentManager).ExternalContext.ContextBL as IBlock;

            IInterfaceAccess ifAccess = tempAccess as IInterfaceAccess;
            StringInitializer stringInit = new StringInitializer(block);

            // Tag 76 might be an array -> initial code is in lower layer handled
            for (uint elementOffset = 0; elementOffset < (actualParameter.Operand as IAbsoluteGlobalAccessInternal).BitSize; elementOffset += (uint)(member.MemoryLayout.Member.ElementPaddedSize))
            {
                stringInit.InitAllStringsInReverseOrder(memberDataView,
                                                        ifAccess.AccessedArea.ToLocalStackStorage(),
                                                        InsertPos.CopyIn, (int)(elementOffset + (ifAccess.AbsOffset
                                                                                                 + ifAccess.RelOffset)));
            }
        
            // All element inits are collected first and then appended to copy-in in one pass.
            foreach (IPlusStatement stmt in stringInit.Statements.OfType<IPlusStatement>())
            {
                this.ExpandedLinkList.AddPStmntCopyIn(stmt);
            }
        }
        #endregion
        #region Grant

        /// <summary>
        /// Calculates the array grant length of an one dimensional array; i.e. bounds etc. are known.
        /// The length depends on the memory area to which it is copied (as areas may have different dimensions).
        /// </summary>
        /// <param name="actualAccessInfo">Actual access.</param>
        /// <param name="area">The memory area.</param>
        /// <returns>Returns size of array in bytes (may be different for data areas)</returns>
        private int GetOneDimensionalArrayGrantLength(Siemens.Welrator.PlcLanguages.BlockLogic.ActualVariableIndexAccessInfo actualAccessInfo, MemoryArea area)
        {
            // the length of the array when copied into memory
            int byteSize = 0;

            IIdent operand = actualAccessInfo.Operand;
            if (!(operand is ISimaticStorage))
            {
                throw new PlusExpandException("Access can not have variable offset.");
            }

            if (((ISimaticStorage)operand).HasIndex != HasIndex.Index)
            {
                throw new PlusExpandException("Access has no variable index.");
            }

            ISimaticStorage operandAsSimaticStorage = operand as ISimaticStorage;
            IBaseIdentManager identManager = operandAsSimaticStorage.IdentManager;

            // only for global access and DT access: first element is HeaderFile; must be ignored
            int firstAccessObjectIdx = 0;
            if ((operand is IGlobalAccess || operand is IDataTypeAccess))
            {
                firstAccessObjectIdx = 1;
            }

            // Levels are walked from innermost to outermost so the variable-index level is found
            // first. Every level above it then adds its offset.
            for (int accessObjectIdx = operandAsSimaticStorage.BaseAccessObjects.Length - 1; accessObjectIdx >= firstAccessObjectIdx; accessObjectIdx--)
            {
                IBaseAccessObject currentAccessObject = operandAsSimaticStorage.BaseAccessObjects[accessObjectIdx];

                if (PlusExpandUtilities.LevelHasVarIndex(currentAccessObject, identManager))
                {
                    // A second variable-index level after byteSize became non-zero is rejected,
                    // because only one variable index per operand is supported here.
                    if (byteSize > 0)
                    {
                        throw new PlusExpandException("Operand has multiple var index array accesses.");
                    }

                    if (currentAccessObject.RefIdIndices != null)
                    {
                        if (currentAccessObject.RefIdIndices.Length != 1)
                        {
                            throw new PlusExpandException("Unexpected one-dimensional array index");
                        }

                        IIdent offsetOrArrayIndex = operandAsSimaticStorage.IdentManager.Get(currentAccessObject.RefIdIndices[0]);

                        // A constant index has a fixed address, so it adds no element size here.
                        if (!(offsetOrArrayIndex is IConstant))
                        {
                            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember currentMember = currentAccessObject.GetMember().Parent as Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
                            Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemoryLayout currentMemoryLayout = currentMember.MemoryLayout;
                            if (!currentMemoryLayout.HasOffsets)
                            {
                                throw new PlusExpandException("Interface must have valid offsets at that point but does not have.");
                            }

                            // size of one array element
                            byteSize = BitSizeToByteSize(currentMemoryLayout.Member.PaddedSize);
                        }
                    }
                }

                // add the offsets of the levels above the variable index access
                if (byteSize > 0)
                {
                    uint offsetForVarAccess = 0;

                    if ((operand is IGlobalAccess && accessObjectIdx != 1) || ((operand is IInterfaceAccess || operand is ISimpleAccess) && accessObjectIdx != 0) || operand is IDataTypeAccess)
                    {
                        if (area == MemoryArea.Default)
                        {
                            //nota bene: only constant path has to modified (data area), so only offsets relevant
                            offsetForVarAccess = PlusExpandStaticUtilities.GetOffsetForAccessLevel((IAccessObject)currentAccessObject);
                        }
                        else if ((area == MemoryArea.Nena_Volatile || area == MemoryArea.Nena_Retain))
                        {
                            offsetForVarAccess = PlusExpandStaticUtilities.GetOffsetForAccessLevel(operand as IDataTypeAccess, currentAccessObject, true);
                        }
                        else if (area == MemoryArea.Classic)
                        {
                            offsetForVarAccess = PlusExpandStaticUtilities.GetOffsetForAccessLevel(operand as IDataTypeAccess, currentAccessObject, false);
                        }

                        byteSize += BitSizeToByteSize((int)offsetForVarAccess);
                    }
                }
            }

            // Without a variable-index level the whole actual size in bytes is granted.
            if (byteSize == 0)
            {
                // no access sequence
                byteSize = actualAccessInfo.SizeInBytesActual;
            }

            return byteSize;
        }

        /// <summary>
        /// Calculates the array grant length of an one dimensional array of LL3+; i.e. bounds are not known until the very runtime.
        /// Different from <see cref="GetOneDimensionalArrayGrantLength"/>, it is assumed that <see cref="PlusExpandUtilities.NeedsVariableLengthArrayAccessSequence"/> returned true.
        /// </summary>
        /// <param name="actualAccessInfo">Actual access.</param>
        /// <returns>Returns size of array in bytes.</returns>
        private int GetLL3ArrayGrantLength(Siemens.Welrator.PlcLanguages.BlockLogic.ActualVariableIndexAccessInfo actualAccessInfo)
        {
            /*  the length of the array when copied into memory */
            IIdent operand = actualAccessInfo.Operand;
            if (!(operand is ISimaticStorage))
            {
                throw new PlusExpandException("Access can not have variable offset.");
            }

            // Language level 3 and above also accepts operands without a variable index if their
            // bounds are unknown until runtime.
            if (((ISimaticStorage)operand).HasIndex != HasIndex.Index && !PlusExpandUtilities.NeedsVariableLengthArrayAccessSequence(actualAccessInfo.Operand))
            {
                throw new PlusExpandException("Access has no variable index and no unknown bounds.");
            }

            ISimaticStorage operandAsSimaticStorage = operand as ISimaticStorage;

            // only for global access and DT access: first element is HeaderFile; must be ignored
            int firstAccessObjectIdx = 0;
            // Global and data type accesses skip the header element here.
            if ((operand is IGlobalAccess || operand is IDataTypeAccess))
            {
                firstAccessObjectIdx = 1;
            }
            IBaseAccessObject accessObject = operandAsSimaticStorage.BaseAccessObjects[firstAccessObjectIdx];
            // in case of variable index the parent is used, thus the noArrayLevel var is initialized to the opposite which results in the correct expression
            bool noArrayLevel = PlusExpandUtilities.IsCurrentLevelNotAnArrayOrOfArraydimensionsWithFixedBounds(accessObject);
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember currentMember = accessObject.GetMember();
            // If this level has a variable index or array bounds that are not fixed, the parent
            // member is used so that the size of one element is measured.
            if (PlusExpandUtilities.LevelHasVarIndex(accessObject, this.IdentManager) || !noArrayLevel)
            {
                //if the array itself has var index, the size of one element needs to be determined
                currentMember = (Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember)currentMember.Parent;
            }
            
            int elementBitSize = 0;

            // Structured tag accesses reached via a pointer or data type have no interface layout,
            // so the access object supplies the element size.
            if (actualAccessInfo.Operand is IStructuredTagAccess)
            {
                //Indirect structure tag access via pointer or data type. Example: __POINTER(struct).Struct1.Array1[x]
                elementBitSize = accessObject.ElementBitSize;
            }
            else
            {
                Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemoryLayout currentMemoryLayout = currentMember.MemoryLayout;
                if (!currentMemoryLayout.HasOffsets)
                {
                    throw new PlusExpandException("Interface must have valid offsets at that point but does not have.");
                }

                // Multi-instance and block slot pointer layouts take precedence over a plain
                // member layout. Their size depends on the parameter area.
                if (currentMemoryLayout.MultiFB != null)
                {
                    elementBitSize = currentMemoryLayout.MultiFB.GetAreaSize(actualAccessInfo.ParameterArea);
                }
                else if (currentMemoryLayout.BlockSlotPointer != null)
                {
                    elementBitSize = currentMemoryLayout.BlockSlotPointer.GetAreaSize(actualAccessInfo.ParameterArea);
                }
                else if (currentMemoryLayout.Member != null)
                {
                    elementBitSize = currentMemoryLayout.Member.PaddedSize;
                }
                else
                {
                    // no memory layout available
                    throw new PlusExpandException("no grant length could be determined because no interface is available.");
                }
            }

            // Sizes above are in bits and are converted to bytes for the grant.
            int byteSize = BitSizeToByteSize(elementBitSize);

            return byteSize;
        }
        #endregion
    }
}
