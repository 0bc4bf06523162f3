/*
 * Caches AWL statements per compile unit by RefID, as the AWL caching decorator does. Here,
 * though, every statement from the inner provider first passes through
 * StlStatementDataCache.Create, and the converted list is what gets stored. The inner provider
 * runs only on a cache miss, and InvalidateCache from the base class makes the next request
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.BlockServices.HighLevelRepresentation;
using Siemens.Welrator.PlcLanguages.Blocks.DOL;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.STL;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal class CachingStlStatementProviderDecorator : CompileDataUnitCache<IList<IAwlStatement>>, IAwlStatementProvider
    {
        private readonly IAwlStatementProvider m_AwlStatementProvider;

        public CachingStlStatementProviderDecorator(IAwlStatementProvider awlStatementProvider)
        {
            if (awlStatementProvider == null) throw new ArgumentNullException("awlStatementProvider");
            m_AwlStatementProvider = awlStatementProvider;
        }

        IList<IAwlStatement> IAwlStatementProvider.GetStatementsForCompileUnit(ICompileUnit compileUnit)
        {
            IList<IAwlStatement> statements;
            if (!TryGetCachedStatements(compileUnit, out statements))
            {
                // The cast requires every statement from the inner provider to be a
                // VelvoTroMigrationStlStatement, or InvalidCastException is thrown. ToList runs
                // the projection once, so the cache keeps concrete results rather than a query
                // that each caller would re-run.
                statements = m_AwlStatementProvider
                    .GetStatementsForCompileUnit(compileUnit)
                    .Select(statement => StlStatementDataCache.Create((VelvoTroMigrationStlStatement)statement))
                    .ToList();
                AddCachedData(compileUnit, statements);
            }

            return statements;
        }
    }
}
