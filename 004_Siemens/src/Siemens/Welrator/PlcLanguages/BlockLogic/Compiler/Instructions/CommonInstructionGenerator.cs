/*
 * Appends single PLUS compiler statements to a list the caller supplies: a nil test on a pointer
 * reference, a jump to a label and the label itself. Each method asks the injected statements
 * generator for a statement of the needed operator, attaches the one reference it is given and
 * adds the statement to the end of the list, so the list order is the order of the calls. A jump
 * and its target label are tied only by passing the same label reference to GenerateJMP and
 * GenerateLabel.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class CommonInstructionGenerator : ICommonInstructionGenerator
    {
        private readonly IPlusStatementsGenerator m_PlusStatementsGenerator;
        private readonly CompilerTempIdentProvider m_CompilerTempIdentProvider;

        internal CommonInstructionGenerator(
            IPlusStatementsGenerator plusStatementsGenerator,
            CompilerTempIdentProvider compilerTempIdentProvider)
        {
            m_PlusStatementsGenerator = plusStatementsGenerator;
            m_CompilerTempIdentProvider = compilerTempIdentProvider;
        }

        void ICommonInstructionGenerator.GenerateIS_NIL(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference ptr)
        {
            var instr_IS_NIL =
                            m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IS_NIL);
            instr_IS_NIL.AddReference(ptr);
            instructionCompilerStatementList.Add(instr_IS_NIL);
        }

        void ICommonInstructionGenerator.GenerateJMP(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference labelRef, bool cond, bool negated)
        {
            var jmp = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Jump);
            // Cond and Negated are set before the statement is added, so the appended jump already
            // carries both flags.
            jmp.Cond = cond;
            jmp.Negated = negated;
            jmp.AddReference(labelRef);
            instructionCompilerStatementList.Add(jmp);
            
        }

        void ICommonInstructionGenerator.GenerateLabel(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference labelRef)
        {
            var myLabel = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
            myLabel.AddReference(labelRef);
            instructionCompilerStatementList.Add(myLabel);
        }
    }
}
