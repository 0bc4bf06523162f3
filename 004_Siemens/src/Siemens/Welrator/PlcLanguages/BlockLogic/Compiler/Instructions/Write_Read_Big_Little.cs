/*
 * Emits MC7plus statement sequences that copy a value between a variable operand and an array
 * operand at a position operand, plus a helper that produces a native pointer for an interface
 * operand. The write and read generators take the same steps: operand type checks, the size check,
 * reference adjustment, the move, advancing the position, zeroing the output and placing an end
 * label. They differ only in which actual value holds the array or the variable, and in which of
 * the two is the move's destination. Every step appends to the caller's list, reads ActualValues
 * and allocates labels and constants through CompilerTempIdentProvider. The end label is created
 * first, passed to each check and appended last.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    /// <summary>
    /// Abstract base for the big/little write and read instructions; it has no state of its own.
    /// Derived instructions call the protected generators and supply the direction code that ends
    /// up as the move statements' first reference.
    /// </summary>
    internal abstract class Write_Read_Big_Little : VariantInstruction
    {
        internal Write_Read_Big_Little(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Generates the MC7p code to write the Write_BIG/Write_LITTLE data.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
        /// <param name="directionCode">The direction code.</param>
        protected void GenerateMC7pForWrite(
          IList<IInstructionCompilerStatement> instructionCompilerStatementList,
          int directionCode)
        {
            // For the write form, actual value 0 is the variable, 1 the output, 2 the array and 3
            // the position; the read form swaps slots 0 and 2.
            IReference variableRef = new InstructionCompilerReference(this.ActualValues[0], false);
            IReference outRef = new InstructionCompilerReference(this.ActualValues[1], false);
            IReference arrayRef = new InstructionCompilerReference(this.ActualValues[2], false);
            IReference positionRef = new InstructionCompilerReference(this.ActualValues[3], false);
            // A fresh temp label per call, so two Write instructions in one block never share an
            // end label.
            IReference endLabelRef = new InstructionCompilerReference(0, this.CompilerTempIdentProvider.CreateTempLabel());
            // Type checks go first and receive endLabelRef, so the error handling they emit can
            // refer to the same label that closes this sequence.
            this.GenerateMC7pToCheckTypes(instructionCompilerStatementList, arrayRef, variableRef, outRef, endLabelRef);
            IReference variableSizeRef, positionIncrementRef, ignoredRef;
            // The two fixed codes and the false flag are identical in the read path. The out
            // parameters return the data size used by the move and the amount by which the
            // position is advanced; the third result is not used here.
            this.GenerateMC7pToCheckSize(instructionCompilerStatementList, arrayRef, variableRef, outRef, positionRef, endLabelRef, out variableSizeRef, out positionIncrementRef, out ignoredRef, 0x8382UL, 0x8383UL, false);
            // The array and variable references are passed by ref and may be replaced, so the move
            // below works on whatever references this call leaves behind.
            this.AdaptArrayAndVariableRefs(instructionCompilerStatementList, ref arrayRef, ref variableRef, positionRef);
            // Write direction: arrayRef is the destination and variableRef the source. The
            // direction code becomes a constant of type class 2 and is the move's first reference.
            this.GenerateMC7pToMoveUnalignedData(instructionCompilerStatementList, variableSizeRef, (IReference)new InstructionCompilerReference(0, this.CompilerTempIdentProvider.CreateTempConstant((ulong)directionCode, (TypeClass)2)), arrayRef, variableRef);
            // Operator 44 on positionRef and positionIncrementRef, typed 6 with Eno set. It is
            // appended after the move, so the position only changes once the data has been moved.
            IInstructionCompilerStatement incrementStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)44);
            incrementStatement.Eno = true;
            incrementStatement.Types = new TypeClass[1];
            incrementStatement.Types[0] = (TypeClass)6;
            incrementStatement.AddReference(positionRef);
            incrementStatement.AddReference(positionIncrementRef);
            instructionCompilerStatementList.Add(incrementStatement);
            // The same operator 44 pairs outRef with a zero constant of type class 4. It sits
            // before the end label, so a branch to that label leaves outRef untouched by this
            // statement.
            IInstructionCompilerStatement resetStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)44);
            resetStatement.Types = new TypeClass[1];
            resetStatement.Types[0] = (TypeClass)4;
            resetStatement.AddReference(outRef);
            resetStatement.AddReference((IReference)new InstructionCompilerReference(outRef.UId, this.CompilerTempIdentProvider.CreateTempConstant((ulong)0, (TypeClass)4)));
            instructionCompilerStatementList.Add(resetStatement);
            // Operator 254 marks endLabelRef. Because it is appended last, anything that targets
            // the label lands after the increment and the reset.
            IInstructionCompilerStatement labelStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)254);
            labelStatement.AddReference(endLabelRef);
            instructionCompilerStatementList.Add(labelStatement);
        }

        /// <summary>
        /// Generates the MC7p code to read the Read_Big/Read_Little data.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
        /// <param name="directionCode">The direction code.</param>
        protected void GenerateMC7pForRead(
          IList<IInstructionCompilerStatement> instructionCompilerStatementList,
          int directionCode)
        {
            // Read form: actual value 0 is the array and 2 is the variable, the reverse of
            // GenerateMC7pForWrite. Slots 1 and 3 are still the output and the position.
            IReference arrayRef = new InstructionCompilerReference(this.ActualValues[0], false);
            IReference outRef = new InstructionCompilerReference(this.ActualValues[1], false);
            IReference variableRef = new InstructionCompilerReference(this.ActualValues[2], false);
            IReference positionRef = new InstructionCompilerReference(this.ActualValues[3], false);
            IReference endLabelRef = new InstructionCompilerReference(0, this.CompilerTempIdentProvider.CreateTempLabel());
            this.GenerateMC7pToCheckTypes(instructionCompilerStatementList, arrayRef, variableRef, outRef, endLabelRef);
            IReference variableSizeRef, positionIncrementRef, ignoredRef;
            this.GenerateMC7pToCheckSize(instructionCompilerStatementList, arrayRef, variableRef, outRef, positionRef, endLabelRef, out variableSizeRef, out positionIncrementRef, out ignoredRef, 0x8382UL, 0x8383UL, false);
            this.AdaptArrayAndVariableRefs(instructionCompilerStatementList, ref arrayRef, ref variableRef, positionRef);
            // Read direction: variableRef is the destination and arrayRef the source, the only
            // difference in the move from the write path.
            this.GenerateMC7pToMoveUnalignedData(instructionCompilerStatementList, variableSizeRef, (IReference)new InstructionCompilerReference(0, this.CompilerTempIdentProvider.CreateTempConstant((ulong)directionCode, (TypeClass)2)), variableRef, arrayRef);
            // Position increment, output reset and end label below repeat the write path statement
            // for statement, so a change to one path usually belongs in both.
            IInstructionCompilerStatement incrementStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)44);
            incrementStatement.Eno = true;
            incrementStatement.Types = new TypeClass[1];
            incrementStatement.Types[0] = (TypeClass)6;
            incrementStatement.AddReference(positionRef);
            incrementStatement.AddReference(positionIncrementRef);
            instructionCompilerStatementList.Add(incrementStatement);
            IInstructionCompilerStatement resetStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)44);
            resetStatement.Types = new TypeClass[1];
            resetStatement.Types[0] = (TypeClass)4;
            resetStatement.AddReference(outRef);
            resetStatement.AddReference((IReference)new InstructionCompilerReference(outRef.UId, this.CompilerTempIdentProvider.CreateTempConstant((ulong)0, (TypeClass)4)));
            instructionCompilerStatementList.Add(resetStatement);
            IInstructionCompilerStatement labelStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)254);
            labelStatement.AddReference(endLabelRef);
            instructionCompilerStatementList.Add(labelStatement);
        }

        /// <summary>
        /// Generates the mc7plus code to check the types of the array and variable.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The mc7plus statements container.</param>
        /// <param name="arrayRef">Reference to an array.</param>
        /// <param name="variableRef">Reference to a variable/array.</param>
        /// <param name="outRef">Reference to the output argument.</param>
        /// <param name="endLabelRef">The reference to the end label.</param>
        private void GenerateMC7pToCheckTypes(
          IList<IInstructionCompilerStatement> instructionCompilerStatementList,
          IReference arrayRef,
          IReference variableRef,
          IReference outRef,
          IReference endLabelRef)
        {
            IInstructionCompilerStatement statement;
            // The array check is emitted only when the array operand's type class is 63. For any
            // other type class nothing is generated for the array.
            if((arrayRef.Operand as IOperand).Type.TypeClass == (TypeClass)63)
            {
                    // The native ref is keyed on the array's UId and typed 6, so the checks below
                    // work on a type-6 value taken from the array operand.
                    IReference nativeRef = this.CompilerTempIdentProvider.GetNativeRef(arrayRef.UId, (TypeClass)6);
                    // Operator 107 fills nativeRef from arrayRef; the comparison that follows
                    // tests that value.
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)107);
                    statement.AddReference(nativeRef);
                    statement.AddReference(arrayRef);
                    instructionCompilerStatementList.Add(statement);
                    // Operator 221 with condition NE compares nativeRef against one fixed
                    // constant. The error handler is generated straight after it.
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)221);
                    statement.Condition = Condition.NE;
                    statement.Types = new TypeClass[1];
                    statement.Types[0] = (TypeClass)6;
                    statement.AddReference(nativeRef);
                    statement.AddReference((IReference)new InstructionCompilerReference(nativeRef.UId, this.CompilerTempIdentProvider.CreateTempConstant(33619970UL, (TypeClass)6)));
                    instructionCompilerStatementList.Add(statement);
                    // Error code 32948 of type class 4 is written through outRef. The same code is
                    // used by the variable check below, so the two failures cannot be told apart
                    // by that value.
                    this.GenerateMC7pToHandleError(instructionCompilerStatementList, outRef, (IReference)new InstructionCompilerReference(outRef.UId, this.CompilerTempIdentProvider.CreateTempConstant(32948UL, (TypeClass)4)), endLabelRef);
            }
            
            // Separate from the array check: when both operands have type class 63, both sequences
            // are emitted, array first.
            if((variableRef.Operand as IOperand).Type.TypeClass == (TypeClass)63)
            {
                    // Same loading pattern as the array check, but the native ref is keyed on the
                    // variable's UId.
                    IReference nativeRef = this.CompilerTempIdentProvider.GetNativeRef(variableRef.UId, (TypeClass)6);
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)107);
                    statement.AddReference(nativeRef);
                    statement.AddReference(variableRef);
                    instructionCompilerStatementList.Add(statement);
                    // Each of operators 233 and 237 takes nativeRef between two fixed constants of
                    // type class 54, giving three tests on the loaded value.
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)233);
                    statement.Types = new TypeClass[1];
                    statement.Types[0] = (TypeClass)54;
                    statement.AddReference((IReference)new InstructionCompilerReference(nativeRef.UId, this.CompilerTempIdentProvider.CreateTempConstant(33554434UL, (TypeClass)6)));
                    statement.AddReference(nativeRef);
                    statement.AddReference((IReference)new InstructionCompilerReference(nativeRef.UId, this.CompilerTempIdentProvider.CreateTempConstant(33554444UL, (TypeClass)6)));
                    instructionCompilerStatementList.Add(statement);
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)237);
                    statement.Types = new TypeClass[1];
                    statement.Types[0] = (TypeClass)54;
                    statement.AddReference((IReference)new InstructionCompilerReference(nativeRef.UId, this.CompilerTempIdentProvider.CreateTempConstant(33554480UL, (TypeClass)6)));
                    statement.AddReference(nativeRef);
                    statement.AddReference((IReference)new InstructionCompilerReference(nativeRef.UId, this.CompilerTempIdentProvider.CreateTempConstant(33554491UL, (TypeClass)6)));
                    instructionCompilerStatementList.Add(statement);
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)237);
                    statement.Types = new TypeClass[1];
                    statement.Types[0] = (TypeClass)54;
                    statement.AddReference((IReference)new InstructionCompilerReference(nativeRef.UId, this.CompilerTempIdentProvider.CreateTempConstant(33554496UL, (TypeClass)6)));
                    statement.AddReference(nativeRef);
                    statement.AddReference((IReference)new InstructionCompilerReference(nativeRef.UId, this.CompilerTempIdentProvider.CreateTempConstant(33554498UL, (TypeClass)6)));
                    instructionCompilerStatementList.Add(statement);
                    // Operator 10 takes no references and follows the three tests, ahead of the
                    // error handling.
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)10);
                    instructionCompilerStatementList.Add(statement);
                    // The variable check ends in the same error handling, with the same error code
                    // and end label, as the array check.
                    this.GenerateMC7pToHandleError(instructionCompilerStatementList, outRef, (IReference)new InstructionCompilerReference(outRef.UId, this.CompilerTempIdentProvider.CreateTempConstant(32948UL, (TypeClass)4)), endLabelRef);
            }
            
        }

        /// <summary>
        /// Generates the mc7plus code to move the unaligned data from one location to another.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
        /// <param name="variableSizeRef">Data size of the variable.</param>
        /// <param name="directionRef">The direction reference.</param>
        /// <param name="destRef">The destination where the data should be moved.</param>
        /// <param name="srcRef">The source location.</param>
        private void GenerateMC7pToMoveUnalignedData(
          IList<IInstructionCompilerStatement> instructionCompilerStatementList,
          IReference variableSizeRef,
          IReference directionRef,
          IReference destRef,
          IReference srcRef)
        {
            IInstructionCompilerStatement statement;
            // The size is known at compile time only when the reference's operand is a constant.
            // For any other operand byteSize stays 0.
            IConstant sizeConstant = variableSizeRef.Operand as IConstant;
            int byteSize = 0;
            if(sizeConstant != null)
            {
                    byteSize = sizeConstant.ConstantValue.ByteValue;
            }
            
            // A known size of 1, 2, 4 or 8 gives a real type and one move. Zero (size not
            // constant) and sizes such as 3 give 255 and take the runtime chain below.
            TypeClass type = ByteSizeToType(byteSize);
            // Example: constant size 4 maps to type class 6, so a single operator 58 typed 6 moves
            // srcRef to destRef and the method returns.
            if(type != (TypeClass)255)
            {
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)58);
                    statement.Types = new TypeClass[1];
                    statement.Types[0] = type;
                    statement.AddReference(directionRef);
                    statement.AddReference(destRef);
                    statement.AddReference(srcRef);
                    instructionCompilerStatementList.Add(statement);
                    return;
            }
            
            // Runtime chain: four pairs of an EQ comparison of variableSizeRef with 1, 2, 4 and 8,
            // each followed by a move flagged Cond. The move types mirror ByteSizeToType: 2, 4, 6,
            // 51.
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)221);
            statement.Condition = Condition.EQ;
            statement.Types = new TypeClass[1];
            statement.Types[0] = (TypeClass)54;
            statement.AddReference(variableSizeRef);
            statement.AddReference((IReference)new InstructionCompilerReference(variableSizeRef.UId, this.CompilerTempIdentProvider.CreateTempConstant((ulong)1, (TypeClass)54)));
            instructionCompilerStatementList.Add(statement);
            // Flagged Cond right after the comparison with 1, so this type-2 move depends on the
            // preceding EQ comparison.
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)58);
            statement.Cond = true;
            statement.Types = new TypeClass[1];
            statement.Types[0] = (TypeClass)2;
            statement.AddReference(directionRef);
            statement.AddReference(destRef);
            statement.AddReference(srcRef);
            instructionCompilerStatementList.Add(statement);
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)221);
            statement.Condition = Condition.EQ;
            statement.Types = new TypeClass[1];
            statement.Types[0] = (TypeClass)54;
            statement.AddReference(variableSizeRef);
            statement.AddReference((IReference)new InstructionCompilerReference(variableSizeRef.UId, this.CompilerTempIdentProvider.CreateTempConstant((ulong)2, (TypeClass)54)));
            instructionCompilerStatementList.Add(statement);
            // Cond move typed 4, following the comparison of the size with 2.
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)58);
            statement.Cond = true;
            statement.Types = new TypeClass[1];
            statement.Types[0] = (TypeClass)4;
            statement.AddReference(directionRef);
            statement.AddReference(destRef);
            statement.AddReference(srcRef);
            instructionCompilerStatementList.Add(statement);
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)221);
            statement.Condition = Condition.EQ;
            statement.Types = new TypeClass[1];
            statement.Types[0] = (TypeClass)54;
            statement.AddReference(variableSizeRef);
            statement.AddReference((IReference)new InstructionCompilerReference(variableSizeRef.UId, this.CompilerTempIdentProvider.CreateTempConstant((ulong)4, (TypeClass)54)));
            instructionCompilerStatementList.Add(statement);
            // Cond move typed 6, following the comparison of the size with 4.
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)58);
            statement.Cond = true;
            statement.Types = new TypeClass[1];
            statement.Types[0] = (TypeClass)6;
            statement.AddReference(directionRef);
            statement.AddReference(destRef);
            statement.AddReference(srcRef);
            instructionCompilerStatementList.Add(statement);
            // Last pair compares with 8 and moves with type class 51. No statement is generated
            // for other sizes.
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)221);
            statement.Condition = Condition.EQ;
            statement.Types = new TypeClass[1];
            statement.Types[0] = (TypeClass)54;
            statement.AddReference(variableSizeRef);
            statement.AddReference((IReference)new InstructionCompilerReference(variableSizeRef.UId, this.CompilerTempIdentProvider.CreateTempConstant((ulong)8, (TypeClass)54)));
            instructionCompilerStatementList.Add(statement);
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)58);
            statement.Cond = true;
            statement.Types = new TypeClass[1];
            statement.Types[0] = (TypeClass)51;
            statement.AddReference(directionRef);
            statement.AddReference(destRef);
            statement.AddReference(srcRef);
            instructionCompilerStatementList.Add(statement);
        }

        /// <summary>
        /// Finds the corresponding MC7+ type from byte size.
        /// </summary>
        /// <param name="byteSize">Length of the variable in bytes.</param>
        /// <returns>Corresponding MC7+ type.</returns>
        private static TypeClass ByteSizeToType(int byteSize)
        {
            // Maps a byte count to the move type used by GenerateMC7pToMoveUnalignedData; its
            // callers treat 255 as "no single fixed type".
            switch(byteSize)
            {
                case 1:
                    return (TypeClass)2;
                case 2:
                    return (TypeClass)4;
                case 4:
                    return (TypeClass)6;
                case 8:
                    return (TypeClass)51;
                // Covers 0, negative numbers and sizes such as 3, 5 or 16.
                default:
                    return (TypeClass)255;
            }
        }

        /// <summary>
        /// Moves the native pointer to var or array.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
        /// <param name="pointer">The pointer.</param>
        /// <param name="varOrArray">The variable or array.</param>
        /// <param name="setType">if set to <c>true</c> [set type].</param>
        /// <param name="outPointer">The out pointer.</param>
        /// <returns></returns>
        protected bool MoveNativePointerToVarOrArray(
          IList<IInstructionCompilerStatement> instructionCompilerStatementList,
          IReference pointer,
          IReference varOrArray,
          bool setType,
          out IReference outPointer)
        {
            IInstructionCompilerStatement statement;
            // Stays false, with outPointer null, unless one of the pointer branches below produces
            // a pointer. The caller reads success from the return value.
            bool moved = false;
            outPointer = null;
            // Only interface-access operands take a pointer branch. Any other operand skips
            // straight to the optional type stamp.
            IInterfaceAccess interfaceAccess = varOrArray.Operand as IInterfaceAccess;
            if(interfaceAccess != null)
            {
                    // The explicit casts require the compile unit's parent to be an IIECPLObject
                    // and the interface access to be an ISimaticStorage. Otherwise they throw
                    // InvalidCastException.
                    IIECPLObject parent = (IIECPLObject)this.CompileUnit.Parent;
                    ISimaticStorage storage = (ISimaticStorage)interfaceAccess;
                    bool handled = false;
                    // The special path applies only to block types 14 or 15 combined with sections
                    // 1 to 4. Setting handled means the general slot path below is skipped, even
                    // when this path produces no pointer.
                    if((parent.Blocktype == (BlockClass)14 || parent.Blocktype == (BlockClass)15)
                        && (storage.Section == (Section)1 || storage.Section == (Section)2 || storage.Section == (Section)3 || storage.Section == (Section)4))
                    {
                            handled = true;
                            bool slotHandled = false;
                            // In section 3, a member whose slot type is 1 is addressed through its
                            // own slot pointer, taken from its memory layout's slot number.
                            if(storage.Section == (Section)3)
                            {
                                    IMember member = storage.GetMember();
                                    Location slotType = member.MemoryLayout.Member.SlotType;
                                    int slotNumber = member.MemoryLayout.Member.SlotNumber;
                                    if(slotType == (Location)1)
                                    {
                                            slotHandled = true;
                                            // The slot pointer is keyed on varOrArray's UId,
                                            // whereas the area pointers below are keyed on
                                            // pointer's UId.
                                            IReference slotPointer = this.GetTempNativePointerRef(varOrArray.UId, OperandScope.NativeBlock, slotNumber);
                                            bool offsetAdded = false;
                                            // A zero relative offset emits nothing and the slot
                                            // pointer itself is returned. Example: RelOffset 6
                                            // emits operator 422 (pointer, slotPointer, 6) with
                                            // type class 7, and pointer is returned.
                                            if(interfaceAccess.RelOffset > 0u)
                                            {
                                                    IConstant offsetConstant = this.CompilerTempIdentProvider.CreateTempConstant((ulong)interfaceAccess.RelOffset, (TypeClass)7);
                                                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)422);
                                                    statement.Types = new TypeClass[1];
                                                    statement.Types[0] = (TypeClass)7;
                                                    statement.AddReference(pointer);
                                                    statement.AddReference(slotPointer);
                                                    statement.AddReference((IReference)new InstructionCompilerReference(varOrArray.UId, offsetConstant));
                                                    instructionCompilerStatementList.Add(statement);
                                                    offsetAdded = true;
                                            }

                                            outPointer = offsetAdded ? pointer : slotPointer;
                                            moved = true;
                                    }
                            }

                            // Reached by sections 1, 2 and 4, and by section 3 members whose slot
                            // type is not 1. These always produce a pointer.
                            if(!slotHandled)
                            {
                                    // This path also needs the access to implement
                                    // ISimaticStorageExtended, or the cast throws.
                                    ISimaticStorageExtended extendedStorage = (ISimaticStorageExtended)interfaceAccess;
                                    IReference areaPointer = null;
                                    // Accessed area 1 uses native slot 2 and area 2 uses slot 3.
                                    // Every other area value uses slot 4.
                                    if(extendedStorage.AccessedArea == (ParameterArea)1)
                                    {
                                            areaPointer = this.GetTempNativePointerRef(pointer.UId, OperandScope.NativeBlock, 2);
                                    }
                                    else if(extendedStorage.AccessedArea == (ParameterArea)2)
                                    {
                                            areaPointer = this.GetTempNativePointerRef(pointer.UId, OperandScope.NativeBlock, 3);
                                    }
                                    else
                                    {
                                            areaPointer = this.GetTempNativePointerRef(pointer.UId, OperandScope.NativeBlock, 4);
                                    }

                                    // The offset is the sum of the absolute and relative offsets,
                                    // typed 54. Example: AbsOffset 10 and RelOffset 4 give 14. It
                                    // is emitted even when the sum is zero.
                                    IConstant offsetConstant = this.CompilerTempIdentProvider.CreateTempConstant((ulong)(extendedStorage.AbsOffset + interfaceAccess.RelOffset), (TypeClass)54);
                                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)422);
                                    statement.Types = new TypeClass[1];
                                    statement.Types[0] = (TypeClass)7;
                                    statement.AddReference(pointer);
                                    statement.AddReference(areaPointer);
                                    statement.AddReference((IReference)new InstructionCompilerReference(pointer.UId, offsetConstant));
                                    instructionCompilerStatementList.Add(statement);
                                    // The area path always returns the caller's pointer, because
                                    // operator 422 has just written into it.
                                    outPointer = pointer;
                                    moved = true;
                            }
                    }

                    // General case for other block types or sections. Only slot type 1 produces a
                    // pointer; any other slot type leaves moved false and outPointer null.
                    if(!handled)
                    {
                            IMember member = storage.GetMember();
                            Location slotType = member.MemoryLayout.Member.SlotType;
                            int slotNumber = member.MemoryLayout.Member.SlotNumber;
                            if(slotType == (Location)1)
                            {
                                    IReference slotPointer = this.GetTempNativePointerRef(varOrArray.UId, OperandScope.NativeBlock, slotNumber);
                                    bool offsetAdded = false;
                                    // The same offset rule as the section-3 path: no statement
                                    // when RelOffset is 0, and the slot pointer is then returned
                                    // as is.
                                    if(interfaceAccess.RelOffset > 0u)
                                    {
                                            IConstant offsetConstant = this.CompilerTempIdentProvider.CreateTempConstant((ulong)interfaceAccess.RelOffset, (TypeClass)7);
                                            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)422);
                                            statement.Types = new TypeClass[1];
                                            statement.Types[0] = (TypeClass)7;
                                            statement.AddReference(pointer);
                                            statement.AddReference(slotPointer);
                                            statement.AddReference((IReference)new InstructionCompilerReference(varOrArray.UId, offsetConstant));
                                            instructionCompilerStatementList.Add(statement);
                                            offsetAdded = true;
                                    }

                                    outPointer = offsetAdded ? pointer : slotPointer;
                                    moved = true;
                            }
                    }
            }

            // The type stamp is emitted even when no pointer was produced. In that case it goes to
            // the pointer argument as passed in.
            if(setType)
            {
                    if(moved)
                    {
                            // After a successful move, the stamp goes to the returned pointer,
                            // which may be the slot pointer rather than the argument.
                            pointer = outPointer;
                    }

                    // The constant is the Rid of varOrArray's operand type, typed 54, attached to
                    // operator 83. This requires the operand to implement IOperand.
                    IConstant typeConstant = this.CompilerTempIdentProvider.CreateTempConstant((ulong)(varOrArray.Operand as IOperand).Type.Rid, (TypeClass)54);
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)83);
                    statement.AddReference(pointer);
                    statement.AddReference((IReference)new InstructionCompilerReference(varOrArray.UId, typeConstant));
                    instructionCompilerStatementList.Add(statement);
            }

            // True exactly when outPointer was assigned. Callers should use outPointer only in
            // that case, since it is null otherwise.
            return moved;
        }
    }
}
