/*
 * Turns one MOVE from a source reference to a destination reference into one or more instruction
 * compiler statements, which are appended to the caller's list. First both type classes are
 * normalized: hardware types become base types, TIMER/COUNTER and POINTER_TO_BLOCK/V_POINTER pairs
 * are unified, and array DBs are reclassified as ARRAY. Then a fixed chain of type tests runs, and
 * the first match emits its statements and returns, so moving a branch changes which case wins.
 * Some branches delegate to other generators, such as the reference, struct, plain move and
 * conversion helpers. Others build statements directly and set the shared flags IsENORelevant or
 * IgnoreEnEno, or append a SET_RLO statement after the move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Diagnostics;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.ExpressionAnalysis;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.MC7plus.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Diagnostics;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Abstract class for MC7p mnemonic instructions. 
    /// </summary>
    internal abstract partial class BaseInstruction
    {
        /// <summary>
        /// Generates the instruction compiler statement for MOVE command withs some special treatment for more savety and MC7p pointer and indirect handling.
        /// </summary>
        protected void GenerateMC7pToMoveData(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference destOperandReference, IReference srcOperandReference, TypeClass destType, TypeClass srcType, bool destPointerTypeSafe = false, bool srcPointerTypeSafe = false)
        {
            //Convert (untyped) HW types to their base type - we know the seriose HW types (like DWORD) are only syntactic sugar for the language. 
            srcType = HWOperandTypeMapping.HWTypeToBaseType(srcType);
            // Both locals are normalized before any test, so the type comparisons below only ever
            // see base types, never the hardware aliases.
            destType = HWOperandTypeMapping.HWTypeToBaseType(destType);

            //Check for data types which need special handling on MC7p
            var isSrcNULLConstant = (srcOperandReference.Operand as IOperand)?.Type?.TypeClass == TypeClass.NULLCONSTANT;
            // The NULL flags read the operand's own declared type, not the srcType/destType
            // arguments. A reference whose operand is not an IOperand, or has no type, yields
            // false through the null-conditional chain.
            var isDestNULLConstant = (destOperandReference.Operand as IOperand)?.Type?.TypeClass == TypeClass.NULLCONSTANT;

            //TIMER and COUNTER are moved alike
            if (srcType == TypeClass.TIMER && destType == TypeClass.COUNTER || srcType == TypeClass.COUNTER && destType == TypeClass.TIMER)
                srcType = destType = TypeClass.TIMER;
            else if (srcType == TypeClass.POINTER_TO_BLOCK && destType == TypeClass.V_POINTER || srcType == TypeClass.V_POINTER && destType == TypeClass.POINTER_TO_BLOCK)
                srcType = destType = TypeClass.POINTER_TO_BLOCK;

            // Single holder reused by every branch. Each statement is configured fully and added
            // to the list before the variable is reassigned, so the list owns the earlier
            // instances.
            IInstructionCompilerStatement inputASU;
            //DB Array could be fixed
            if (srcType == TypeClass.BLOCK_DB && IsArrayDBOperand(srcOperandReference))
                srcType = TypeClass.ARRAY;
            // An array DB is reclassified as ARRAY so it reaches the array branches further down.
            // For example, a BLOCK_DB source for which IsArrayDBOperand is true and an ARRAY
            // destination become ARRAY/ARRAY and are handled by the array-of-struct test or the
            // later ARRAY branch.
            if (destType == TypeClass.BLOCK_DB && IsArrayDBOperand(destOperandReference))
                destType = TypeClass.ARRAY;

            //special treatment for NULLCONSTANT on REF
            if (isSrcNULLConstant && destType == TypeClass.REF
                || isDestNULLConstant)
            {
                // Any NULL destination, or a NULL source going into a REF, is handed over
                // completely. None of the later branches runs and no ENO flag is touched here.
                GenerateMC7pToMoveReferences(instructionCompilerStatementList, destOperandReference, srcOperandReference, destType, srcType);
                // Returning here keeps the NULL-source tests below from handling a REF destination
                // that this branch already covers.
                return;
            }

            //network address (32bit address area)
            if (srcType == TypeClass.POINTER || srcType == TypeClass.REF)
            {
                // Runs before the pointer normalization further down, so pointer and REF operands
                // are passed to MOVE_NADDR unchanged, without conversion to native indirect form.
                if (destType == TypeClass.POINTER || destType == TypeClass.REF)
                {
                    //;PRE(OPERAND1(VarClass = OUT, TypeClass = NADDR32), OPERAND2(VarClass = INOUT, TypeClass = NADDR32))        MOVE_NADDR
                    GenerateMOVE_NADDR(instructionCompilerStatementList, destOperandReference, srcOperandReference);
                    //ENO statement would overwrite RLO
                    IsENORelevant = false;
                    // Returning right after MOVE_NADDR means no ENO or SET_RLO statement is added
                    // for pointer-to-pointer moves.
                    return;
                }
            }

            //Special Constant treatment
            if (IsOperandNULLConstant(srcOperandReference.Operand as IOperand) && destType == TypeClass.REF)
            {
                // The REF destination gets a single BLD statement whose only reference is the
                // destination; the NULL source itself is never referenced.
                inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BLD);
                inputASU.AddReference(destOperandReference);
                instructionCompilerStatementList.Add(inputASU);
                //ENO statement would overwrite RLO
                IsENORelevant = false;
                return;
            }
            //NADDR
            else if (IsOperandNULLConstant(srcOperandReference.Operand as IOperand) && destType == TypeClass.POINTER)
            {
                // The source is replaced by two compiler temporaries, a null-pointer constant and
                // the UINT constant 6. Both are attached below under the source reference's UId.
                var constantAnyDBBlock = CompilerTempIdentProvider.CreateTempConstantNullPointer();
                var constantDBNumber1 = CompilerTempIdentProvider.CreateTempConstant(6ul, TypeClass.UINT);

                //MC7+ optimized version 
                IPlusCodeBlock codeBlock = CompileUnit.Parent as IPlusCodeBlock;
                // The language level of the enclosing code block decides between the two statement
                // forms. The parent is cast with "as", so a parent that is not an IPlusCodeBlock
                // is passed on as null.
                uint version = SimaticPlusBlockCompilerBase.GetLanguageLevel(codeBlock);
                // USED is chosen only when the level is at least 3 and the source operand allows a
                // memory move. Otherwise MOVE_REPLACE_OFF is used, and it carries an extra UINT
                // type entry.
                if (version >= 3 && PlusExpandUtilities.IsMoveMemAllowed(srcOperandReference.Operand))
                {
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.USED);
                    // The USED form declares only the DBANY type, while the MOVE_REPLACE_OFF form
                    // below declares DBANY plus UINT for the third reference. Both forms get the
                    // same three references.
                    inputASU.Types = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBANY };
                }
                else
                {

                    //MOVE_REPLACE
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_REPLACE_OFF);
                    inputASU.Types = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBANY, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UINT };

                }
                // The move depends on EN, but its own ENO output is switched off. The RLO is set
                // explicitly after the statement instead.
                inputASU.Cond = GenerateEn;
                inputASU.Eno = false;
                // The reference order is destination, then null constant, then numeric constant.
                // The constants replace the source operand and keep only its UId.
                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(new InstructionCompilerReference(srcOperandReference.UId, constantAnyDBBlock));
                inputASU.AddReference(new InstructionCompilerReference(srcOperandReference.UId, constantDBNumber1));

                // Added before AddSET_RLO, so the SET_RLO statement follows the move in the list.
                instructionCompilerStatementList.Add(inputASU);
                //ENO statement would overwrite RLO
                AddSET_RLO(instructionCompilerStatementList);
                return;
            }
            /*NADDR*/
            else if (IsOperandNULLConstant(srcOperandReference.Operand as IOperand) && (destType == TypeClass.ANY || destType == TypeClass.V_ANY))
            {
                // Same shape as the pointer case above, but with a null ANY constant and the UINT
                // constant 10 as the two replacement operands.
                var constData = CompilerTempIdentProvider.CreateTempConstantNullAny();
                var constLength = CompilerTempIdentProvider.CreateTempConstant(10ul, TypeClass.UINT);

                IPlusCodeBlock codeBlock = CompileUnit.Parent as IPlusCodeBlock;
                uint version = SimaticPlusBlockCompilerBase.GetLanguageLevel(codeBlock);
                // Same condition as the pointer case: level 3 or higher and a source that allows a
                // memory move select USED.
                if (version >= 3 && PlusExpandUtilities.IsMoveMemAllowed(srcOperandReference.Operand))
                {
                    //MC7+ optimized version 
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.USED);
                    inputASU.Types = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBANY };
                }
                else
                {
                    //MOVE_REPLACE
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_REPLACE_OFF);
                    // MOVE_REPLACE_OFF again declares DBANY plus UINT, matching the three
                    // references added below.
                    inputASU.Types = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBANY, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UINT };
                }

                // EN gates the move and ENO is suppressed. As in the branch above, SET_RLO is
                // appended afterwards.
                inputASU.Cond = GenerateEn;
                inputASU.Eno = false;
                inputASU.AddReference(destOperandReference);
                // The null ANY constant and the constant 10 both carry the source reference's UId,
                // so each points back to the original source operand.
                inputASU.AddReference(new InstructionCompilerReference(srcOperandReference.UId, constData));
                inputASU.AddReference(new InstructionCompilerReference(srcOperandReference.UId, constLength));

                instructionCompilerStatementList.Add(inputASU);
                //ENO statement would overwrite RLO
                AddSET_RLO(instructionCompilerStatementList);
                return;
            }
            //MOVE_BLK for FBT
            else if (IsOperandNULLConstant(srcOperandReference.Operand as IOperand) && destType == TypeClass.V_ARG)
            {
                // A NULL source into a V_ARG destination is written as three separate parts of the
                // destination instead of a single move.
                IReference areaDestinationReference, dbDestinationReference, offsetReference;
                // GetFBTPointersForFBT splits the destination into its area, DB and offset
                // references, which the three BLD statements below use in that order.
                GetFBTPointersForFBT(destOperandReference, out areaDestinationReference, out dbDestinationReference, out offsetReference);

                // Each part gets its own BLD statement with a single reference. The NULL source is
                // never referenced in this branch.
                inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BLD);
                inputASU.AddReference(areaDestinationReference);
                instructionCompilerStatementList.Add(inputASU);

                inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BLD);
                inputASU.AddReference(dbDestinationReference);
                instructionCompilerStatementList.Add(inputASU);

                inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BLD);
                inputASU.AddReference(offsetReference);
                instructionCompilerStatementList.Add(inputASU);
                //ENO is not relevant here...
                IsENORelevant = false;
                // Only the three BLD statements are emitted, with no ENO or SET_RLO statement
                // after them.
                return;
            }
            // UDT
            else if (IsStructDataType(srcType) && IsStructDataType(destType) && srcType == destType
                    //B_STRUCT with TIMER and COUNTER
                    || (srcType == TypeClass.B_STRUCT && destType == TypeClass.TIMER) || (srcType == TypeClass.B_STRUCT && destType == TypeClass.COUNTER)
                    || (srcType == TypeClass.TIMER && destType == TypeClass.B_STRUCT) || (srcType == TypeClass.COUNTER && destType == TypeClass.B_STRUCT)
                    //DB <--> DB or B_STRUCT
                    || (srcType == TypeClass.BLOCK_DB && destType == TypeClass.BLOCK_DB)
                    || (srcType == TypeClass.B_STRUCT && destType == TypeClass.BLOCK_DB) || (srcType == TypeClass.BLOCK_DB && destType == TypeClass.B_STRUCT))
            {
                // Covers struct types that are equal, B_STRUCT against TIMER or COUNTER in either
                // direction, DB to DB, and B_STRUCT against DB. The type-safe flags for both
                // pointers are passed through unchanged.
                GenerateMC7pToMoveStructs(instructionCompilerStatementList, destOperandReference, srcOperandReference, destPointerTypeSafe, srcPointerTypeSafe);
                return;
            }
            //ARRAY of STRUCT
            else if (srcType == TypeClass.ARRAY && destType == TypeClass.ARRAY)
            {
                // The element type is read from whichever operand's own type is ARRAY, the source
                // first. Because destType may be ARRAY only through the array-DB reclassification,
                // the source can be the only operand with an ARRAY type. The element count is not
                // used in this branch.
                GetArrayElementNumberAndSubtype((srcOperandReference.Operand as IOperand).Type.TypeClass == TypeClass.ARRAY ? srcOperandReference.Operand : destOperandReference.Operand, out int dimension, out TypeClass baseType);
                // Only struct, INT, V_INT and BOOL_ARRAY_STRUCT elements are treated as a struct
                // move. Any other element type falls through to the pointer normalization and
                // later reaches the ARRAY branch below.
                if (IsStructDataType(baseType) || baseType == TypeClass.INT || baseType == TypeClass.V_INT || baseType == TypeClass.BOOL_ARRAY_STRUCT)
                {
                    GenerateMC7pToMoveStructs(instructionCompilerStatementList, destOperandReference, srcOperandReference, destPointerTypeSafe, srcPointerTypeSafe);
                    return;
                }
            }
            //Make Pointer TIA-Compliant
            if ((srcOperandReference.Operand as IOperand)?.Type?.TypeClass == TypeClass.REF
                || ((srcOperandReference.Operand as IOperand)?.Type?.TypeClass == TypeClass.POINTER && !(srcOperandReference.Operand is INativeIndirect)))
            {
                // A REF source, or a POINTER source that is not yet an INativeIndirect, is
                // replaced by its native indirect form with offset 0. All branches below work with
                // the replaced reference.
                srcOperandReference = VariantOrPointerToNativeIndirect(srcOperandReference, 0, srcPointerTypeSafe);
            }
            // Same rewrite for the destination. The test uses the operand's own type, not
            // destType, so an operand whose declared type is REF is rewritten even after destType
            // was normalized.
            if ((destOperandReference.Operand as IOperand)?.Type?.TypeClass == TypeClass.REF
                || ((destOperandReference.Operand as IOperand)?.Type?.TypeClass == TypeClass.POINTER && !(destOperandReference.Operand is INativeIndirect)))
            {
                destOperandReference = VariantOrPointerToNativeIndirect(destOperandReference, 0, destPointerTypeSafe);
            }

            //INT <-> V_INT
            if (srcType == TypeClass.INT || srcType == TypeClass.V_INT)
            {
                // INT and V_INT in any combination are moved with a single MOVE_ITEM.
                if (destType == TypeClass.INT || destType == TypeClass.V_INT)
                {
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_ITEM);
                    inputASU.Cond = GenerateEn;
                    // Every statement that sets Eno this way gets an ENO output when ENO is
                    // requested explicitly or generated automatically.
                    inputASU.Eno = GenerateEno || AutomaticalENOGeneration;
                    // The type list is the destination type first, then the source type, matching
                    // the reference order below.
                    inputASU.Types = new TypeClass[] { destType, srcType };
                    inputASU.AddReference(destOperandReference);
                    inputASU.AddReference(srcOperandReference);
                    instructionCompilerStatementList.Add(inputASU);
                    return;
                }
            }

            //BOOL > INT
            if (srcType == TypeClass.BOOL && destType == TypeClass.INT || srcType == TypeClass.V_BOOL && destType == TypeClass.V_INT)
            {
                // Only BOOL to INT and V_BOOL to V_INT qualify; a mixed pair such as BOOL to V_INT
                // does not enter this branch.
                if (srcOperandReference.Operand is IConstant)
                {
                    //optimize Constant for PLC
                    var constantType = srcType == TypeClass.BOOL ? TypeClass.INT : TypeClass.V_INT;
                    // A constant source is re-created as a temporary INT or V_INT constant built
                    // from the text of its value. The move then needs no run-time conversion.
                    var constantValue1 = CompilerTempIdentProvider.CreateTempConstant((srcOperandReference.Operand as IConstant).ConstantValue.ToString(), constantType, true);
                    var constantValue1Reference = new InstructionCompilerReference(srcOperandReference.UId, constantValue1);

                    // A plain MOVE_ITEM of the converted constant, typed as the destination type
                    // and the constant's new type.
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_ITEM);
                    inputASU.Cond = GenerateEn;
                    inputASU.Eno = GenerateEno || AutomaticalENOGeneration;
                    inputASU.Types = new TypeClass[] { destType, constantType };
                    inputASU.AddReference(destOperandReference);
                    inputASU.AddReference(constantValue1Reference);
                    instructionCompilerStatementList.Add(inputASU);
                    return;
                }

                // For a variable source, a temporary of the sub-type chosen by GetSplType is
                // created under the destination's UId. It holds the intermediate value between the
                // two statements below.
                var subType = GetSplType(0, destType, null);
                var constantValue1Ref = CompilerTempIdentProvider.GetTempRef(destOperandReference.UId, subType, true);

                //SELECT
                inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SELECT);
                // SELECT writes the temporary from the source and the V_DWORD constant 1, using
                // the same destination-first reference order as the other statements here.
                inputASU.Cond = GenerateEn;
                inputASU.Eno = GenerateEno || AutomaticalENOGeneration;
                inputASU.Types = new TypeClass[] { destType, srcType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.V_DWORD };
                inputASU.AddReference(constantValue1Ref);
                inputASU.AddReference(srcOperandReference);
                inputASU.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.V_DWORD)));
                // SELECT is added before ADD_CHECK because the addition reads the temporary that
                // SELECT writes.
                instructionCompilerStatementList.Add(inputASU);

                //ADD
                inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ADD_CHECK);
                // ADD_CHECK writes the destination from the temporary and a second V_DWORD
                // constant 1. Both statements carry the same EN and ENO settings.
                inputASU.Cond = GenerateEn;
                inputASU.Eno = GenerateEno || AutomaticalENOGeneration;
                inputASU.Types = new TypeClass[] { destType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.V_DWORD };
                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(constantValue1Ref);
                inputASU.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.V_DWORD)));
                instructionCompilerStatementList.Add(inputASU);
                return;
            }

            //INT/DINT >BOOL
            if ((srcType == TypeClass.INT || srcType == TypeClass.V_INT) && (destType == TypeClass.BOOL || destType == TypeClass.V_BOOL))
            {
                //BITFIELD_EXTRACT
                inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BITFIELD_EXTRACT_OFF);
                // INT or V_INT into BOOL or V_BOOL is emitted as BITFIELD_EXTRACT_OFF from the
                // source, with the V_DWORD constant 1 as its third reference.
                inputASU.Cond = GenerateEn;
                inputASU.Eno = GenerateEno || AutomaticalENOGeneration;
                // The type list is destination, source and V_DWORD, in the same order as the
                // references.
                inputASU.Types = new TypeClass[] { destType, srcType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.V_DWORD };
                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(srcOperandReference);
                inputASU.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.V_DWORD)));
                instructionCompilerStatementList.Add(inputASU);
                return;
            }

            //V_ARG
            if (destType == TypeClass.V_ARG)
            {
                // Any other source into a V_ARG destination uses the generic move statement, whose
                // form depends on FailsafeProtect. No type list is set.
                inputASU = CreateInstructionCompilerMoveStatement(FailsafeProtect);
                inputASU.Cond = GenerateEn;
                inputASU.Eno = GenerateEno || AutomaticalENOGeneration;
                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(srcOperandReference);
                instructionCompilerStatementList.Add(inputASU);
                //ENO is not relevant here...
                IsENORelevant = false;
                // The ENO output is still configured on the statement, but IsENORelevant is
                // cleared for the instruction.
                return;
            }

            //ANY to ANY
            if (srcType == TypeClass.ANY && destType == TypeClass.ANY)
            {
                // ANY to ANY uses the same USED / MOVE_REPLACE_OFF choice as the NULL-into-ANY
                // case. Here the real source reference is passed, with the UINT constant 10 as the
                // third reference.
                var constLength = CompilerTempIdentProvider.CreateTempConstant(10ul, TypeClass.UINT);

                //MC7+ optimized version
                IPlusCodeBlock codeBlock = CompileUnit.Parent as IPlusCodeBlock;
                uint version = SimaticPlusBlockCompilerBase.GetLanguageLevel(codeBlock);

                // Only the source operand decides whether a memory move is allowed. The
                // destination is not checked.
                if (version >= 3 && PlusExpandUtilities.IsMoveMemAllowed(srcOperandReference.Operand))
                {
                    //USED
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.USED);
                    inputASU.Types = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBANY };
                }
                else
                {
                    //MOVE_REPLACE
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_REPLACE_OFF);
                    inputASU.Types = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBANY, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UINT };
                }

                // EN gates the statement and ENO is suppressed, and SET_RLO is appended after it.
                inputASU.Cond = GenerateEn;
                inputASU.Eno = false;
                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(srcOperandReference);
                // The constant is tied to the destination's UId here, whereas the NULL-source
                // branches tie their constants to the source.
                inputASU.AddReference(new InstructionCompilerReference(destOperandReference.UId, constLength));

                instructionCompilerStatementList.Add(inputASU);
                AddSET_RLO(instructionCompilerStatementList);
                return;
            }
            //ANY element (any may has a instance pointer and thus must not be copied 'byte by byte')
            if (destType == TypeClass.ANY)
            {
                // Reached for any destination of type ANY whose source is not ANY. It is a single
                // generic move typed DBANY, with its own ENO output and no SET_RLO.
                inputASU = CreateInstructionCompilerMoveStatement(FailsafeProtect);
                inputASU.Cond = GenerateEn;
                inputASU.Eno = GenerateEno || AutomaticalENOGeneration;
                inputASU.Types = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DBANY };
                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(srcOperandReference);
                instructionCompilerStatementList.Add(inputASU);
                return;
            }

            //ARRAY
            if (srcType == TypeClass.ARRAY && destType == TypeClass.ARRAY)
            {
                // Reached only for ARRAY pairs whose element type was not taken by the
                // array-of-struct test above.
                int elementCount;
                TypeClass elementType;
                // As above, the source supplies the element count and type if its own type is
                // ARRAY, otherwise the destination does.
                if ((srcOperandReference.Operand as IOperand).Type.TypeClass == TypeClass.ARRAY)
                    GetArrayElementNumberAndSubtype(srcOperandReference.Operand, out elementCount, out elementType);
                else
                    GetArrayElementNumberAndSubtype(destOperandReference.Operand, out elementCount, out elementType);

                //ARRAY of BIT
                if (elementType == TypeClass.BIT)
                {
                    // Before a bit array is moved, each side that is a native indirect gets
                    // IsByteBool set to its own TypeSafe flag. This changes the shared operand
                    // objects, not just this statement.
                    if (srcOperandReference.Operand is INativeIndirect srcIndirect)
                        srcIndirect.IsByteBool = srcIndirect.TypeSafe;
                    if (destOperandReference.Operand is INativeIndirect destIndirect)
                        destIndirect.IsByteBool = destIndirect.TypeSafe;

                    // Bit arrays are moved with MOVE_REPLACE_BIT_OFF, typed DINT, with the element
                    // count as a DINT constant. For example, a 16-element bit array gives a third
                    // reference of DINT 16.
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_REPLACE_BIT_OFF);
                    inputASU.Cond = GenerateEn;
                    inputASU.Eno = false;
                    inputASU.Types = new TypeClass[] { TypeClass.DINT };
                    inputASU.AddReference(destOperandReference);
                    inputASU.AddReference(srcOperandReference);
                    inputASU.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(elementCount, TypeClass.DINT)));
                    instructionCompilerStatementList.Add(inputASU);
                    AddSET_RLO(instructionCompilerStatementList);
                    return;
                }

                //MC7+ optimized version
                IPlusCodeBlock codeBlock = CompileUnit.Parent as IPlusCodeBlock;
                uint version = SimaticPlusBlockCompilerBase.GetLanguageLevel(codeBlock);
                // Unlike the other USED choices, this one also requires matching volatility
                // between source and destination, on top of level 3 and a source that allows a
                // memory move.
                bool useMoveMem = version >= 3 && CompilerUtility.VolatilityMatches(srcOperandReference.Operand, destOperandReference.Operand) && PlusExpandUtilities.IsMoveMemAllowed(srcOperandReference.Operand);

                inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(useMoveMem ? PlusOperator.USED : PlusOperator.MOVE_REPLACE_OFF);
                inputASU.Cond = GenerateEn;
                inputASU.Eno = false;
                // USED declares only the basic element type. MOVE_REPLACE_OFF adds UDINT for the
                // count reference.
                if (useMoveMem)
                    inputASU.Types = new TypeClass[] { PlusExpandUtilities.GetBasicType(elementType) };
                else
                    inputASU.Types = new TypeClass[] { PlusExpandUtilities.GetBasicType(elementType), TypeClass.UDINT };
                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(srcOperandReference);
                // The element count is passed as a UDINT constant under the destination's UId in
                // both forms.
                inputASU.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(elementCount, TypeClass.UDINT)));
                instructionCompilerStatementList.Add(inputASU);
                // SET_RLO follows the move because the move itself has no ENO output.
                AddSET_RLO(instructionCompilerStatementList);
                return;
            }

            //DB any struct boolean
            if (srcType == TypeClass.BOOL_ARRAY_STRUCT && destType == TypeClass.BOOL_ARRAY_STRUCT)
            {
                //MC7+ optimized version
                IPlusCodeBlock codeBlock = CompileUnit.Parent as IPlusCodeBlock;
                // BOOL_ARRAY_STRUCT pairs use the same level-3 and memory-move test on the source
                // as the NULL and ANY branches.
                uint version = SimaticPlusBlockCompilerBase.GetLanguageLevel(codeBlock);
                if (version >= 3 && PlusExpandUtilities.IsMoveMemAllowed(srcOperandReference.Operand))
                {
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.USED);
                    inputASU.Types = new TypeClass[] { TypeClass.DBANY };
                }
                else
                {
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_REPLACE_OFF);
                    inputASU.Types = new TypeClass[] { TypeClass.DBANY, TypeClass.UINT };
                }

                inputASU.Cond = GenerateEn;
                inputASU.Eno = false;
                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(srcOperandReference);
                // The third reference is always the UINT constant 8, whichever statement form was
                // chosen.
                inputASU.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(8, TypeClass.UINT)));
                instructionCompilerStatementList.Add(inputASU);
                AddSET_RLO(instructionCompilerStatementList);
                return;
            }

            //BIT <-> BIT
            if (srcType == TypeClass.BIT && destType == TypeClass.BIT)
            {
                // Bit to bit becomes a plain ASSIGN with EN as its condition and no ENO output.
                inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
                inputASU.Cond = GenerateEn;
                inputASU.Eno = false;
                // IgnoreEnEno is set on the instruction, not just on this statement.
                IgnoreEnEno = true;
                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(srcOperandReference);
                instructionCompilerStatementList.Add(inputASU);
                return;
            }

            //BIT > number: select 0 or 1
            if (srcType == TypeClass.BIT)
            {
                // A bit source into any other type is written as a selection between two constants
                // of the destination type.
                IConstant falseValue, trueValue;
                if (destType == TypeClass.REAL || destType == TypeClass.LREAL)
                {
                    // REAL and LREAL destinations get floating-point constants 0.0 and 1.0. All
                    // other destinations get integer constants 0 and 1 of the destination type.
                    falseValue = CreateTempConstantForReal(0d, destType);
                    trueValue = CreateTempConstantForReal(1d, destType);
                }
                else
                {
                    falseValue = CreateTempConstantForNumber(0, destType);
                    trueValue = CreateTempConstantForNumber(1, destType);
                }
                var basicType = PlusExpandUtilities.GetBasicType(destType);

                // SEL has no EN condition (Cond is false) but may have an ENO output. The
                // reference order is destination, selector bit, false value, true value, so a set
                // bit selects the 1 constant.
                inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SEL);
                inputASU.Cond = false;
                inputASU.Eno = GenerateEno || AutomaticalENOGeneration;
                // SEL is typed with the basic type of the destination only.
                inputASU.Types = new TypeClass[] { basicType };
                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(srcOperandReference);
                inputASU.AddReference(new InstructionCompilerReference(destOperandReference.UId, falseValue));
                inputASU.AddReference(new InstructionCompilerReference(destOperandReference.UId, trueValue));
                instructionCompilerStatementList.Add(inputASU);
                return;
            }

            //number > BIT: compare with 0
            if (destType == TypeClass.BIT)
            {
                // Any other source into a bit is a comparison against zero. The basic type types
                // the comparison and the ordered type is used for the range check.
                var basicType = PlusExpandUtilities.GetBasicType(srcType);
                var orderedType = PlusExpandUtilities.GetOrderedType(srcType);

                // NE writes the destination from source and UINT 0. For example, a source value of
                // 5 gives TRUE because 5 is not 0. No Cond or Eno is set on this statement.
                inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NE);
                inputASU.Types = new TypeClass[] { basicType, TypeClass.UINT };
                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(srcOperandReference);
                inputASU.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(0, TypeClass.UINT)));
                instructionCompilerStatementList.Add(inputASU);

                // The range check is emitted only when ENO is requested or generated
                // automatically.
                if (GenerateEno || AutomaticalENOGeneration)
                {
                    //ENO: value must be 0 or 1
                    inputASU = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IN_RANGE);
                    // IN_RANGE takes the bounds 0 and 1 of the ordered type around the source, so
                    // for a source of 5 the check fails while NE still yields TRUE.
                    inputASU.Types = new TypeClass[] { orderedType };
                    inputASU.AddReference(new InstructionCompilerReference(srcOperandReference.UId, CreateTempConstantForNumber(0, orderedType)));
                    inputASU.AddReference(srcOperandReference);
                    inputASU.AddReference(new InstructionCompilerReference(srcOperandReference.UId, CreateTempConstantForNumber(1, orderedType)));
                    instructionCompilerStatementList.Add(inputASU);
                }
                return;
            }

            //AUFDB src to block number
            if (srcOperandReference.Operand is IAufDBBlock && (destType == TypeClass.WORD || destType == TypeClass.V_DWORD))
            {
                // The AUF DB operand itself is placed as the source of a generic move into the
                // WORD or V_DWORD destination.
                var srcAuf = srcOperandReference.Operand as IAufDBBlock;

                inputASU = CreateInstructionCompilerMoveStatement(FailsafeProtect);
                inputASU.Cond = GenerateEn;
                inputASU.Eno = GenerateEno || AutomaticalENOGeneration;
                // The move is typed with the basic type of the destination.
                inputASU.Types = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { PlusExpandUtilities.GetBasicType(destType) };

                inputASU.AddReference(destOperandReference);
                inputASU.AddReference(new InstructionCompilerReference(srcOperandReference.UId, srcAuf));
                instructionCompilerStatementList.Add(inputASU);
                return;
            }

            // FB to FB move or FC to FC move
            if ((srcType == TypeClass.BLOCK_FB && destType == TypeClass.BLOCK_FB && srcOperandReference.Operand is IFBBlock) ||
               (srcType == TypeClass.BLOCK_FC && destType == TypeClass.BLOCK_FC && srcOperandReference.Operand is IFCBlock))
            {
                // An FB or FC block operand is moved as its block number, not as the block
                // reference.
                var srcBlock = srcOperandReference.Operand as ICodeBlockOperand;

                inputASU = CreateInstructionCompilerMoveStatement(FailsafeProtect);
                inputASU.Cond = GenerateEn;
                inputASU.Eno = GenerateEno || AutomaticalENOGeneration;
                inputASU.Types = new Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] { PlusExpandUtilities.GetBasicType(destType) };

                inputASU.AddReference(destOperandReference);
                // LogNumberBlockingIdent is called for the source block before its number is used
                // as a V_DWORD constant.
                LogNumberBlockingIdent(srcBlock);
                // The block number comes from casting the block to ITypeOperand, and the constant
                // keeps the source reference's UId.
                inputASU.AddReference(new InstructionCompilerReference(srcOperandReference.UId, CreateTempConstantForNumber(((ITypeOperand)srcBlock).Number, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.V_DWORD)));
                instructionCompilerStatementList.Add(inputASU);
                return;
            }

            //BVWORD <> BVWORD or BLOCK_SDB<>BLOCK_SDB
            if ((srcType == TypeClass.BVWORD && destType == TypeClass.BVWORD) || (srcType == TypeClass.BLOCK_SDB && destType == TypeClass.BLOCK_SDB))
            {
                // BVWORD and BLOCK_SDB pairs are moved as WORD, whatever their declared type.
                GenerateMove(instructionCompilerStatementList, TypeClass.WORD, destOperandReference, srcOperandReference);
                return;
            }

            //s7stl_ARRAY14_CHAR_AT(ident_A_CHAR_8) --> s7stl_CHAR8(ident)
            if (srcType == TypeClass.STRING_ELEMENT && destType == TypeClass.CHAR)
            {
                // A string element into a CHAR is moved typed as CHAR.
                GenerateMove(instructionCompilerStatementList, destType, destOperandReference, srcOperandReference);
                return;
            }

            //Move same type
            if (srcType == destType)
            {
                // The same-type fallback comes after every special same-type case above, such as
                // BIT, ARRAY and ANY. Those pairs never get here.
                GenerateMove(instructionCompilerStatementList, destType, destOperandReference, srcOperandReference);
                return;
            }

            //Run Converter, getting convinfo
            IConvertInfo convInfo;
            // Every remaining pair needs a conversion. The lookup takes the destination type
            // first, then the source type.
            convInfo = GetConvertInfo(destType, srcType);
            // If there is no conversion entry, an InstructionCompilerException with NoMovePossible
            // is thrown, naming the source's UId and both types.
            if (convInfo == null)
                throw new InstructionCompilerException(new ErrorInfo(srcOperandReference.UId, BlockLogicError.NoMovePossible, srcType, destType));

            //MOVE
            if (convInfo.Operator == PlusOperator.MOVE)
            {
                // A MOVE entry moves the value typed with the basic source type, then
                // CheckAfterConvert runs on the original type pair.
                GenerateMove(instructionCompilerStatementList, PlusExpandUtilities.GetBasicType(srcType), destOperandReference, srcOperandReference);
                //special BRIVOBEX handling
                CheckAfterConvert(instructionCompilerStatementList, destType, srcType, destOperandReference, srcOperandReference);
            }
            //CAS - S7 converting conversion functions
            else if (convInfo.Operator == PlusOperator.CAS || convInfo.Operator == PlusOperator.CAS_ZERO)
            {
                // IgnoreEnEno becomes true only when the conversion cannot fail, no ENO identifier
                // is bound and ENO is generated automatically. The same value is passed to
                // GenerateConvert.
                IgnoreEnEno = !convInfo.ConvertCanFail && EnoIdent == null && AutomaticalENOGeneration;
                // GenerateConvert uses the conversion entry's own types, which can differ from the
                // local srcType and destType.
                GenerateConvert(instructionCompilerStatementList, convInfo.DestType, convInfo.SrcType, destOperandReference, srcOperandReference, IgnoreEnEno);
                //special BRIVOBEX handling
                CheckAfterConvert(instructionCompilerStatementList, destType, srcType, destOperandReference, srcOperandReference);
            }
            else if (convInfo.Operator == PlusOperator.TYP)
            {//TYP - TIMER conversion function
                // TYP conversions use the time converter, and CheckAfterConvert is not called for
                // them. For any other operator in the entry, no statement is added.
                GenerateConvertTime(instructionCompilerStatementList, convInfo.DestType, convInfo.SrcType, destOperandReference, srcOperandReference);
            }
        }
    }
}
