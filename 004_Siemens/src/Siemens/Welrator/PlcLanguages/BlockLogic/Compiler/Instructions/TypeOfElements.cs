/*
 * Emits statements that write a byte type code for the source operand (ActualValues[0]) into the
 * output operand (ActualValues[1]). GenerateMC7p takes one of three paths. An Any source has its
 * type read at run time through a byte temp. A struct typed as the ResolvedSymbol library block
 * reads its dataType member and passes it through the BBool step. Any other source gets its static
 * type Rid written as a constant. Every ASSIGN lists its target before its source, and every
 * reference built here reuses the UId of one of the two operands.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions.Dependencies;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using IdentInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class TypeOfElements : VariantInstruction
    {
        /// <summary>
        /// Compared case-sensitively with the PartName of the struct's library block reference to
        /// choose the ResolvedSymbol path.
        /// </summary>
        private const string c_ResolvedSymbolSystemDataType = "ResolvedSymbol";

        /// <summary>
        /// Used only in GenerateInstructionForBBool: m_BBoolRid is the operand of the conditioned
        /// BITARR_BY_TYPE, and m_BoolRid is the value assigned when that condition holds.
        /// </summary>
        private const ulong m_BBoolRid = 0x2000028;
        private const ulong m_BoolRid = 0x2000001;

        internal TypeOfElements(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        internal override bool IsENORelevant
        {
            get { return false; }
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Only the static TypeClass of operand 0 chooses the path below; operand 1 only
            // receives the result.
            var srcOperandSecIdent = ActualValues[0].Operand;
            var srcTypeClass = ((IOperand)srcOperandSecIdent).Type.TypeClass;

            if (srcTypeClass == TypeClass.Any)
            {
                // When CheckParameters returns false for operand 0, the output still gets a
                // defined value: byte 0 instead of a type code.
                if (!CheckParameters(instructionCompilerStatementList, 0))
                {
                    IConstant zeroConst = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.Byte);
                    IReference zeroConstantReference = new InstructionCompilerReference(ActualValues[1].UId, zeroConst);

                    IInstructionCompilerStatement assignZeroInstruction = PlusStatementsGenerator
                        .CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
                    assignZeroInstruction.Types = new[] { TypeClass.Byte };
                    assignZeroInstruction.AddReference(ActualValues[1]);
                    assignZeroInstruction.AddReference(zeroConstantReference);

                    instructionCompilerStatementList.Add(assignZeroInstruction);
                }
                else
                {
                    // A byte temp keyed on the source's UId. It is filled by
                    // BITARR_ANY_TO_VARIANT_TYPE, processed by
                    // GenerateStatementsToGetImmediateType and then copied to the output. The same
                    // reference is passed each time, so all three steps work on one temp.
                    var anyToVariantTypeSwap = CompilerTempIdentProvider.GetNativeIdent(TypeClass.Byte);
                    InstructionCompilerReference anyToVariantTypeReference = new InstructionCompilerReference(
                        ActualValues[0].UId, anyToVariantTypeSwap);

                    IInstructionCompilerStatement swapInstruction =
                        PlusStatementsGenerator.CreateInstructionCompilerStatement(
                            PlusOperator.BITARR_ANY_TO_VARIANT_TYPE);
                    swapInstruction.AddReference(anyToVariantTypeReference);
                    swapInstruction.AddReference(ActualValues[0]);
                    instructionCompilerStatementList.Add(swapInstruction);

                    // Comes after the swap and before the copy, so the output gets the value as
                    // this step leaves it, not the raw one read from the Any.
                    GenerateStatementsToGetImmediateType(instructionCompilerStatementList, anyToVariantTypeReference);

                    IInstructionCompilerStatement assignInstruction = PlusStatementsGenerator
                        .CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
                    assignInstruction.Types = new[] { TypeClass.Byte };
                    assignInstruction.AddReference(ActualValues[1]);
                    assignInstruction.AddReference(anyToVariantTypeReference);

                    instructionCompilerStatementList.Add(assignInstruction);
                }
                // Stops generation here, so the struct and static-Rid paths below never write the
                // output a second time.
                return;
            }

            ISimaticStorage welratorStorage;

            // welratorStorage is only meaningful when this returns true, that is, for a Struct
            // storage typed as ResolvedSymbol.
            if (CheckIfTheSourceTypeIsSdtResolvedSymbol(srcOperandSecIdent, srcTypeClass, out welratorStorage))
            {
                var variantTypeId = CompilerTempIdentProvider.GetNativeIdent(TypeClass.Byte);
                InstructionCompilerReference variantTypeReference = new InstructionCompilerReference(
                    ActualValues[0].UId, variantTypeId);
                GenerateInstructionsForResolvedSymbolType(welratorStorage, variantTypeReference,
                    instructionCompilerStatementList);
            }
            else
            {
                // Any other source type is known at compile time. Its type Rid is wrapped in RId2
                // with RefToKind.RidWild, converted to uint and kept as a DWord temp constant, so
                // no run-time type query is generated.
                var srcOperandRid = new RId2(
                    new RId2(((IOperand)ActualValues[0].Operand).Type.Rid), false, RefToKind.RidWild
                    );

                var sourceOperandRid = CompilerTempIdentProvider.CreateTempConstant((uint)srcOperandRid, TypeClass.DWord);

                // If no constant is returned, nothing is emitted and this instruction leaves the
                // output unwritten.
                if (sourceOperandRid != null)
                {
                    IInstructionCompilerStatement swapStatement =
                        PlusStatementsGenerator.CreateInstructionCompilerStatement(
                            PlusOperator.ASSIGN);

                    swapStatement.Types = new[] { TypeClass.Byte };

                    swapStatement.AddReference(ActualValues[1]);
                    swapStatement.AddReference(
                        new InstructionCompilerReference(ActualValues[0].UId, sourceOperandRid));

                    instructionCompilerStatementList.Add(swapStatement);
                }
            }
        }

        /// <summary>
        /// Copies the struct's dataType member into the byte temp. It then runs
        /// GenerateStatementsToGetImmediateType and GenerateInstructionForBBool on that temp, in
        /// that order, and only then assigns the temp to the output, so the output holds the value
        /// after both steps.
        /// </summary>
        private void GenerateInstructionsForResolvedSymbolType(ISimaticStorage welratorStorage,
            InstructionCompilerReference variantTypeReference, IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            IMember member = welratorStorage.GetMember();
            var memberList = member.Children;
            IMember dataTypeMember = memberList["dataType"];
            // The storage must also implement IdentInternal.IWelratorStorageInternal, or the
            // explicit cast throws InvalidCastException.
            IReference dataTypeReference = CompilerTempIdentProvider.GetTempReferenceForMember(
                ActualValues[0].UId, dataTypeMember, (IdentInternal.IWelratorStorageInternal)welratorStorage);

            IInstructionCompilerStatement assignTypeInstruction = PlusStatementsGenerator
                .CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
            assignTypeInstruction.Types = new[] { TypeClass.Byte };

            assignTypeInstruction.AddReference(variantTypeReference);
            assignTypeInstruction.AddReference(dataTypeReference);
            instructionCompilerStatementList.Add(assignTypeInstruction);

            GenerateStatementsToGetImmediateType(instructionCompilerStatementList, variantTypeReference);
            GenerateInstructionForBBool(instructionCompilerStatementList, variantTypeReference);

            IInstructionCompilerStatement statement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(
                    PlusOperator.ASSIGN);

            statement.Types = new[] { TypeClass.Byte };

            statement.AddReference(ActualValues[1]);
            statement.AddReference(variantTypeReference);

            instructionCompilerStatementList.Add(statement);
        }

        /// <summary>
        /// Returns false with a null storage unless the source is both a Struct and an
        /// ISimaticStorage. After that first test, the storage is returned even if the part-name
        /// test fails.
        /// </summary>
        private bool CheckIfTheSourceTypeIsSdtResolvedSymbol(IIdent ident, TypeClass srcType,
            out ISimaticStorage welratorStorage)
        {
            if (srcType != TypeClass.Struct || !(ident is ISimaticStorage))
            {
                welratorStorage = null;
                return false;
            }

            welratorStorage = ident as ISimaticStorage;
            // If GetMember returns null, the null-conditional gives a null LibBlockRef and a false
            // result instead of an exception.
            LibBlockRef sdtDataTypMember = ((IMemberBase)welratorStorage.GetMember())?.TypeData.LibBlockRef;

            return sdtDataTypMember != null && sdtDataTypMember.PartName.Equals(c_ResolvedSymbolSystemDataType);
        }

        /// <summary>
        /// Emits two statements on the given reference: a BITARR_BY_TYPE under Condition M1 against
        /// the m_BBoolRid constant, then an ASSIGN with Cond set that writes the m_BoolRid
        /// constant. Cond ties that write to the first statement's result, so the two must stay in
        /// this order.
        /// </summary>
        private void GenerateInstructionForBBool(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference destOperandReference)
        {
            IInstructionCompilerStatement andStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(
                    PlusOperator.BITARR_BY_TYPE);

            andStatement.Condition = Condition.M1;
            andStatement.Types = new[] { TypeClass.DWord };

            andStatement.AddReference(destOperandReference);
            andStatement.AddReference(
                new InstructionCompilerReference(
                    new InstructionCompilerReference(destOperandReference.UId,
                        CompilerTempIdentProvider.CreateTempConstant(m_BBoolRid, TypeClass.Byte)), false));

            instructionCompilerStatementList.Add(andStatement);

            andStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(
                PlusOperator.ASSIGN);

            andStatement.Cond = true;
            andStatement.Types = new[] { TypeClass.Byte };

            andStatement.AddReference(destOperandReference);
            andStatement.AddReference(
                new InstructionCompilerReference(
                    new InstructionCompilerReference(destOperandReference.UId,
                        CompilerTempIdentProvider.CreateTempConstant(m_BoolRid, TypeClass.Byte)), false));

            instructionCompilerStatementList.Add(andStatement);
        }
    }
}
