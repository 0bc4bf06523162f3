/*
 * Declares loaders that return compiler intrinsic instructions for moves. They cover a plain move,
 * coded moves by operand type with NegBI and Dcorr variants, and a standard-to-F converter. They
 * also cover macros for writing to and reading from FPI and for reading from two DWords.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal interface IMoveMacroLoader
    {
        IFCompilerIntrinsicInstruction LoadPlainMove();
        
        IFCompilerIntrinsicInstruction LoadCodedMove(TypeClass codedOperandType);
        IFCompilerIntrinsicInstruction LoadCodedMoveWithNegBI(TypeClass codedOperandType);
        IFCompilerIntrinsicInstruction LoadStdToFConverter(TypeClass plainOperandType);
        /// <summary>
        /// Takes two types, one for Dcorr and one for the variable, while the other coded loaders
        /// take a single operand type.
        /// </summary>
        IFCompilerIntrinsicInstruction LoadCodedMoveWithDcorr(TypeClass dCorrType, TypeClass variableType);

        IFCompilerIntrinsicInstruction LoadWriteToFpiMacro();

        IFCompilerIntrinsicInstruction LoadReadFromFpiMacro();
        IFCompilerIntrinsicInstruction LoadReadFromTwoDWordsMacro();
    }
}
