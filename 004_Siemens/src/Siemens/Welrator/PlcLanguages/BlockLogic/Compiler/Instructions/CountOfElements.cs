/*
 * Emits the intermediate statement sequence that writes a count of elements for the first actual
 * value into the second actual value. GenerateMC7p zeroes a UDINT result temp, then takes one of
 * two input paths. A plain operand gets a CEC statement that fills a type temp. A STRUCT whose
 * member's library block part is named "ResolvedSymbol" has its type copied from
 * ResolvedSymbolData and gets a NAG-granted native pointer. Conditional jumps, a DAREAD into four
 * temps, a type comparison and conditional SHL or MUL statements then produce the count, and
 * labels join the paths. The order of appends to the list is the order of the generated code, so
 * every label's position decides where each jump lands.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Block.Internal.IntermediateCode.Declarations;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Platform.VariableServerDependency;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockHandling.Registers;
using Siemens.Welrator.PlcLanguages.BlockInterface.Internal.Infos;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Logic.BLogic.V2;
using Siemens.Welrator.PlcLanguages.BlockLogic.Logic.BLogic.V2.Exception;
using Siemens.Welrator.PlcLanguages.BlockLogic.Logic.BLogic.V2.Factory;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Common.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// ActualValues[0] is the operand being inspected and ActualValues[1] is the output that
    /// receives the count. CheckParameters, the temp providers and GenerateStatementsForArrayCheck
    /// all come from the base class.
    /// </summary>
    internal class CountOfElements: VariantInstruction
    {
        /// <summary>
        /// IsResolvedSymbolDataTypeMember compares this against the member's library block PartName
        /// using an exact, case-sensitive string.Equals.
        /// </summary>
        private const string c_ResolvedSymbolSystemDataType = "ResolvedSymbol";

        internal CountOfElements(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Appends every statement to the caller's list in place and returns nothing. When
        /// CheckParameters fails, the list is left unchanged. The result exists only in
        /// countOfElementsValue until one of the final SET statements copies it to ActualValues[1].
        /// </summary>
        protected override void GenerateMC7p(IList<Compiler.IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            Compiler.IInstructionCompilerStatement currentCompilerStatement = null;

            if (!CheckParameters(instructionCompilerStatementList, 0))
            {
                return;
            }
            // Every temp here is keyed to the input's UId. The type temp is filled either by CEC
            // or by copying ResolvedSymbolData.DataType, and the count temp is read and written by
            // the later SHL and MUL statements.
            var tempVariantType      = new Compiler.InstructionCompilerReference(ActualValues[0].UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT));
            var countOfElementsValue = new Compiler.InstructionCompilerReference(ActualValues[1].UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT));
            var errorInVarTypeLabel  = CompilerTempIdentProvider.CreateTempLabel();
            // The same reference serves as the target of two negated jumps and as the operand of
            // the LABEL statement near the end, so both must use this one object.
            var condErrorInVarType   = new Compiler.InstructionCompilerReference(ActualValues[0].UId, errorInVarTypeLabel);
            var errorInArrLabel      = CompilerTempIdentProvider.CreateTempLabel();
            var condErrorInArr       = new Compiler.InstructionCompilerReference(ActualValues[0].UId, errorInArrLabel);
            var exitLabel            = CompilerTempIdentProvider.CreateTempLabel();
            // The exit condition is tied to the ENO UId, unlike the two error conditions, which
            // use the input's UId.
            var condExit             = new Compiler.InstructionCompilerReference(GetEnoUid(), exitLabel);

            // count = 0
            currentCompilerStatement       = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
            currentCompilerStatement.Types = new[] { TypeClass.UDINT };
            currentCompilerStatement.AddReference(countOfElementsValue);
            // Starting from 0 means that any jump straight to the error label, taken before a SHL
            // or MUL runs, writes 0 to the output.
            currentCompilerStatement.AddReference(new Compiler.InstructionCompilerReference(countOfElementsValue.UId, CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.UDINT)));
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // Holds whatever the later statements read from: the input itself on the variant path,
            // or a temporary native pointer on the resolved-symbol path.
            IReference variantSourceToInspect;
            // The check needs an IOperand of TypeClass STRUCT whose member resolves to the
            // ResolvedSymbol system type; any other operand takes the CEC path.
            if (IsResolvedSymbolDataTypeMember(ActualValues[0].Operand))
            {
                variantSourceToInspect = HandleResolvedSymbolInput(instructionCompilerStatementList, tempVariantType);
            }
            else
            {
                variantSourceToInspect = HandleVariantInput(instructionCompilerStatementList, tempVariantType);
            }

            // check arrayborder
            GenerateStatementsForArrayCheck(instructionCompilerStatementList, tempVariantType);

            // A negated conditional jump to the error label, so a failed check skips the whole
            // computation and leaves the count at 0.
            currentCompilerStatement            = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMP);
            currentCompilerStatement.Negated    = true;
            currentCompilerStatement.Cond       = true;
            currentCompilerStatement.AddReference(condErrorInVarType);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // RBD reads from the chosen source. The next negated jump again targets the error
            // label, so a failure here also ends with count 0.
            currentCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.RBD);
            currentCompilerStatement.AddReference(variantSourceToInspect);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            currentCompilerStatement            = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMP);
            currentCompilerStatement.Negated    = true;
            currentCompilerStatement.Cond       = true;
            currentCompilerStatement.AddReference(condErrorInVarType);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // A UDINT temp that INCPTR fills from the inspected source. The SHL and both MUL
            // statements later use it as their second operand.
            var tempSecond                       = new Compiler.InstructionCompilerReference(variantSourceToInspect.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.UDINT));
            currentCompilerStatement             = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.INCPTR);
            currentCompilerStatement.AddReference(tempSecond);
            currentCompilerStatement.AddReference(variantSourceToInspect);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // All four ULINT temps are outputs of the single DAREAD below and are filled in the
            // order they are added. tempArrayDesc feeds the TST, and tempDim and tempDim1 feed the
            // two MUL statements.
            var tempBitcount                    = new Compiler.InstructionCompilerReference(variantSourceToInspect.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.ULINT));
            var tempArrayDesc                   = new Compiler.InstructionCompilerReference(variantSourceToInspect.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.ULINT));
            var tempDim                         = new Compiler.InstructionCompilerReference(variantSourceToInspect.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.ULINT));
            var tempDim1                        = new Compiler.InstructionCompilerReference(variantSourceToInspect.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.ULINT));
            currentCompilerStatement       = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.DAREAD);
            currentCompilerStatement.AddReference(tempBitcount);
            currentCompilerStatement.AddReference(tempArrayDesc);
            currentCompilerStatement.AddReference(tempDim);
            currentCompilerStatement.AddReference(tempDim1);
            currentCompilerStatement.AddReference(variantSourceToInspect);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // Compares the type temp with a fixed UDINT constant. On equality, the conditional
            // jump below goes to the errorInArr label instead of running the TST and SHL path.
            currentCompilerStatement                = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP);
            currentCompilerStatement.Types          = new[] { TypeClass.UDINT };
            currentCompilerStatement.Condition      = Condition.Equal;
            currentCompilerStatement.AddReference(tempVariantType);
            currentCompilerStatement.AddReference(new Compiler.InstructionCompilerReference(variantSourceToInspect.UId, CompilerTempIdentProvider.CreateTempConstant(33619969ul, TypeClass.UDINT)));
            instructionCompilerStatementList.Add(currentCompilerStatement);

            currentCompilerStatement            = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMP);
            currentCompilerStatement.Cond       = true;
            currentCompilerStatement.AddReference(condErrorInArr);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // This RBI runs only on the path where the comparison was not equal. The errorInArr
            // path has its own RBI after its label.
            currentCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.RBI);
            currentCompilerStatement.AddReference(variantSourceToInspect);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // Tests tempArrayDesc against a ULINT zero with NotEqual. The conditional SHL and the
            // conditional jump to exit that follow depend on this result.
            currentCompilerStatement            = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TST);
            currentCompilerStatement.Types      = new[] { TypeClass.UDINT };
            currentCompilerStatement.Condition  = Condition.NotEqual;
            currentCompilerStatement.AddReference(tempArrayDesc);
            currentCompilerStatement.AddReference(new Compiler.InstructionCompilerReference(tempArrayDesc.UId, CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.ULINT)));
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // The BYTE constant 8 is the third operand of the conditional SHL, with
            // countOfElementsValue as its destination and tempSecond as its source.
            var constant8 = CompilerTempIdentProvider.CreateTempConstant(8, TypeClass.BYTE);
            currentCompilerStatement            = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SHL);
            currentCompilerStatement.Cond       = true;
            currentCompilerStatement.Types      = new[] { TypeClass.BYTE };
            currentCompilerStatement.AddReference(countOfElementsValue);
            currentCompilerStatement.AddReference(tempSecond);
            currentCompilerStatement.AddReference(new Compiler.InstructionCompilerReference(countOfElementsValue.UId, constant8));
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // Leaves through the exit label once the SHL path has run, so the MUL statements under
            // errorInArr are skipped.
            currentCompilerStatement            = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMP);
            currentCompilerStatement.Cond       = true;
            currentCompilerStatement.AddReference(condExit);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // Reached only by the conditional jump taken when the type comparison was equal.
            currentCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
            currentCompilerStatement.AddReference(condErrorInArr);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            currentCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.RBI);
            currentCompilerStatement.AddReference(variantSourceToInspect);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // The first conditional MUL uses tempDim1 and is followed by a conditional jump to the
            // exit label. The second MUL, using tempDim, is reached only when that jump is not
            // taken, so the two dimensions are never both applied on one pass.
            currentCompilerStatement            = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MUL);
            currentCompilerStatement.Cond       = true;
            currentCompilerStatement.Types      = new[] { TypeClass.BYTE };
            currentCompilerStatement.AddReference(countOfElementsValue);
            currentCompilerStatement.AddReference(tempSecond);
            // The false flag is passed along with tempDim1 to the reference constructor; the same
            // form is used for tempDim in the second MUL.
            currentCompilerStatement.AddReference(new Compiler.InstructionCompilerReference(tempDim1, false));
            instructionCompilerStatementList.Add(currentCompilerStatement);

            currentCompilerStatement            = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMP);
            currentCompilerStatement.Cond       = true;
            currentCompilerStatement.AddReference(condExit);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            currentCompilerStatement            = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MUL);
            currentCompilerStatement.Cond       = true;
            currentCompilerStatement.Types      = new[] { TypeClass.BYTE };
            currentCompilerStatement.AddReference(countOfElementsValue);
            currentCompilerStatement.AddReference(tempSecond);
            currentCompilerStatement.AddReference(new Compiler.InstructionCompilerReference(tempDim, false));
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // The exit label is where the SHL path and the first MUL path meet, and the second MUL
            // falls through to it.
            currentCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
            currentCompilerStatement.AddReference(condExit);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // With ENO output, the count is written and BEA follows, so execution does not run on
            // into the error label. Without ENO output, the normal path falls through the error
            // label, and the single SET after it writes the result for both normal and error
            // cases.
            if (GenerateEno || AutomaticalENOGeneration)
            {
                currentCompilerStatement       = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
                currentCompilerStatement.Types = new[] { TypeClass.UDINT };
                currentCompilerStatement.AddReference(ActualValues[1]);
                currentCompilerStatement.AddReference(countOfElementsValue);
                instructionCompilerStatementList.Add(currentCompilerStatement);

                currentCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BEA);
                instructionCompilerStatementList.Add(currentCompilerStatement);
            }

            // Generate error jmp label
            currentCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
            currentCompilerStatement.AddReference(condErrorInVarType);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            currentCompilerStatement       = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
            currentCompilerStatement.Types = new[] { TypeClass.UDINT };
            currentCompilerStatement.AddReference(ActualValues[1]);
            currentCompilerStatement.AddReference(countOfElementsValue);
            instructionCompilerStatementList.Add(currentCompilerStatement);

        }

        /// <summary>
        /// Emits one CEC statement that fills the type temp from the input. It returns the input
        /// itself, so later reads go straight to ActualValues[0].
        /// </summary>
        private IReference HandleVariantInput(
            IList<Compiler.IInstructionCompilerStatement> instructionCompilerStatementList,
            Compiler.InstructionCompilerReference variantTypeRef)
        {
            Compiler.IInstructionCompilerStatement currentCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CEC);
            currentCompilerStatement.AddReference(variantTypeRef);
            currentCompilerStatement.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(currentCompilerStatement);
            return ActualValues[0];
        }

        /// <summary>
        /// Builds the resolved-symbol path in this order: an optional memory copy, setting the type
        /// temp from the symbol's data type, a NAG grant into a temporary native pointer, and then
        /// GenerateSET_TYPE on that pointer. The pointer is returned, and RBD, INCPTR and DAREAD
        /// all operate on it.
        /// </summary>
        private IReference HandleResolvedSymbolInput(
            IList<Compiler.IInstructionCompilerStatement> instructionCompilerStatementList,
            Compiler.InstructionCompilerReference variantTypeRef)
        {

            IReference nativePointerRef = ActualValues[0];
            Compiler.IInstructionCompilerStatement currentCompilerStatement;

            // The direct cast of CompileUnit.Parent throws InvalidCastException when the parent is
            // not an IIECPLObject. The as-cast hands null to ResolvedSymbolData when the factory
            // is not an IIdentFactoryInternal.
            ResolvedSymbolData resolvedSymbolData = new ResolvedSymbolData(((IIECPLObject)CompileUnit.Parent).IdentManager.IdentFactory as Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal, this.CompilerTempIdentProvider, nativePointerRef);

            // The MOVEMEM is appended first, so the copy exists before any statement that uses the
            // resolved symbol's data.
            if (resolvedSymbolData.IsTemporaryCopyNeeded)
            {
                currentCompilerStatement = GenerateMoveMem(nativePointerRef, resolvedSymbolData.BitSize, resolvedSymbolData.TemporaryCopyReference);
                instructionCompilerStatementList.Add(currentCompilerStatement);
            }

            currentCompilerStatement       = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
            currentCompilerStatement.Types = new[] { TypeClass.UDINT };
            currentCompilerStatement.AddReference(variantTypeRef);
            currentCompilerStatement.AddReference(resolvedSymbolData.DataType);
            instructionCompilerStatementList.Add(currentCompilerStatement);
            // The pointer temp is keyed to the input's UId in the local variable scope. The
            // argument -1 is passed through as it stands.
            IReference naddrPointer        = GetTempNativePointerRef(nativePointerRef.UId, OperandScope.LocalVar, -1);

            currentCompilerStatement       = GenerateNaddrGrantBlock(resolvedSymbolData, naddrPointer);
            instructionCompilerStatementList.Add(currentCompilerStatement);

            // Runs after the NAG statement, because it applies the type temp to the pointer that
            // NAG has just granted.
            GenerateSET_TYPE(instructionCompilerStatementList, naddrPointer, variantTypeRef);

            return naddrPointer;
        }


        /// <summary>
        /// Only builds the NAG statement; the caller must append it. Write is set to true, and the
        /// operands are the destination pointer, then the block number, area, offset and granted
        /// size, all taken from ResolvedSymbolData.
        /// </summary>
        private Compiler.IInstructionCompilerStatement GenerateNaddrGrantBlock(
            ResolvedSymbolData resolvedSymbolData,
            IReference naddrPointer)
        {
            IReference grantSize = resolvedSymbolData.GrantedSize;
            Compiler.IInstructionCompilerStatement instructionCompilerStatement;

            instructionCompilerStatement       = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NAG);
            instructionCompilerStatement.Write = true;
            instructionCompilerStatement.AddReference(naddrPointer);
            instructionCompilerStatement.AddReference(resolvedSymbolData.BlockNumber);
            instructionCompilerStatement.AddReference(resolvedSymbolData.Area);
            instructionCompilerStatement.AddReference(resolvedSymbolData.Offset);
            instructionCompilerStatement.AddReference(grantSize);

            return instructionCompilerStatement;
        }

        /// <summary>
        /// Converts the bit size to bytes with CalcSizeInBytes and passes that value as a ULINT
        /// constant keyed to the source's UId. Operands go in the order copy destination, source,
        /// byte count. The statement is unconditional, has no ENO, is marked NoInterrupt, and is
        /// returned for the caller to append.
        /// </summary>
        private Compiler.IInstructionCompilerStatement GenerateMoveMem(IReference sourceReference, uint bitSizeOfSource, IReference sourceCopyReference)
        {
            int sizeInBytes = PlusExpandUtilities.CalcSizeInBytes((int)bitSizeOfSource);
            IReference numOfBytesReference = new Compiler.InstructionCompilerReference(sourceReference.UId, CompilerTempIdentProvider.CreateTempConstant((ulong)sizeInBytes, TypeClass.ULINT));

            Compiler.IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVEMEM);
            instructionCompilerStatement.Types = new[] { TypeClass.PULINT };
            instructionCompilerStatement.Cond = false;
            instructionCompilerStatement.Eno = false;
            instructionCompilerStatement.NoInterrupt = true;
            instructionCompilerStatement.AddReference(sourceCopyReference);
            instructionCompilerStatement.AddReference(sourceReference);
            instructionCompilerStatement.AddReference(numOfBytesReference);
            return instructionCompilerStatement;
        }

        /// <summary>
        /// Any failed step returns false. Examples are an ident that is not an IOperand, a type
        /// other than STRUCT, an ident that is not an ISimaticStorage, a null member, or a null
        /// LibBlockRef.
        /// </summary>
        private static bool IsResolvedSymbolDataTypeMember(IIdent ident)
        {
            var operand = ident as IOperand;
            if (operand == null)
            {
                return false;
            }

            TypeClass typeClass = operand.Type.TypeClass;
            if (typeClass != TypeClass.STRUCT)
            {
                return false;
            }

            var simaticMemberRef = ident as ISimaticStorage;
            var member           = simaticMemberRef?.GetMember();
            if (member == null)
            {
                return false;
            }

            // The direct cast throws InvalidCastException if GetMember returns an object that is
            // not an IMemberBase.
            var libBlockRef = ((IMemberBase)member).TypeData.LibBlockRef;

            return libBlockRef != null && libBlockRef.PartName.Equals(c_ResolvedSymbolSystemDataType);
        }
    }
}
