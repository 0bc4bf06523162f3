/*
 * Emits a statement list that takes the first actual value as a source, derives a native pointer
 * from it, and writes that pointer to the second actual value and a status code to the third. A DB
 * block operand short-circuits to its block number, and an operand rejected by IsValidSrcOperand
 * short-circuits to a fixed error code. Every other operand is first turned into a temporary
 * pointer, then read back and run through a chain of type and length tests. Each failing test
 * jumps to one shared error label. Both outputs are written only once, after that label, from two
 * temporaries that the checks update along the way.
 */
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.Interfaces;
using Siemens.Welrator.Lang.BlockLogic.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.Instructions.Interfaces;
using Siemens.Welrator.Lang.Instructions.Iterators.Interfaces;
using Siemens.Welrator.Lang.Instructions.Layout.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLRegEx.Local;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Variant;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Collections;
using Siemens.Welrator.Lang.Diagnostics.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.NameSpaces;
using Siemens.Welrator.Lang.Pre;
using Siemens.Welrator.Lang.Scalars;
using Siemens.Welrator.Lang.Toolbox.DotNet.Linq2;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// ActualValues is used with index 0 as the source, index 1 as the target that receives
    /// nativePtrSlot, and index 2 as the target that receives errorNativeRef; GenerateMC7p holds
    /// all of the emitted logic.
    /// </summary>
    internal class Variant_To_Db_Any : VariantInstruction
    {
        /// <summary>
        /// Returns false for null and for anything that is not a global access, interface access or
        /// DB block; a null operand fails all three type tests. DB blocks and global accesses skip
        /// the member tests and reach the final true. For interface accesses the member tests
        /// decide, and the final section test also covers an interface access whose GetMember
        /// returns null.
        /// </summary>
        private static bool IsValidSrcOperand(IOperand operand)
        {
            IInterfaceAccess interfaceAccess = operand as IInterfaceAccess;
            IMember member = null;
            if (!(operand is IGlobalAccess) && !(operand is IInterfaceAccess) && !(operand is IDBBlock))
            {
                return false;
            }
            if (interfaceAccess != null)
            {
                member = interfaceAccess.GetMember();
            }
            if (member != null)
            {
                // The order of these tests matters: a POINTER-typed access is accepted before the
                // BLOCK section is looked at, so a pointer in the block section passes while any
                // other access there is refused. CONST_INPUT members are accepted outright. IN
                // members are refused unless their location is CLASSIC_PARAMETER, and the
                // remaining cases fall through to true.
                if (interfaceAccess.Type.TypeClass == TypeClass.POINTER)
                {
                    return true;
                }
                if (interfaceAccess.Section == Section.BLOCK)
                {
                    return false;
                }
                if (member.ParameterAccess == ParameterAccess.CONST_INPUT)
                {
                    return true;
                }
                if (member.ParameterAccess == ParameterAccess.IN &&
                    member.Location != Location.CLASSIC_PARAMETER)
                {
                    return false;
                }
            }
            //If a block interface contains a pointer variable
            //accessing to its all child is forbidden
            if (interfaceAccess != null && interfaceAccess.Section == Section.BLOCK)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes the dependency straight to the base class; the class keeps no state of its own.
        /// </summary>
        internal Variant_To_Db_Any(BaseInstructionDependency dependency) : base(dependency)
        {

        }

        /// <summary>
        /// Appends the MC7p statements to instructionCompilerStatementList in execution order, so
        /// the position of each Add decides the runtime flow. Labels are created as temporaries
        /// first and placed later with LABEL statements. The shared errorLabel is placed after the
        /// success moves, so the success path falls through into it and both paths reach the final
        /// write of the outputs.
        /// </summary>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            IInstructionCompilerStatement iics = null;
            //1. Generate error to everything
            var tempConst = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.DWORD);
            var reagister = new InstructionCompilerReference(0, tempConst);
            // For a DB block source, GenerateMC7pMoveError receives ActualValues[1] paired with
            // the block number as an LWORD constant and ActualValues[2] paired with the zero
            // constant; for example, a DB numbered 5 yields the constant 5. No validation or
            // pointer statements are emitted on this path.
            IDBBlock db = ActualValues[0].Operand as IDBBlock;
            if(db != null)
            {
                GenerateMC7pMoveError(instructionCompilerStatementList, ActualValues[1],
                    new InstructionCompilerReference(ActualValues[0].UId,
                        CreateTempConstantForNumber(db.Number, TypeClass.LWORD)), ActualValues[2], reagister);
                // The trailing SET is emitted only on the DB path; the invalid-source return below
                // appends none.
                iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
                instructionCompilerStatementList.Add(iics);
                return;
            }
            var src = ActualValues[0];
            IOperand operand = src.Operand as IOperand;
            // IsValidSrcOperand also rejects a null operand, which is what arrives when
            // ActualValues[0].Operand does not implement IOperand.
            if (!IsValidSrcOperand(operand))
            {
                //if source is invalid, write error and return
                var errorCode = CompilerTempIdentProvider.CreateTempConstant(0x8130, TypeClass.DWORD);
                var errorReference = new InstructionCompilerReference(ActualValues[0].UId, errorCode);
                // Here ActualValues[1] is paired with the zero constant and ActualValues[2] with
                // 0x8130, so the value slots are swapped compared with the DB path.
                GenerateMC7pMoveError(instructionCompilerStatementList, ActualValues[1],
                    reagister, ActualValues[2], errorReference);
                return;
            }
            //2. Create native ptr for destination and destination variable ptr for target
            var nativePtrSlot = CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.DWORD);
            var errorConstant = CompilerTempIdentProvider.CreateTempConstant(0x8150, TypeClass.DWORD);
            var errorConstantReference = new InstructionCompilerReference(ActualValues[2].UId, errorConstant);
            var errorNativeRef = CompilerTempIdentProvider.GetNativeRef(ActualValues[2].UId, TypeClass.DWORD);
            GenerateMC7pMoveError(instructionCompilerStatementList, nativePtrSlot, reagister, errorNativeRef, errorConstantReference);
            // Non-pointer members are rewritten to a temporary pointer. IN and OUT parameters get
            // an FB_BLOCK pointer built from their slot number and typed by their RId. VALUE
            // parameters get an FC_BLOCK pointer aimed at the variable with a length constant of
            // zero. Pointer members and other parameter kinds leave src as the original actual
            // value.
            var interfaceAccess = src.Operand as IInterfaceAccess;
            if (interfaceAccess != null)
            {
                var member = interfaceAccess.GetMember();
                if (member != null && member.TypeData.OperandType != TypeClass.POINTER)
                {
                    if (member.ParameterAccess == ParameterAccess.IN ||
                        member.ParameterAccess == ParameterAccess.OUT)
                    {
                        src = CompilerTempIdentProvider.GetTempPtrRef(src.UId, OperandScope.FB_BLOCK, member.MemoryLayout.Member.SlotNumber);
                        SetPointerType(instructionCompilerStatementList, src, (int)member.TypeData.GetCurrentRId());
                    }
                    else if (member.ParameterAccess == ParameterAccess.VALUE)
                    {
                        src = CompilerTempIdentProvider.GetTempPtrRef(src.UId, OperandScope.FC_BLOCK, number: -1);

                        var operand0 = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.LINT);
                        var fakeSourceLengthConst = new InstructionCompilerReference(src.UId, operand0);

                        SetNativePointerToVarOrArray(instructionCompilerStatementList, src, ActualValues[0], fakeSourceLengthConst, true, false);
                    }
                }
            }
            else
            {
                // Given the validation and the DB return above, only a global access can reach
                // this branch. Its pointer is built the same way as for VALUE members, but with
                // the byte size instead of zero as the length.
                IGlobalAccess globalAccess = src.Operand as IGlobalAccess;
                if (globalAccess != null)
                {
                    src = CompilerTempIdentProvider.GetTempPtrRef(src.UId, OperandScope.FC_BLOCK, number: -1);

                    // Byte length rounded up from the bit size: 1 bit gives (1 + 7) / 8 = 1, 16
                    // bits give 2, and 17 bits give 3.
                    var operand0 = CompilerTempIdentProvider.CreateTempConstant((globalAccess.BitSize + 7) / 8, TypeClass.LINT);
                    var fakeSourceLengthConst = new InstructionCompilerReference(src.UId, operand0);

                    SetNativePointerToVarOrArray(instructionCompilerStatementList, src, ActualValues[0], fakeSourceLengthConst, true, false);
                }
            }
            
            // STPTR consumes src in whichever form the branches above left it, so every pointer
            // rewrite has to be emitted before this statement.
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.STPTR);
            iics.AddReference(src);
            instructionCompilerStatementList.Add(iics);

            // The BYTE constant 3 built here is reused later as the shift count of the SHR, so
            // both statements share the same reference object.
            var idBrachOperand0 = CompilerTempIdentProvider.CreateTempConstant(9516, TypeClass.DWORD);
            var invalid = new InstructionCompilerReference(0, idBrachOperand0);

            var iBranchOperand0 = CompilerTempIdentProvider.CreateTempConstant(3, TypeClass.BYTE);
            var don_t_write_to_target_when_return_error = new InstructionCompilerReference(0, iBranchOperand0);
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BAND);
            iics.AddReference(invalid);
            iics.AddReference(don_t_write_to_target_when_return_error);
            instructionCompilerStatementList.Add(iics);

            var errorLabel = CompilerTempIdentProvider.CreateTempLabel();
            var errorLableReference = new InstructionCompilerReference(0, errorLabel);
            // This is the first jump to errorLabel; if it is taken, the outputs receive the
            // initial zero pointer and the 0x8150 status.
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMP);
            iics.Cond = true;
            iics.Negated = false;
            iics.AddReference(errorLableReference);
            instructionCompilerStatementList.Add(iics);

            //3. read actual destination pointer
            var destNativeRefDWord = CompilerTempIdentProvider.GetNativeRef(src.UId, TypeClass.DWORD);
            var destNativeRefLength = CompilerTempIdentProvider.GetNativeRef(src.UId, TypeClass.BYTE);
            var destNativeRefPtr = CompilerTempIdentProvider.GetNativeRef(src.UId, TypeClass.UDINT);
            var destNativeRefPtrTemp = CompilerTempIdentProvider.GetNativeRef(src.UId, TypeClass.UDINT);
            var destNativeRefTypeCode = CompilerTempIdentProvider.GetNativeRef(src.UId, TypeClass.UDINT);
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.RD_REGX);
            iics.AddReference(destNativeRefDWord);
            iics.AddReference(destNativeRefLength);
            iics.AddReference(destNativeRefPtr);
            iics.AddReference(destNativeRefPtrTemp);
            iics.AddReference(destNativeRefTypeCode);
            iics.AddReference(src);
            instructionCompilerStatementList.Add(iics);

            //3. source actual pointer to be new native ptr
            var BOTriple6 = CompilerTempIdentProvider.CreateTempConstant(4, TypeClass.LINT);
            var bit6 = new InstructionCompilerReference(0, BOTriple6);
            // IRef is a fresh FC_BLOCK pointer, separate from src. It is the base for every
            // indirect read at offsets 0, 64, 192 and 224 below.
            var IRef = CompilerTempIdentProvider.GetTempPtrRef(src.UId, OperandScope.FC_BLOCK, number: -1);
            var BOTriple139 = CompilerTempIdentProvider.CreateTempConstant(139, TypeClass.BYTE);
            var oprand139 = new InstructionCompilerReference(0, BOTriple139);
            var ConstU32_0 = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.UDINT);
            var u32_0 = new InstructionCompilerReference(0, ConstU32_0);

            // CTPTR_B builds IRef from the DWORD read by RD_REGX, with the constants 4, 139 and
            // unsigned zero as its remaining operands. u32_0 is reused in the final type code
            // test.
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CTPTR_B);
            iics.AddReference(bit6);
            iics.AddReference(IRef);
            iics.AddReference(destNativeRefDWord);
            iics.AddReference(oprand139);
            iics.AddReference(u32_0);
            instructionCompilerStatementList.Add(iics);

            //3. load mc7p ptr as src indirect
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LPX);
            iics.AddReference(IRef);
            instructionCompilerStatementList.Add(iics);

            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOT);
            instructionCompilerStatementList.Add(iics);

            //4. error:destination is too small
            var dstTooSmall = CompilerTempIdentProvider.CreateTempConstant(0x8131, TypeClass.DWORD);
            var dstTooSmallReference = new InstructionCompilerReference(0, dstTooSmall);
            GenerateMC7pToHandleErrorShort(instructionCompilerStatementList, errorNativeRef,
                dstTooSmallReference, errorLableReference, true);

            //6. check left pointer is array, if it is array, retype it by actual left lenght
            var getTypeAddress = CompilerTempIdentProvider.GetNativeRef(IRef.UId, TypeClass.UDINT);
            var getTypeAddressNativeRef = VariantOrPointerToNativeIndirect(IRef, 0, true);
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE);
            iics.Types = new TypeClass[] { TypeClass.UDINT };
            iics.AddReference(getTypeAddress);
            iics.AddReference(getTypeAddressNativeRef);
            instructionCompilerStatementList.Add(iics);

            var dataType = CompilerTempIdentProvider.GetNativeRef(getTypeAddress.UId, TypeClass.UDINT);
            var iHeader = CompilerTempIdentProvider.GetNativeRef(getTypeAddress.UId, TypeClass.UDINT);
            // dataType and iHeader are temporaries handed to GenerateMC7pToCheckTypeWithConstant
            // and then read by every type comparison that follows.
            GenerateMC7pToCheckTypeWithConstant(instructionCompilerStatementList,
                dataType, getTypeAddress, iHeader);


            //check typecode == ARAY
            var iArayCode = CompilerTempIdentProvider.CreateTempConstant(0x02000000, TypeClass.UDINT);
            var refARAYTypeCode = new InstructionCompilerReference(dataType.UId, iArayCode);

            // SEQ and SEQ_OR join two equality tests on dataType, and the conditional jump after
            // them targets otherLabel. That path skips the string, character and length checks and
            // lands directly at the final type code test.
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SEQ);
            iics.Condition = Condition.EQ;
            iics.Types = new TypeClass[] { TypeClass.UDINT };
            iics.AddReference(dataType);
            iics.AddReference(refARAYTypeCode);
            instructionCompilerStatementList.Add(iics);

            var iArayHeader = CompilerTempIdentProvider.CreateTempConstant(0x02080000, TypeClass.UDINT);
            var refARAYHeader = new InstructionCompilerReference(dataType.UId, iArayHeader);

            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SEQ_OR);
            iics.Condition = Condition.EQ;
            iics.Types = new TypeClass[] { TypeClass.UDINT };
            iics.AddReference(dataType);
            iics.AddReference(refARAYHeader);
            instructionCompilerStatementList.Add(iics);

            var otherLabel = CompilerTempIdentProvider.CreateTempLabel();
            var otherLabelRef = new InstructionCompilerReference(0, otherLabel);
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMP);
            iics.Cond = true;
            iics.Negated = false;
            iics.AddReference(otherLabelRef);
            instructionCompilerStatementList.Add(iics);

            var typeOfString = CreateConstant(0x0A000000, TypeClass.UDINT);
            var lengthOfString = CreateConstant(0x91000000, TypeClass.UDINT);
            // The first type code check is given otherLabelRef as its label, and the next three
            // are given nextLabelRef. All four use the same dataType, getTypeAddress and iHeader
            // temporaries with their own pair of constants.
            GenerateMC7pToCheckTypeCode(instructionCompilerStatementList, dataType,
                typeOfString, getTypeAddress, iHeader, lengthOfString, otherLabelRef, false);

            var nextLabel = CompilerTempIdentProvider.CreateTempLabel();
            var nextLabelRef = new InstructionCompilerReference(0, nextLabel);

            var typeOfCharA = CreateConstant(0x8A420000, TypeClass.UDINT);
            var lengthOfCharA = CreateConstant(0x99000000, TypeClass.UDINT);

            GenerateMC7pToCheckTypeCode(instructionCompilerStatementList, dataType,
                typeOfCharA, getTypeAddress, iHeader, lengthOfCharA, nextLabelRef, false);

            var typeOfWChar = CreateConstant(0x8A430000, TypeClass.UDINT);
            var lengthOfWChar = CreateConstant(0x02180000, TypeClass.UDINT);

            GenerateMC7pToCheckTypeCode(instructionCompilerStatementList, dataType,
                typeOfWChar, getTypeAddress, iHeader, lengthOfWChar, nextLabelRef, false);

            var typeOfStringWstring = CreateConstant(0x8B420000, TypeClass.UDINT);
            var lengthOfStringWstring = CreateConstant(0x02010000, TypeClass.UDINT);

            GenerateMC7pToCheckTypeCode(instructionCompilerStatementList, dataType,
                typeOfStringWstring, getTypeAddress, iHeader, lengthOfStringWstring, nextLabelRef, false);

            // If control falls through the four checks, the MOVE without Cond stores 0x8154 in
            // errorNativeRef. The jump that follows, with Cond cleared unlike the earlier jumps,
            // targets errorLabel.
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
            instructionCompilerStatementList.Add(iics);

            //If no type matched, write type mismatch error and return
            var typeOfErrorTypeMismatchReturn = CompilerTempIdentProvider.CreateTempConstant(0x8154, TypeClass.DWORD);
            var refErrorTypeMismatchReturn = new InstructionCompilerReference(errorNativeRef.UId, typeOfErrorTypeMismatchReturn);

            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE);
            iics.Types = new TypeClass[] { TypeClass.DWORD };
            iics.AddReference(errorNativeRef);
            iics.AddReference(refErrorTypeMismatchReturn);
            instructionCompilerStatementList.Add(iics);

            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMP);
            iics.Cond = false;
            iics.Negated = false;
            iics.AddReference(errorLableReference);
            instructionCompilerStatementList.Add(iics);

            // GenerateMC7pToCheckHeaderOfArrayDB receives nextLabelRef together with IRef and the
            // DWORD read by RD_REGX. The short error handler after it uses the code 0x8132 and
            // errorLabel.
            GenerateMC7pToCheckHeaderOfArrayDB(instructionCompilerStatementList, nextLabelRef, IRef,
               destNativeRefDWord);
            //return error code
            var typeOfErrorVariantCastFail = CompilerTempIdentProvider.CreateTempConstant(0x8132, TypeClass.DWORD);
            var refErrorVariantCastFail = new InstructionCompilerReference(errorNativeRef.UId, typeOfErrorVariantCastFail);

            GenerateMC7pToHandleErrorShort(instructionCompilerStatementList, errorNativeRef,
                refErrorVariantCastFail, errorLableReference, true);

            // The string check works on the same getTypeAddress value and IRef pointer as the type
            // tests above.
            GenerateMC7pStatementsForStringWStringCheck(instructionCompilerStatementList, getTypeAddress, IRef);


            // After a SET, the MOVE with Cond set preloads 0x8153 into errorNativeRef, so a jump
            // from either length comparison below reports that code.
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
            instructionCompilerStatementList.Add(iics);

            var bRValueNotLargerThanLValueError = CompilerTempIdentProvider.CreateTempConstant(0x8153, TypeClass.DWORD);
            var refAnotherErrorTypeMismatchReturn = new InstructionCompilerReference(errorNativeRef.UId, bRValueNotLargerThanLValueError);

            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE);
            iics.Types = new TypeClass[] { TypeClass.DWORD };
            iics.Cond = true;
            iics.AddReference(errorNativeRef);
            iics.AddReference(refAnotherErrorTypeMismatchReturn);
            instructionCompilerStatementList.Add(iics);

            // Shifts destNativeRefPtr in place by the constant 3 created for the BAND; for
            // example, 64 becomes 8. The shifted value is then compared with the source length
            // read at offset 64.
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SHR);
            iics.Types = new TypeClass[] { TypeClass.LINT, TypeClass.ULINT };
            iics.AddReference(destNativeRefPtr);
            iics.AddReference(destNativeRefPtr);
            iics.AddReference(don_t_write_to_target_when_return_error);
            instructionCompilerStatementList.Add(iics);

            var byteSourceStringLength = VariantOrPointerToNativeIndirect(IRef, 64, true);
            // AD_DB under Condition.GT compares the UDINT at IRef offset 64 with the shifted
            // destNativeRefPtr and takes errorLabel as its target.
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AD_DB);
            iics.Condition = Condition.GT;
            iics.Types = new TypeClass[] { TypeClass.UDINT };
            iics.AddReference(byteSourceStringLength);
            iics.AddReference(destNativeRefPtr);
            iics.AddReference(errorLableReference);
            instructionCompilerStatementList.Add(iics);

            var refSrcSringLengthAcutal = CompilerTempIdentProvider.GetNativeRef(destNativeRefPtrTemp.UId, TypeClass.LINT);
            var WArayActualSize = VariantOrPointerToNativeIndirect(IRef, 192, true);
            var WArayMaxSize = VariantOrPointerToNativeIndirect(IRef, 224, true);
            // ATH_DB combines the values at IRef offsets 192 and 224 into a LINT temporary keyed
            // to destNativeRefPtrTemp. The second GT comparison then checks that temporary against
            // destNativeRefPtrTemp itself, again with errorLabel as the target.
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ATH_DB);
            iics.Types = new TypeClass[] { TypeClass.LINT };
            iics.AddReference(refSrcSringLengthAcutal);
            iics.AddReference(WArayActualSize);
            iics.AddReference(WArayMaxSize);
            instructionCompilerStatementList.Add(iics);

            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AD_DB);
            iics.Condition = Condition.GT;
            iics.Types = new TypeClass[] { TypeClass.UDINT };
            iics.AddReference(refSrcSringLengthAcutal);
            iics.AddReference(destNativeRefPtrTemp);
            iics.AddReference(errorLableReference);
            instructionCompilerStatementList.Add(iics);

            // otherLabel is where the array path and the length-checked path meet; both then run
            // the final type code test.
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
            iics.AddReference(otherLabelRef);
            instructionCompilerStatementList.Add(iics);

            // The conditional MOVE preloads 0x80B4. The two equality tests are ORed and then
            // negated, so the jump to errorLabel is taken when destNativeRefTypeCode equals
            // neither getTypeAddress nor zero.
            var CMP = CompilerTempIdentProvider.CreateTempConstant(0x80B4, TypeClass.DWORD);
            var refCMP = new InstructionCompilerReference(errorNativeRef.UId, CMP);

            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE);
            iics.Types = new TypeClass[] { TypeClass.DWORD };
            iics.Cond = true;
            iics.AddReference(errorNativeRef);
            iics.AddReference(refCMP);
            instructionCompilerStatementList.Add(iics);
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SEQ);
            iics.Condition = Condition.EQ;
            iics.Types = new TypeClass[] { TypeClass.UDINT };
            iics.AddReference(destNativeRefTypeCode);
            iics.AddReference(getTypeAddress);
            instructionCompilerStatementList.Add(iics);
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SEQ_OR);
            iics.Condition = Condition.EQ;
            iics.Types = new TypeClass[] { TypeClass.UDINT };
            iics.AddReference(destNativeRefTypeCode);
            iics.AddReference(u32_0);
            instructionCompilerStatementList.Add(iics);
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOT);
            instructionCompilerStatementList.Add(iics);

            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMP);
            iics.Cond = true;
            iics.Negated = false;
            iics.AddReference(errorLableReference);
            instructionCompilerStatementList.Add(iics);

            // Reached only on the path that did not jump: nativePtrSlot takes the DWORD read by
            // RD_REGX, and errorNativeRef is reset to zero, overwriting whichever code a preload
            // left there.
            GenerateMC7pMoveError(instructionCompilerStatementList, nativePtrSlot, destNativeRefDWord, errorNativeRef, reagister);

            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
            iics.AddReference(errorLableReference);
            instructionCompilerStatementList.Add(iics);

            // Both paths run this NOT and then the single write of nativePtrSlot into
            // ActualValues[1] and errorNativeRef into ActualValues[2]. For example, after a jump
            // from the first length comparison, the outputs receive the zero pointer from the
            // start and the 0x8153 preload.
            iics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOT);
            instructionCompilerStatementList.Add(iics);
            GenerateMC7pMoveError(instructionCompilerStatementList, ActualValues[1], nativePtrSlot, ActualValues[2], errorNativeRef);
        }   
    }
}
