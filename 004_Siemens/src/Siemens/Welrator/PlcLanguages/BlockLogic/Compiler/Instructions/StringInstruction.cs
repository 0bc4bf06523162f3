/*
 * Base class for string instructions; its ConvertToString lets a CHAR or WCHAR operand stand where
 * a string is expected. For such an operand it appends two statements to the caller's list and
 * returns a temp string reference. Any other operand is returned unchanged and nothing is
 * appended. Callers then use the returned reference in their own statement, which they append
 * afterwards.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.BlockLogic.Shared;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

    internal abstract class StringInstruction : BaseInstruction
    {
        internal StringInstruction(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }
        /// <summary>
        /// Precondition: operand.Operand must be an IOperand. For any other object the as-cast
        /// yields null, and reading Type throws NullReferenceException. Both emitted statements
        /// carry the instruction's EN and ENO settings.
        /// </summary>
        protected IReference ConvertToString(IList<IInstructionCompilerStatement> instructionCompilerStatementList, TypeClass strType, IReference operand)
        {
            IReference convertStrRef = null;
            TypeClass operand_type = (operand.Operand as Lang.IdentManager.DOLExternal.Ident.IOperand).Type.TypeClass;

            if (operand_type == TypeClass.TypeCHAR || operand_type == TypeClass.TypeWCHAR)
            {
                // The temp's type is built from strType, so it has the string type given by the
                // caller.
                ISplSwType splType = GetSplType(0, strType, string.Empty);

                var tempRef = CompilerTempIdentProvider.GetTempRef(operand.UId, splType as ISplSwType, false);
                IInstructionCompilerStatement convertStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.S_MOVE);
                convertStatement.Cond = this.GenerateEn;
                convertStatement.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
                convertStatement.Types = new TypeClass[]
                {
                    strType,
                    operand_type,
                    TypeClass.TypeWORD
                };

                convertStatement.AddReference(tempRef);
                convertStatement.AddReference(operand);
                // The third reference is a WORD constant 1, keyed to the operand's UId.
                convertStatement.AddReference(new InstructionCompilerReference(operand.UId, CreateTempConstantForNumber(1L, TypeClass.TypeWORD)));
                instructionCompilerStatementList.Add(convertStatement);

                IInstructionCompilerStatement convertLenStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LEFT);
                convertLenStatement.Cond = this.GenerateEn;
                convertLenStatement.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
                convertLenStatement.Types = new TypeClass[]
                {
                    strType,
                    TypeClass.TypeWORD
                };

                // The temp is both source and destination, with length constant 1, so LEFT cuts it
                // in place to its first character.
                convertLenStatement.AddReference(tempRef);
                convertLenStatement.AddReference(tempRef);
                convertLenStatement.AddReference(new InstructionCompilerReference(operand.UId, CreateTempConstantForNumber(1L, TypeClass.TypeWORD)));
                instructionCompilerStatementList.Add(convertLenStatement);

                convertStrRef = tempRef;
            }
            else
            {
                // Any non-character operand is returned as is, with no statements added.
                convertStrRef = operand;
            }
            return convertStrRef;
        }
    }
}
