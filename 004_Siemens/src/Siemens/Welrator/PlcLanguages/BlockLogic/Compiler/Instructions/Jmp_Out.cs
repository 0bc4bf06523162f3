/*
 * Emits a JumpOut statement for its single operand, but only for target language levels below
 * Level5. EN is mapped to the Cond flag, and ENO is declared irrelevant.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;
using DOL = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Implements the PLCopen JMP_OUT instruction as TIA instrunction 'JMP_OUT'.
    /// </summary>
    /// <remarks>
    /// I..IN, I..IN_FLAG, Enable
    /// </remarks>
    internal class Jmp_Out : BaseInstruction
    {

        public Jmp_Out(BaseInstructionDependency dependency)
            : base(dependency)
        {
            //ENO is not relevant:
            this.m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // JMP_OUT is not permitted at V5 and later versions
            if (Dependency.TargetLanguageLevel >= Siemens.Welrator.Lang.Platform.DOLInternal.PlcLanguageLevel.Level5)
            {
                // Level5 and every higher level are rejected before the operand count is checked.
                throw new InstructionCompilerException(string.Format(@"The JMP_IN instruction is not permitted at the current language lever {0}",
                    this.Dependency.TargetLanguageLevel));
            }

            // Exactly one operand is accepted. Any other count throws BlockLogicException once the
            // level check has passed.
            if (ActualValues.Count != 1)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.JumpOut);
            instructionCompilerStatement.AddReference(ActualValues[0]);
            // Without EN the jump-out is emitted unconditionally. With EN it depends on the enable
            // state.
            instructionCompilerStatement.Cond = GenerateEn;
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }
    }
}
