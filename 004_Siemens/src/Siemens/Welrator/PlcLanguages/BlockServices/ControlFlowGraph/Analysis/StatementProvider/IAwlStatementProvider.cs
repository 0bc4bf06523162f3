/*
 * Supplies the statements of one compile unit as IAwlStatement objects; IStatementProvider hands
 * this provider out as its AWL source.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Stl;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Statements.STL;
using Siemens.Welrator.PlcLanguages.BlockServices.Exceptions;
using Siemens.Welrator.PlcLanguages.BlockServices.ExtensionMethods;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal interface IAwlStatementProvider
    {
        /// <summary>
        /// Returns an IList, so callers can index statements by position and read a count; each
        /// call covers one ICompileUnit.
        /// </summary>
        IList<IAwlStatement> GetStatementsForCompileUnit(ICompileUnit compileUnit);
    }
}
