/*
 * Answers every AWL request with the same empty list without reading the compile unit, so null is
 * accepted too.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.BlockServices.HighLevelRepresentation;
using Siemens.Welrator.PlcLanguages.STL;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal class NullStlStatementProvider : IAwlStatementProvider
    {
        /// <summary>
        /// One shared instance serves all calls. Wrapping it in ReadOnlyCollection makes Add or
        /// Remove throw NotSupportedException, so no caller can fill it.
        /// </summary>
        private static readonly IList<IAwlStatement> s_EmptyList = new ReadOnlyCollection<IAwlStatement>(new List<IAwlStatement>(0));

        public IList<IAwlStatement> GetStatementsForCompileUnit(ICompileUnit compileUnit)
        {
            return s_EmptyList;
        }
    }
}
