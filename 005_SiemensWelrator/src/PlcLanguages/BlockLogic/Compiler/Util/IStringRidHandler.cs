/*
 * Decides whether an operand needs a Rid calculation sequence and generates that sequence into the
 * caller's instruction statement list through a plus statements generator, returning an ident. It
 * also supplies a uint Rid constant for each operand.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util {
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    public interface IStringRidHandler {
        ICompilerTempIdentProvider CompilerTempIdentProvider { get; }

        bool IsSequenceForRidCalculationNeeded(IOperand operand);

        IIdent GenerateRidCalculationSequence(IReference nonVariantOperand, IPlusStatementsGenerator plusStatementGenerator, IList<IInstructionCompilerStatement> instructionCompilerStatementList);

        bool IsAccessDereferencedInLastLevel(IIdent operand);

        uint GetRidConstantForOperand(IOperand operand);
    }
}
