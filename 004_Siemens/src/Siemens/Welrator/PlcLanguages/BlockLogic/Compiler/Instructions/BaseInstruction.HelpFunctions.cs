/*
 * Helpers on the partial instruction base class that append MC7+ statements to a caller-owned
 * statement list. They emit SET_TYPE statements, fetch the three FBT slot pointers, and build
 * native indirect references into complex variables, either from block slot pointers or through an
 * AREA_CROSSING statement. Other helpers wrap an instruction's statements in EN jumps and emit SET
 * for the RLO. A size-check sequence emits CHECK and CHECK_OR statements and error branches to an
 * end label. They share the instance's CompileUnit, EN/ENO idents, generation flags and
 * CompilerTempIdentProvider. GenMC7pToJumpOverSequnceIfGenerateEN must run after the other
 * statements are in the list, because it wraps whatever the list holds at that moment.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
/// <summary>
    /// Base class for all instructions.
    /// </summary>
    internal abstract partial class BaseInstruction
    {
        #region MC7 plus statements

        /// <summary>
        /// Generates MC7+ statements which sets the type of the reference passed with <paramref name="pointer"/>
        /// </summary>
        /// <param name="pointer">set/change type on this pointer</param>
        /// <param name="typeRef">new/first type of the pointer</param>
        protected void GenerateSET_TYPE(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference pointer, IReference typeRef)
        {
            // References are added in operand order: the pointer first, then the type it receives.
            IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET_TYPE);
            statement.AddReference(pointer);
            statement.AddReference(typeRef);

            // Appended at the end, so it follows every statement already in the list.
            instructionCompilerStatementList.Add(statement);
        }
        #endregion

        #region FBT

        /// <summary>
        /// Reads the classic, retain and volatile slot numbers from the FBT member's block slot
        /// pointer and builds one temporary native pointer per slot, all keyed by fbt.UId. The
        /// operand must be an ISimaticStorageExtended whose BlockSlotPointer implements
        /// IFBTSlotNumbers; otherwise an `as` cast yields null and the dereference throws
        /// NullReferenceException.
        /// </summary>
        protected void GetFBTPointersForFBT(IReference fbt, out IReference classicFBTPointerRef, out IReference retainFBTPointerRef, out IReference volatileFBTPointerRef)
        {
            // Get Classic-, Retain- & Volatile FBT Pointer for the passed FBT

            IMember member = (fbt.Operand as ISimaticStorageExtended).GetMember();
            IMemoryLayout memoryLayout = member.MemoryLayout;
            int classicSlotNumber = (memoryLayout.BlockSlotPointer as IFBTSlotNumbers).ClassicSlotNumber;
            int retainSlotNumber = (memoryLayout.BlockSlotPointer as IFBTSlotNumbers).RetainSlotNumber;
            int volatileSlotNumber = (memoryLayout.BlockSlotPointer as IFBTSlotNumbers).VolatileSlotNumber;
            OperandScope ms;
            // A STATIC interface section gets the local DB pointer scope. Global or non-interface
            // operands get DBPointer. For example, a static multi-instance FBT declared inside an
            // FB uses DBPointerLocal.
            if (fbt.Operand is IInterfaceAccess && (fbt.Operand as ISimaticStorage).Section == Section.STATIC)
            {
                ms = OperandScope.DBPointerLocal;
            }
            else
            {
                ms = OperandScope.DBPointer;
            }
            // All three pointers share one scope and one UId and differ only in their slot number.
            classicFBTPointerRef = GetTempNativePointerRef(fbt.UId, ms, classicSlotNumber);
            retainFBTPointerRef = GetTempNativePointerRef(fbt.UId, ms, retainSlotNumber);
            volatileFBTPointerRef = GetTempNativePointerRef(fbt.UId, ms, volatileSlotNumber);
        }
        #endregion

        #region Operand/variable related help functions

        /// <summary>
        /// Checks whether the operand represents NULL, which means it is a P# operand or a IEC ANY variable containing with NULL
        /// </summary>
        /// <param name="operand">The operand to check</param>
        /// <returns><c>true</c> if the operand represents NULL; otherwise <c>false</c></returns>
        protected bool IsOperandNULLConstant(IOperand operand)
        {
            return ICCompileHelper.IsOperandNULLConstant(operand);
        }

        /// <summary>
        /// Returns a native indirect reference that lies bitOffsetWithinComplexVar bits inside var,
        /// by one of three paths. An FC/FB input, output or inout parameter uses a fixed slot
        /// pointer plus its absolute and relative offsets. A block parameter, return value or
        /// multi-instance with a STATIC slot uses its own slot pointer plus its relative offset.
        /// Any other operand gets an AREA_CROSSING statement that fills a temporary pointer, and
        /// only the bit offset is added.
        /// </summary>
        protected IReference GetNativeIndirectRefForComplexVar(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference var, uint bitOffsetWithinComplexVar, IReference grantedLengthRef)
        {
            // Stays NoParameterArea when the operand is neither kind; the area is passed to
            // IsTypeSafe on every return path.
            ParameterArea passedParameterArea = ParameterArea.NoParameterArea;
            if (var.Operand is ISimaticStorageExtended)
            {
                passedParameterArea = (var.Operand as ISimaticStorageExtended).AccessedArea;
            }
            else if (var.Operand is IVirtualResource)
            {
                passedParameterArea = (var.Operand as IVirtualResource).Area;
            }

            if (var.Operand is IInterfaceAccess)
            {
                IInterfaceAccess access = var.Operand as IInterfaceAccess;
                if ((CompileUnit.Parent.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC || CompileUnit.Parent.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB) &&
                    (access.Section == Section.INPUT || access.Section == Section.OUTPUT || access.Section == Section.INOUT))
                {
                    // Lokaler Parameter
                    IReference pointer;
                    // The slot follows the accessed area: Input gives 2, Output gives 3, and
                    // anything else, including InOut and NoParameterArea, gives 4.
                    if (passedParameterArea == ParameterArea.Input)
                    {
                        pointer = GetTempNativePointerRef(var.UId, OperandScope.DBPointer, 2);
                    }
                    else if (passedParameterArea == ParameterArea.Output)
                    {
                        pointer = GetTempNativePointerRef(var.UId, OperandScope.DBPointer, 3);
                    }
                    else
                    {
                        pointer = GetTempNativePointerRef(var.UId, OperandScope.DBPointer, 4);
                    }

                    // Offsets are summed as uint. For example, AbsOffset 16, RelOffset 8 and a bit
                    // offset of 4 give 28.
                    uint totalOffset = access.AbsOffset + access.RelOffset + bitOffsetWithinComplexVar;
                    return VariantOrPointerToNativeIndirect(pointer, totalOffset, PlusExpandUtilities.IsTypeSafe(passedParameterArea));
                }
                // Reached only when the first test failed, so either the block is neither FC nor
                // FB, or the section is RETURN, MULTIINSTANCE or another non-parameter section.
                if (access.Section == Section.INPUT || access.Section == Section.OUTPUT || access.Section == Section.RETURN || access.Section == Section.MULTIINSTANCE)
                {
                    // Block Paramter/Multiinstance
                    IMemoryLayout memoryLayout = (access as ISimaticStorage).GetMember().MemoryLayout;
                    // Only a STATIC slot type leads to a slot pointer. Any other slot type throws
                    // InvalidOperationException instead of falling through to the area-crossing
                    // path.
                    if (memoryLayout.Member.SlotType == Location.STATIC)
                    {
                        int slotNumber = memoryLayout.Member.SlotNumber;
                        IReference pointer = GetTempNativePointerRef(var.UId, OperandScope.DBPointer, slotNumber);
                        // Unlike the FC/FB parameter path, AbsOffset is not added here; only
                        // RelOffset and the bit offset are.
                        return VariantOrPointerToNativeIndirect(pointer, access.RelOffset + bitOffsetWithinComplexVar, PlusExpandUtilities.IsTypeSafe(passedParameterArea));
                    }
                    throw new System.InvalidOperationException("Passed not by pointer");
                }
            }

            // Anders möglich
            IReference areaCrossingPointerRef = GetTempNativePointerRef(var.UId, OperandScope.DBPointerLocal, -1);
            IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AREA_CROSSING);
            statement.Write = true;
            // Reference order is granted length, destination pointer, then source variable.
            statement.AddReference(grantedLengthRef);
            statement.AddReference(areaCrossingPointerRef);
            statement.AddReference(var);
            instructionCompilerStatementList.Add(statement);

            // No interface offsets are applied on this path; the pointer receives only
            // bitOffsetWithinComplexVar.
            return VariantOrPointerToNativeIndirect(areaCrossingPointerRef, bitOffsetWithinComplexVar, PlusExpandUtilities.IsTypeSafe(passedParameterArea));
        }
        #endregion

        #region ENO/EN handling

        /// <summary>
        /// Wraps the current list between a negated conditional jump inserted at index 0 and an
        /// unconditional jump appended at the end, both targeting one freshly created label. This
        /// method does not place the label in the list. Statements added after this call lie
        /// outside the wrapped range. When GenerateEn is false, the list is left untouched.
        /// </summary>
        protected void GenMC7pToJumpOverSequnceIfGenerateEN(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (!GenerateEn)
            {
                return;
            }

            ILabel label = CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Label) as ILabel;
            IInstructionCompilerStatement jumpStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMP_COND);
            jumpStatement.Negated = true;
            jumpStatement.Cond = true;
            // A null EnIdent gives UId 0 for both jump references.
            jumpStatement.AddReference(new InstructionCompilerReference(EnIdent?.UId ?? 0, label));
            instructionCompilerStatementList.Insert(0, jumpStatement); // jump if not En 

            jumpStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMP);
            jumpStatement.AddReference(new InstructionCompilerReference(EnIdent?.UId ?? 0, label));
            instructionCompilerStatementList.Add(jumpStatement); // jump if not En (CALL)  
        }

        /// <summary>
        /// Appends one SET statement only when GenerateSET_RLO is set and ENO is generated either
        /// explicitly or automatically; otherwise nothing is added.
        /// </summary>
        protected void AddSET_RLO(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            if (GenerateSET_RLO)
            {
                if (GenerateEno || AutomaticalENOGeneration)
                {
                    var statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
                    instructionCompilerStatementList.Add(statement);
                }
            }
        }

        /// <summary>
        /// Return 0 if <see cref="EnoIdent"/> is <c>null</c>; otherwise <c>UID</c> of <see cref="EnoIdent"/> 
        /// </summary>
        /// <returns>0 or UID of <see cref="EnoIdent"/></returns>
        protected int GetEnoUid()
        {
            return EnoIdent?.UId ?? 0;
        }

        /// <summary>
        /// Return 0 if <see cref="EnIdent"/> is <c>null</c>; otherwise <c>UID</c> of <see cref="EnIdent"/> 
        /// </summary>
        /// <returns>0 or UID of <see cref="EnIdent"/></returns>
        protected int GetEnUid()
        {
            return EnIdent?.UId ?? 0;
        }

        #endregion

        #region Further help functions

        /// <summary>
        /// Returns true only for interface accesses whose member location is none of ZERO, DB or
        /// STATIC. If GetMember returns null, each lifted comparison null != value is true, so the
        /// result is true. A null parameter or a non-interface operand returns false.
        /// </summary>
        protected bool IsParameterProvidedByBlockSlot(IReference parameter)
        {
            if (!(parameter?.Operand is IInterfaceAccess interfaceAccess))
            {
                return false;
            }

            IMember member = interfaceAccess.GetMember();

            return member?.Location != Location.ZERO && member?.Location != Location.DB && member?.Location != Location.STATIC;
        }

        /// <summary>
        /// Emits a bounds check for placing variableRef at posRef inside arrayRef. It derives the
        /// variable's byte size and the array length, computes newPos = pos + size, and reports an
        /// index error if pos &gt;= length or pos &lt; 0. It reports a size error if newPos &gt;
        /// length. Each error branch goes through GenerateMC7pToHandleError with outRef and
        /// endLabelRef. maxStringLength is non-null only on the unknown-string path.
        /// </summary>
        protected void GenerateMC7pToCheckSize(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference arrayRef, IReference variableRef, IReference outRef, IReference posRef, IReference endLabelRef, 
            out IReference variableSizeRef, out IReference newPosRef, out IReference maxStringLength, ulong errorCodeForIndexOutOfRange, 
            ulong errorCodeForIndexPlusSizeOutOfRange, bool isUnknownString = false)
        {
            maxStringLength = null;

            IReference zeroRef, lengthRef;
            IInstructionCompilerStatement statement;

            TypeClass varTypeClass = (variableRef.Operand as IOperand).Type.TypeClass;
            // For a VARIANT, the size is computed at run time by STRUCT_SIZE. Of its four
            // temporaries, only zeroRef, the second reference, is used afterwards as the size.
            if (varTypeClass == TypeClass.VARIANT)
            {
                InstructionCompilerReference temOperandRefForCompilerTempType = new InstructionCompilerReference(variableRef.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT));
                zeroRef = new InstructionCompilerReference(variableRef.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT));
                InstructionCompilerReference lengthRef4Struct = new InstructionCompilerReference(variableRef.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT));
                InstructionCompilerReference temPaddingErrorCounterRefStruct = new InstructionCompilerReference(variableRef.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT));
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.STRUCT_SIZE);
                statement.AddReference(temOperandRefForCompilerTempType);
                statement.AddReference(zeroRef);
                statement.AddReference(lengthRef4Struct);
                statement.AddReference(temPaddingErrorCounterRefStruct);
                statement.AddReference(variableRef);//input operand
                instructionCompilerStatementList.Add(statement);
            }
            else if (isUnknownString)
            {
                // The maximum length is read from the string operand at run time, with BYTE units
                // for STRING and WORD units otherwise.
                maxStringLength = new InstructionCompilerReference(variableRef.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT));
                zeroRef = new InstructionCompilerReference(variableRef.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT));
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MAX_ACTUAL_STRING_LEN_OF_IN_DIR);
                statement.Types = new TypeClass[] { TypeClass.UDINT, varTypeClass == TypeClass.STRING ? TypeClass.BYTE : TypeClass.WORD };
                statement.AddReference(maxStringLength);
                statement.AddReference(variableRef);
                instructionCompilerStatementList.Add(statement);

                if (varTypeClass == TypeClass.WSTRING) // each WString character takes two bytes, so the length is multiplied by 2
                {
                    IReference td2Ref = new InstructionCompilerReference(variableRef.UId, CompilerTempIdentProvider.CreateTempConstant(2, TypeClass.UDINT));
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MIL);
                    statement.Types = new TypeClass[] { TypeClass.UDINT };
                    statement.AddReference(zeroRef);
                    statement.AddReference(maxStringLength);
                    statement.AddReference(td2Ref);
                    instructionCompilerStatementList.Add(statement);
                }

                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ADD);
                statement.Types = new TypeClass[] { TypeClass.UDINT };
                statement.AddReference(zeroRef);
                // Header bytes are added: 2 for STRING and 4 otherwise. STRING adds them to
                // maxStringLength, while WSTRING adds them to the doubled length from MIL. For
                // example, a STRING of maximum length 10 needs 12 bytes and a WSTRING of maximum
                // length 10 needs 24.
                int maxUnits = varTypeClass == TypeClass.STRING ? 2 : 4;
                statement.AddReference(new InstructionCompilerReference(variableRef.UId, CompilerTempIdentProvider.CreateTempConstant(maxUnits, TypeClass.UDINT)));
                statement.AddReference(varTypeClass == TypeClass.STRING ? maxStringLength : zeroRef);
                instructionCompilerStatementList.Add(statement);
            }
            else
            {
                // A fixed-size type gives a constant size, with padded bits rounded up to whole
                // bytes; for example, 12 bits become 2 bytes.
                uint byteSize = (uint)System.Math.Ceiling(GetClassicPaddedBitSize(variableRef.Operand as IOperand) / 8.0);
                zeroRef = new InstructionCompilerReference(variableRef.UId, CompilerTempIdentProvider.CreateTempConstant(byteSize, TypeClass.UDINT));
            }
            variableSizeRef = zeroRef;

            IOperand arrayOperand = arrayRef.Operand as IOperand;
            // A VARIANT array or an array with dynamic dimensions has its length read at run time
            // with LEN; otherwise the length is a constant.
            if (arrayOperand.Type.TypeClass == TypeClass.VARIANT || IsArrayWithVariableBounds(arrayOperand))
            {
                lengthRef = CompilerTempIdentProvider.GetNativeRef(arrayRef.UId, TypeClass.UDINT);
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LEN);
                statement.AddReference(lengthRef);
                statement.AddReference(arrayRef);
                instructionCompilerStatementList.Add(statement);
            }
            else
            {
                // Stays 0 when the operand is neither storage nor a global DB. Then pos >= 0 holds
                // for every position, so the first check always fails.
                uint sizeinByte = 0U;
                if (arrayOperand is ISimaticStorage)
                {
                    // calculates char array size 
                    sizeinByte = (uint)(System.Math.Ceiling(PlusExpandUtilities.GetClassicCharOrByteArraySizeInBits(arrayOperand as ISimaticStorage) / 8.0));
                }
                else
                {
                    if (arrayOperand is IDBBlockInternal && (arrayOperand as IDBBlockInternal).TypeOfDB == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.GlobalDB)
                    {
                        IMember arrayDBTHIS = (arrayOperand as IDBBlockInternal).GetMemberDataView().Children["THIS"];
                        // Integer division truncates here, unlike the Ceiling used above; for
                        // example, 100 bits give 12 bytes.
                        sizeinByte = (uint)arrayDBTHIS.MemoryLayout.Member.TComSize / 8;
                    }
                }
                lengthRef = new InstructionCompilerReference(arrayRef.UId, CompilerTempIdentProvider.CreateTempConstant(sizeinByte, TypeClass.UDINT));
            }
            // The UDINT size is added as UINT into a new temporary keyed by posRef.UId.
            newPosRef = CompilerTempIdentProvider.GetNativeRef(posRef.UId, TypeClass.UINT);
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ADD);
            statement.Types = new TypeClass[] { TypeClass.UINT };
            statement.AddReference(newPosRef);
            statement.AddReference(posRef);
            statement.AddReference(variableSizeRef);
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CHECK); //check for index greater than or equal to length of input string
            statement.Condition = Condition.GrEq;
            statement.Types = new TypeClass[] { TypeClass.UINT };
            statement.AddReference(posRef);
            statement.AddReference(lengthRef);
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CHECK_OR); //check for index smaller than 0
            statement.Condition = Condition.Lt;
            statement.Types = new TypeClass[] { TypeClass.UINT };
            statement.AddReference(posRef);
            statement.AddReference(new InstructionCompilerReference(posRef.UId, CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.UINT)));
            instructionCompilerStatementList.Add(statement);

            // The error branch for the position checks, with errorCodeForIndexOutOfRange passed as
            // a WORD constant.
            GenerateMC7pToHandleError(instructionCompilerStatementList, outRef, new InstructionCompilerReference(outRef.UId, CompilerTempIdentProvider.CreateTempConstant(errorCodeForIndexOutOfRange, TypeClass.Word)), endLabelRef);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CHECK); //check for newPos greater than length of input string
            // Gr rather than GrEq lets the variable end exactly at the array's end. For example,
            // with length 10 and pos 6, size 4 gives newPos 10 and passes, while size 5 gives 11
            // and fails.
            statement.Condition = Condition.Gr;
            // This comparison is made as UINT, like the position checks above.
            statement.Types = new TypeClass[] { TypeClass.UINT };
            statement.AddReference(newPosRef);
            statement.AddReference(lengthRef);
            instructionCompilerStatementList.Add(statement);

            // The error branch for the end-position check, using
            // errorCodeForIndexPlusSizeOutOfRange.
            GenerateMC7pToHandleError(instructionCompilerStatementList, outRef, new InstructionCompilerReference(outRef.UId, CompilerTempIdentProvider.CreateTempConstant(errorCodeForIndexPlusSizeOutOfRange, TypeClass.Word)), endLabelRef);
        }

        /// <summary>
        /// Returns true only for storage operands whose member type is an array with dynamic
        /// dimensions. A non-storage operand, a missing member or a non-array type returns false.
        /// </summary>
        protected bool IsArrayWithVariableBounds(IOperand operand)
        {
            var storage = operand as ISimaticStorage;
            IMember member = storage?.GetMember();

            if (member == null)
            {
                return false;
            }

            ITypeData memberType = member.TypeData;
            if (!memberType.IsArray)
            {
                return false;
            }

            if (memberType.ContainsDynamicDimensions())
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
