/*
 * Declares a logger for block-check errors with three LogError overloads, which locate the error
 * by uid, by uid within a compile unit, or by an AWL statement, and a Rebind that takes a block
 * and a compile unit.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Lang.Toolbox.Extensions;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Analysis
{
    /// <summary>
    /// Logs errors found during block checks.
    /// </summary>
    internal interface IBlockCheckErrorLogger
    {
        /// <summary>
        /// A single object[] passed as errorParams becomes the whole params array, not one element
        /// of it.
        /// </summary>
        void LogError(int uid, BlockLogicError errorNo, params object[] errorParams);
        void LogError(ICompileUnit compileUnit, int uid, BlockLogicError errorNo, params object[] err_args);
        void LogError(IAwlStatement awlStatement, BlockLogicError errorNo, params object[] errorParams);
        void Rebind(IBlock block, ICompileUnit compileUnit);
    }// end interface
}// end namespace
