/*
 * Turns PLC operands into native pointer values by appending plus-code statements to a caller's
 * statement list. VariantOrPointerToNativeIndirect leaves ordinary operands unchanged and wraps
 * VARIANT, POINTER, HW_POINTER or untyped operands in a native indirect. VARIANT and HW_POINTER
 * operands are first routed through a temporary pointer slot from GetTempNativePointerRef.
 * SetNativePointerToVarOrArray works out a DB number, memory area and offset for an interface,
 * global, DB-block or simple operand. When the address is only known at run time, it first emits
 * PointerInc and NaddrGetHeader. It then fills the pointer with NaddrGrant (through
 * GenerateNADDR_GRANT) or with DChgBuffer plus NaddrArea, and optionally adds SET_TYPE.
 */
using System;
using System.Collections.Generic;


using Siemens.Welrator.Lang.CodeGenPlus.DOL.ExpandTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.TypeTraits.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.QueryDef;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Facility;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Statement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.Platform.DOLExternal.Facade;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.ExternalInternalConvertInterface;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Statement.ArithmeticOperation;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Conversion;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal abstract partial class BaseInstruction
    {
        /// <summary>
        /// Converts variant to pointer/native indirect, if it's variant.
        /// Otherwise, variantOrPointerOrReference is returned.
        /// </summary>
        /// <param name="variantOrPointerOrReference">Variant or pointer.</param>
        /// <returns>
        /// If variant: native indirect.
        /// Otherwise: variantOrPointerOrReference
        /// </returns>
        protected IReference VariantOrPointerToNativeIndirect(IReference variantOrPointerOrReference, uint offset, bool isTypeSafe)
        {
            // A non-null type outside the three pointer-like classes returns the reference
            // untouched, so no indirect is created and nothing is registered for freeing. A null
            // type does not return here: it falls through and, because the next test needs a
            // non-null type, it takes the plain RefId branch like a POINTER.
            var operandType = variantOrPointerOrReference.Operand.AsIOperand().Type;
            if (operandType != null
                && operandType.TypeClass != TypeClass.VARIANT
                && operandType.TypeClass != TypeClass.POINTER
                && operandType.TypeClass != TypeClass.HW_POINTER)
            {
                return variantOrPointerOrReference;
            }

            INativeIndirect nativeIndirect;
            // VARIANT and HW_POINTER are not dereferenced through their own RefId; the indirect is
            // built on a temporary native pointer slot instead. POINTER operands and untyped
            // operands use their own RefId directly in the else branch.
            if (variantOrPointerOrReference.Operand.AsIOperand().Type != null && 
                (variantOrPointerOrReference.Operand.AsIOperand().Type.TypeClass == TypeClass.VARIANT || variantOrPointerOrReference.Operand.AsIOperand().Type.TypeClass == TypeClass.HW_POINTER)
                )
            {
                ISimaticStorage welratorStorage = variantOrPointerOrReference.Operand as ISimaticStorage;
                // If the operand is not an ISimaticStorage, member is null and the slot number
                // becomes -1, the same default GetTempNativePointerRef uses when no slot is known.
                IMember member = welratorStorage?.GetMember();
                int memberSlotNum = member != null ? member.MemoryLayout.Member.SlotNumber: -1;
                // Only TEMP-section storage gets REFERENCE scope; every other case, including
                // non-storage operands, gets REFERENCE_STAT. Example: a TEMP variant in slot 5
                // yields GetTempNativePointerRef(uid, REFERENCE, 5).
                OperandScope scope = welratorStorage != null && welratorStorage.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.TEMP ? OperandScope.REFERENCE : OperandScope.REFERENCE_STAT;
                IReference memberPointer = GetTempNativePointerRef(variantOrPointerOrReference.UId, scope, memberSlotNum);
                // The offset and isTypeSafe arguments are passed through unchanged in both
                // branches, so the caller's offset applies to whichever RefId is chosen.
                nativeIndirect = CompileUnit.Parent.IdentManager.IdentFactory.CreateNativeIndirect(memberPointer.Operand.RefId, offset, true, isTypeSafe);
            }
            else
            {
                nativeIndirect = CompileUnit.Parent.IdentManager.IdentFactory.CreateNativeIndirect(
                    variantOrPointerOrReference.Operand.RefId,
                    offset,
                    true,
                    isTypeSafe);
            }
            // The indirect is registered with the temp ident provider to be freed along with the
            // other temporaries. The returned reference keeps the caller's UId, as every reference
            // built in this file does.
            CompilerTempIdentProvider.AddIdentToBeFreed(nativeIndirect);
            return new InstructionCompilerReference(variantOrPointerOrReference.UId, nativeIndirect);
        }

        /// <summary>
        /// Gets the IReference via variable pointer stack.
        /// </summary>
        /// <param name="uid">The UID.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="number">The number.</param>
        /// <returns></returns>
        protected IReference GetTempNativePointerRef(int uid, OperandScope scope, int number = -1)
        {
            // This is a plain delegate to the temp ident provider; callers that have no slot rely
            // on the default number -1.
            return CompilerTempIdentProvider.GetTempPtrRef(
                uid,
                scope,
                number);
        }

        /// <summary>
        /// Sets the native pointer to a variable/array.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The statement list the generated statements are added to.</param>
        /// <param name="pointer">The pointer operand.</param>
        /// <param name="varOrArray">The variable or array.</param>
        /// <param name="grantedLength">The granted length.</param>
        /// <param name="setType">Write by model the type by SET_TYPE</param>
        /// <param name="LStackCopyAllowed">If true create local if necessary. Variables on external ST segments are needed as copies.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">
        ///     Area unknown
        /// </exception>
        protected bool SetNativePointerToVarOrArray(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference pointer,
        IReference varOrArray, IReference grantedLength, bool setType, bool LStackCopyAllowed)
        {
            // Exactly one branch below fills dbNumberRef, areaRef and offsetRef before the
            // NADDR_Grant label, and every branch that reaches the label sets all three. Branches
            // that cannot address the operand return false instead.
            IInstructionCompilerStatement instructionCompilerStatement;
            IReference dbNumberRef = null;
            IReference areaRef = null;
            IReference offsetRef = null;

            if (varOrArray.Operand is IInterfaceAccess)
            {
                var ifAccOp = varOrArray.Operand as IInterfaceAccess;
                //On a DB there is no need to copy to Lstack
                if (CompileUnit.Parent.Blocktype == BlockClass.GlobalDataBlock
                    || CompileUnit.Parent.Blocktype == BlockClass.InstanceDataBlock)
                {
                    if (ifAccOp.Section == Section.INPUT
                        || ifAccOp.Section == Section.OUTPUT
                        || ifAccOp.Section == Section.IN_OUT
                        || ifAccOp.Section == Section.STATIC)
                    {
                        //check if the member is in the header: then the code below is not correct 
                        //and use the standard NADDR_AREA with the area LSTACK
                        bool done = false;
                        // An IN_OUT member whose slot type is HEADER is read from its own header
                        // slot rather than from a region pointer. Setting done skips the
                        // region-pointer path.
                        if (ifAccOp.Section == Section.IN_OUT)
                        {
                            //perform NADDR_GET_HEADER
                            var member = ifAccOp.GetMember();
                            var memoryLayout = member.MemoryLayout;
                            if (memoryLayout.Member.SlotType == Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.HEADER)
                            {
                                done = true;
                                IReference sourcePointer;
                                int slotNum = memoryLayout.Member.SlotNumber;
                                sourcePointer = GetTempNativePointerRef(varOrArray.UId, OperandScope.REFERENCE_STAT, slotNum);

                                bool sourcePointerContainsOffset = false;
                                // With RelOffset above 0, PointerInc first writes slot pointer +
                                // RelOffset into pointer, and NaddrGetHeader then reads from
                                // pointer. With RelOffset 0, NaddrGetHeader reads the slot pointer
                                // directly. Example: RelOffset 4 gives PointerInc(pointer, slot,
                                // 4), then NaddrGetHeader(db, area, offset, pointer).
                                if (ifAccOp.RelOffset > 0)
                                {
                                    IConstant temp_offset = CompilerTempIdentProvider.CreateTempConstant(ifAccOp.RelOffset, TypeClass.DINT);
                                    offsetRef = new InstructionCompilerReference(varOrArray.UId, temp_offset);
                                    instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.PointerInc);
                                    instructionCompilerStatement.Types = new TypeClass[] { TypeClass.DINT };
                                    instructionCompilerStatement.AddReference(pointer);
                                    instructionCompilerStatement.AddReference(sourcePointer);
                                    instructionCompilerStatement.AddReference(offsetRef);
                                    instructionCompilerStatementList.Add(instructionCompilerStatement);
                                    sourcePointerContainsOffset = true;
                                }

                                // These native WORD, BYTE and UDINT refs receive NaddrGetHeader's
                                // results. They replace the constant offsetRef set above, which
                                // served only as the PointerInc operand.
                                dbNumberRef = CompilerTempIdentProvider.GetNativeRef(varOrArray.UId, TypeClass.WORD);
                                areaRef = CompilerTempIdentProvider.GetNativeRef(varOrArray.UId, TypeClass.BYTE);
                                offsetRef = CompilerTempIdentProvider.GetNativeRef(varOrArray.UId, TypeClass.UDINT);
                                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.NaddrGetHeader);
                                instructionCompilerStatement.AddReference(dbNumberRef);
                                instructionCompilerStatement.AddReference(areaRef);
                                instructionCompilerStatement.AddReference(offsetRef);
                                instructionCompilerStatement.AddReference(sourcePointerContainsOffset ? pointer : sourcePointer);
                                instructionCompilerStatementList.Add(instructionCompilerStatement);
                            }
                        }

                        if (!done)
                        {
                            IReference regPointerToRegion; // Could be not only address_stat
                            // The region pointer slot depends on AccessedArea: INPUT uses slot 2,
                            // OUTPUT uses slot 3, and any other area uses slot 4, all in
                            // REFERENCE_STAT scope.
                            if (ifAccOp.AccessedArea == ParameterArea.INPUT)
                            {
                                regPointerToRegion = GetTempNativePointerRef(varOrArray.UId, OperandScope.REFERENCE_STAT, 2);
                            }
                            else if (ifAccOp.AccessedArea == ParameterArea.OUTPUT)
                            {
                                regPointerToRegion = GetTempNativePointerRef(varOrArray.UId, OperandScope.REFERENCE_STAT, 3);
                            }
                            else
                            {
                                regPointerToRegion = GetTempNativePointerRef(varOrArray.UId, OperandScope.REFERENCE_STAT, 4);
                            }

                            // The constant offset is folded into a single PointerInc. Example:
                            // AbsOffset 10 and RelOffset 2 give pointer = region pointer + 12, and
                            // NaddrGetHeader then reads the DB number, area and offset back out of
                            // pointer.
                            IConstant offsetSum =
                                CompilerTempIdentProvider.CreateTempConstant(ifAccOp.AbsOffset + ifAccOp.RelOffset,
                                    TypeClass.UDINT);
                            
                            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(
                                Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.PointerInc
                                );
                            instructionCompilerStatement.Types = new []{TypeClass.DINT};

                            instructionCompilerStatement.AddReference(pointer);
                            instructionCompilerStatement.AddReference(regPointerToRegion);
                            instructionCompilerStatement.AddReference(new InstructionCompilerReference(varOrArray.UId, offsetSum));

                            instructionCompilerStatementList.Add(instructionCompilerStatement);
                            
                            dbNumberRef = CompilerTempIdentProvider.GetNativeRef(varOrArray.UId, TypeClass.WORD);
                            areaRef = CompilerTempIdentProvider.GetNativeRef(varOrArray.UId,  TypeClass.BYTE);
                            offsetRef = CompilerTempIdentProvider.GetNativeRef(varOrArray.UId,  TypeClass.UDINT);
 
                            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(
                                Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.NaddrGetHeader);
                            instructionCompilerStatement.AddReference(dbNumberRef);
                            instructionCompilerStatement.AddReference(areaRef);
                            instructionCompilerStatement.AddReference(offsetRef);
                            instructionCompilerStatement.AddReference(pointer);
                            instructionCompilerStatementList.Add(instructionCompilerStatement);
                        }
                        // Both data-block sub-paths now hold run-time refs, so this jumps past the
                        // TEMP, header and local-copy handling straight to filling the pointer.
                        goto NADDR_Grant;
                    }
                }
                //FB <> L-Stack
                if (ifAccOp.Section == Section.TEMP)
                {
                    // TEMP members are addressed entirely at compile time with DB number 0, a
                    // Local or LocalTypeSafe area and the constant AbsOffset + RelOffset. No
                    // statements are emitted before the grant.
                    IConstant zeroDbNumber = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.WORD);
                    dbNumberRef = new InstructionCompilerReference(varOrArray.UId, zeroDbNumber);
                    IConstant areaConstant; // Could be not only memoryarea local
                    if (PlusExpandUtilities.IsTypeSafe(ifAccOp.AccessedArea))
                    {
                        areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.LocalTypeSafe, TypeClass.BYTE);
                    }
                    else
                    {
                        areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.Local, TypeClass.BYTE);
                    }
                    areaRef = new InstructionCompilerReference(varOrArray.UId, areaConstant);

                    IConstant offsetAbsRelOffset = CompilerTempIdentProvider.CreateTempConstant(ifAccOp.AbsOffset + ifAccOp.RelOffset, TypeClass.UDINT);
                    offsetRef = new InstructionCompilerReference(varOrArray.UId, offsetAbsRelOffset);
                }

                //for input, output or static, get the slotnumber from interface, what does the interface point to?
                else
                {
                    //Check if the interface on this layer or from the previous layer
                    var storage = ifAccOp as ISimaticStorage;
                    var member = storage.GetMember();
                    var memoryLayout = member.MemoryLayout;
                    // A header-slot member is handled as in the data-block case: an optional
                    // PointerInc by RelOffset, then NaddrGetHeader reads the address at run time.
                    if (memoryLayout.Member.SlotType == Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.HEADER)
                    {
                        int slotNum = memoryLayout.Member.SlotNumber;
                        IReference instancePointer =
                            GetTempNativePointerRef(varOrArray.UId, OperandScope.REFERENCE_STAT, slotNum);
                        bool instancePointerContainsOffset = false;

                        if (ifAccOp.RelOffset > 0)
                        {
                            // perform IncrementPointer first
                            IConstant temp_offset =
                                CompilerTempIdentProvider.CreateTempConstant(ifAccOp.RelOffset, TypeClass.DINT);
                            offsetRef = new InstructionCompilerReference(varOrArray.UId, temp_offset);
                            instructionCompilerStatement =
                                PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator
                                    .PointerInc);
                            instructionCompilerStatement.Types = new TypeClass[] {TypeClass.DINT};
                            instructionCompilerStatement.AddReference(pointer);
                            instructionCompilerStatement.AddReference(instancePointer);
                            instructionCompilerStatement.AddReference(offsetRef);
                            instructionCompilerStatementList.Add(instructionCompilerStatement);
                            instancePointerContainsOffset = true;
                        }

                        dbNumberRef =
                            CompilerTempIdentProvider.GetNativeRef(varOrArray.UId, TypeClass.WORD);
                        areaRef =
                            CompilerTempIdentProvider.GetNativeRef(varOrArray.UId, TypeClass.BYTE);
                        offsetRef =
                            CompilerTempIdentProvider.GetNativeRef(varOrArray.UId, TypeClass.UDINT);
                        instructionCompilerStatement =
                            PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator
                                .NaddrGetHeader);
                        instructionCompilerStatement.AddReference(dbNumberRef);
                        instructionCompilerStatement.AddReference(areaRef);
                        instructionCompilerStatement.AddReference(offsetRef);
                        instructionCompilerStatement.AddReference(instancePointerContainsOffset
                            ? pointer
                            : instancePointer);
                        instructionCompilerStatementList.Add(instructionCompilerStatement);
                        // The header address is complete at this point, so the local-copy path
                        // below must not run.
                        goto NADDR_Grant;
                    }

                    // Otherwise the value is copied into a temporary local in the local stack
                    // storage matching AccessedArea. GenerateMC7pToMoveData appends that move
                    // before the grant, so the pointer then addresses the copy rather than the
                    // original member.
                    if (LStackCopyAllowed)
                    {
                        var memSpace =
                            ifAccOp.AccessedArea.ToLocalStackStorage();
                        var tempAccCopy =
                            (ISimaticStorageExtended) CompilerTempIdentProvider.GetTempLocal(ifAccOp.Type,
                                ifAccOp.BitSize, memSpace, true);
                        IReference tempAccCopyReference = new InstructionCompilerReference(varOrArray.UId, tempAccCopy);
                        GenerateMC7pToMoveData(instructionCompilerStatementList, tempAccCopyReference, varOrArray, ifAccOp.Type.TypeClass, ifAccOp.Type.TypeClass);
                        IConstant zero = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.WORD);
                        dbNumberRef = new InstructionCompilerReference(varOrArray.UId, zero);

                        IConstant areaConstant; // Could be not only memoryarea local
                        if (PlusExpandUtilities.IsTypeSafe(tempAccCopy.AccessedArea))
                        {
                            areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.LocalTypeSafe, TypeClass.BYTE);
                        }
                        else
                        {
                            areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.Local, TypeClass.BYTE);
                        }
                        areaRef = new InstructionCompilerReference(varOrArray.UId, areaConstant);

                        // Only the copy's own AbsOffset is used here; RelOffset is not added
                        // because the pointer targets the temporary, not the member.
                        IConstant offsetAbsRelOffset = CompilerTempIdentProvider.CreateTempConstant(tempAccCopy.AbsOffset, TypeClass.UDINT);
                        offsetRef = new InstructionCompilerReference(varOrArray.UId, offsetAbsRelOffset);
                    }
                    else
                    {
                        // Without permission to copy, such a member cannot be addressed. This path
                        // returns false before appending any statement.
                        return false;
                    }
                }
            }
            else if (varOrArray.Operand is IGlobalAccess)
            {
                // Global accesses use the access's DB number and its plain AbsOffset. The area
                // follows AccessedArea: OUTPUT gives OutputTypeSafe, MARKER gives
                // MarkerNonTypeSafe, and INPUT gives InputTypeSafe. Any other area throws instead
                // of returning false.
                var globalAccess = varOrArray.Operand as IGlobalAccess;
                int globalDataBlockNumber = globalAccess.DBNumber;
                var dbNumberConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)globalDataBlockNumber, TypeClass.WORD);
                dbNumberRef = new InstructionCompilerReference(varOrArray.UId, dbNumberConstant);
                IConstant areaConstant;
                if (globalAccess.AccessedArea == ParameterArea.OUTPUT)
                {
                    areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.OutputTypeSafe, TypeClass.BYTE);
                }
                else if (globalAccess.AccessedArea == ParameterArea.MARKER)
                {
                    areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.MarkerNonTypeSafe, TypeClass.BYTE);
                }
                else if (globalAccess.AccessedArea == ParameterArea.INPUT)
                {
                    areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.InputTypeSafe, TypeClass.BYTE);
                }
                else
                {
                    throw new InvalidOperationException("Area unknown");
                }
                
                areaRef = new InstructionCompilerReference(varOrArray.UId, areaConstant);

                IConstant offsetAbsOffset = CompilerTempIdentProvider.CreateTempConstant(globalAccess.AbsOffset, TypeClass.UDINT);
                offsetRef = new InstructionCompilerReference(varOrArray.UId, offsetAbsOffset);
            }
            else if (varOrArray.Operand is IDBBlock)
            {
                var globalDbAccess = (IDBBlock) varOrArray.Operand;
                int globalDataBlockNumber = globalDbAccess.Number;
                var temp_num = CompilerTempIdentProvider.CreateTempConstant((ulong)globalDataBlockNumber, TypeClass.WORD);
                dbNumberRef = new InstructionCompilerReference(varOrArray.UId, temp_num);
                // A whole DB is addressed at offset 0 of its classic area, with its block number as the DB number.
                var areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.Classic, TypeClass.BYTE);
                areaRef = new InstructionCompilerReference(varOrArray.UId, areaConstant);

                var offsetAbsOffset = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.UDINT);
                offsetRef = new InstructionCompilerReference(varOrArray.UId, offsetAbsOffset);
            }
            else if (varOrArray.Operand is ISimpleAccess)
            {
                // Simple accesses always use DB number 0. All three timer ranges share
                // MemoryArea.Timer. Counter, block and function ranges each map to their own area,
                // and any other range returns false before a statement is added.
                var simpleAccess = (ISimpleAccess)varOrArray.Operand;
                var dbNumberConstant = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.WORD);
                dbNumberRef = new InstructionCompilerReference(varOrArray.UId, dbNumberConstant);
                IConstant areaConstant;
                if (simpleAccess.Range == OperandRange.TIMER || simpleAccess.Range == OperandRange.TIMER_NON_RETENTIVE || simpleAccess.Range == OperandRange.TIMER_RETENTIVE)
                {
                    areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.Timer, TypeClass.BYTE);
                }
                else if (simpleAccess.Range == OperandRange.COUNTER)
                {
                    areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.Counter, TypeClass.BYTE);
                }
                else if (simpleAccess.Range == OperandRange.BLOCK)
                {
                    areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.Block, TypeClass.BYTE);
                }
                else if (simpleAccess.Range == OperandRange.FUNCTION)
                {
                    areaConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)MemoryArea.FunctionWordType, TypeClass.BYTE);
                }
                else
                {
                    return false;
                }

                areaRef = new InstructionCompilerReference(varOrArray.UId, areaConstant);

                IConstant offsetAbsOffset = CompilerTempIdentProvider.CreateTempConstant(simpleAccess.AbsOffset, TypeClass.UDINT);
                offsetRef = new InstructionCompilerReference(varOrArray.UId, offsetAbsOffset);
            }
            else
            {
                // Unrecognised operand kinds return false without appending anything to the list.
                return false;
            }
            // Every successful branch ends here. A constant granted length produces one NaddrGrant
            // statement. Any other length produces DChgBuffer followed by NaddrArea, whose operand
            // order is pointer, db, area, offset, length; NaddrGrant puts the length first.
            NADDR_Grant:
            if (grantedLength.Operand is IConstant)
            {
                // Use NADDR_GRANT because it's generated by IxsaLor and seems to be a quick way to initialize 
                // a variant in hwconfigblocks

                // Call NADDR_GRANT with constant
                GenerateNADDR_GRANT(instructionCompilerStatementList, grantedLength, pointer, dbNumberRef, areaRef, offsetRef);
            }
            else
            {
                // DChgBuffer takes no operands and is appended immediately before NaddrArea in the
                // non-constant case.
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.DChgBuffer);
                instructionCompilerStatementList.Add(instructionCompilerStatement);

                //assignment pointer
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.NaddrArea);
                // Write is set because NaddrArea stores into its first operand, the pointer.
                instructionCompilerStatement.Write = true;
                instructionCompilerStatement.AddReference(pointer);
                instructionCompilerStatement.AddReference(dbNumberRef);
                instructionCompilerStatement.AddReference(areaRef);
                instructionCompilerStatement.AddReference(offsetRef);
                instructionCompilerStatement.AddReference(grantedLength);
                instructionCompilerStatementList.Add(instructionCompilerStatement);
            }

            // SET_TYPE is appended after the pointer has been filled. It uses the Rid of
            // varOrArray's operand type as a UDINT constant, so the type is taken from the operand
            // itself, not from the pointer.
            if (setType)
            {
                // must be set if we are using NADDR_GRANT without typeref
                IConstant type_ref = CompilerTempIdentProvider.CreateTempConstant(varOrArray.Operand.AsIOperand().Type.Rid, TypeClass.UDINT);
                IReference type_refReference = new InstructionCompilerReference(varOrArray.UId, type_ref);
                GenerateSET_TYPE(instructionCompilerStatementList, pointer, type_refReference);
            }

            // Returning true means the list now holds the statements that fill the pointer,
            // possibly preceded by PointerInc, NaddrGetHeader or a copy move, and followed by
            // SET_TYPE when setType was requested.
            return true;
        }

        protected void GenerateNADDR_GRANT(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference grantedLength, IReference pointer,
            IReference dbNumberRef, IReference areaRef, IReference offsetRef)
        {
            // This appends a single NaddrGrant with Write set. Its operand order is length,
            // pointer, db, area, offset, so callers must pass the refs produced by
            // SetNativePointerToVarOrArray in that order.
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.NaddrGrant);
            instructionCompilerStatement.Write = true;
            instructionCompilerStatement.AddReference(grantedLength);
            instructionCompilerStatement.AddReference(pointer);
            instructionCompilerStatement.AddReference(dbNumberRef);
            instructionCompilerStatement.AddReference(areaRef);
            instructionCompilerStatement.AddReference(offsetRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }
    }
}
