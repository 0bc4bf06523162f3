using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Defines interface for the move_long/move_struct array data info handler.
    /// </summary>
    public interface IMoveComplexDataArrayInfoHandler
    {
        /// <summary>
        /// Adds array length information to the compile context for data move operations (e.g. move_struct).
        /// </summary>
        /// <param name="statement">Statement with info operand (array number).</param>
        /// <param name="compileContext">Compile context to put info into.</param>
        /// <param name="compileContextServiceFactory">Compile context service factory to create service that puts info into the context.</param>
        void AddArrayLengthInfoToCompileContext(IPlusStatement statement, ICompileContext compileContext, ICompileContextServiceFactory compileContextServiceFactory);
        /// <summary>
        /// Adds array length information to the compile context for data move operations (e.g. move_struct).
        /// </summary>
        /// <param name="statementUid">Statement with info operand (array number).</param>
        /// <param name="actualOperand">Info operand.</param>
        /// <param name="compileContext">Compiler context to put info into.</param>
        /// <param name="compileContextServiceFactory">Compile context service factory to create service that puts info into the context.</param>
        void AddArrayLengthInfoToCompileContext(int statementUid, IIdent actualOperand, ICompileContext compileContext, ICompileContextServiceFactory compileContextServiceFactory);
    }
}
