/*
 * Declares the internal instruction compiler: its compile unit, a type-of-compiler provider, and
 * Append for one instruction.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Compiler;
    using Siemens.Welrator.Lang.Compiler.DOLInternal;

    public interface IInstructionCompilerInternal
    {
        ICompileUnit CompileUnit { get; }
        ITypeOfCompilerProvider TypeOfCompilerProvider { get; }

        /// <summary>
        /// Returns nothing, so results come back through statementList; generateEn and generateEno
        /// each come just before the ident they enable.
        /// </summary>
        void Append(
            IList<IPlusStatement> statementList,
            InstructionEnum instruction,
            bool generateEn,
            IReference enIdent,
            bool generateEno,
            IReference enoIdent,
            IReference instance,
            ITemplateValuesForInstructionCompiler templates,
            IList<IReference> actualValues,
            int elementId,
            IReference loopEnoIdent);
    }
}
