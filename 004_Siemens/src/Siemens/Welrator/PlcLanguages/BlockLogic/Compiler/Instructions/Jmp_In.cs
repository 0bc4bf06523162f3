/*
 * Emits a JumpIn statement from two operands, but only for target language levels below Level5. EN
 * becomes the statement's Cond flag, and ENO is declared irrelevant.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;
using DOL = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Implements the PLCopen JMP_IN instruction as TIA instrunction 'JMP_IN'.
    /// </summary>
    /// <remarks>
    /// I..IN, I..IN_FLAG, Enable
    /// </remarks>
    internal class Jmp_In : BaseInstruction
    {
        public Jmp_In(BaseInstructionDependency dependency)
            : base(dependency)
        {
            //ENO is not relevant:
            this.m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // JMP_IN is not permitted at V5 and later versions
            if (Dependency.TargetLanguageLevel >= Siemens.Welrator.Lang.Platform.DOLInternal.PlcLanguageLevel.Level5)
            {
                // This is raised for Level5 and every higher level before the operand count is
                // examined. Such targets therefore fail with InstructionCompilerException even
                // when the operand count is correct.
                throw new InstructionCompilerException(string.Format(@"The JMP_IN instruction is not permitted at the current language lever {0}",
                    this.Dependency.TargetLanguageLevel));
            }

            // Exactly two operands are required, and they are passed on in order with
            // ActualValues[0] first. Any other count throws BlockLogicException.
            if (ActualValues.Count != 2)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.JumpIn);
            instructionCompilerStatement.AddReference(ActualValues[0]);
            instructionCompilerStatement.AddReference(ActualValues[1]);
            // Unlike Jmp, no Negated flag is set here, so EN alone decides whether the jump is
            // conditional.
            instructionCompilerStatement.Cond = GenerateEn;
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }
    }
}
