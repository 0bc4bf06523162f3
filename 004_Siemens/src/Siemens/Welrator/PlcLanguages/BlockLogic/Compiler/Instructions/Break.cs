/*
 * Compiles the I_BREAK instruction for MC7+ into exactly one internal statement. No operands are
 * read and no EN skip or label is created, and the constructor marks ENO as irrelevant.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Break : BaseInstruction
    {
        // instruction syntax
        // I_BREAK

        public Break(BaseInstructionDependency dependency)
            : base(dependency)
        {
            // set if the instruction does not depend on ENO
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Nothing is set on the statement besides its operator, so the EN and ENO settings of
            // the box do not change the emitted code.
            IInstructionCompilerStatement statement = new InstructionCompilerStatement(PlusOperator.InternalEndOfStructuredElementIGGenBreak);
            instructionCompilerStatementList.Add(statement);
        }

    }
}
