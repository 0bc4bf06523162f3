/*
 * Caches the statement lists that an inner IAwlStatementProvider produces. Entries are keyed by
 * the compile unit's RefID through the CompileDataUnitCache base, so the inner provider runs at
 * most once per RefID until InvalidateCache is called.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Blocks.DOL;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal class CachingAwlStatementProviderDecorator : CompileDataUnitCache<IList<IAwlStatement>>, IAwlStatementProvider
    {
        private readonly IAwlStatementProvider m_AwlStatementProvider;

        public CachingAwlStatementProviderDecorator(IAwlStatementProvider awlStatementProvider)
        {
            if (awlStatementProvider == null) throw new ArgumentNullException("awlStatementProvider");
            m_AwlStatementProvider = awlStatementProvider;
        }

        IList<IAwlStatement> IAwlStatementProvider.GetStatementsForCompileUnit(ICompileUnit compileUnit)
        {
            IList<IAwlStatement> statements;
            // On a miss the inner provider is asked and its result is stored as returned, even an
            // empty list or null. Later calls for the same RefID then get back this same list
            // instance.
            if (!TryGetCachedStatements(compileUnit, out statements))
            {
                statements = m_AwlStatementProvider.GetStatementsForCompileUnit(compileUnit);
                AddCachedData(compileUnit,statements);
            }

            return statements;
        }
    }
}
