/*
 * Caches the TreeInfo that an inner IFldStatementProvider builds for each compile unit, keyed by
 * the unit's RefID through the CompileDataUnitCache base. The first request for a RefID calls the
 * inner provider and stores its result. Later requests return the stored instance without calling
 * it, until InvalidateCache empties the cache.
 */
using System;
using System.Dynamic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.BlockServices.HighLevelRepresentation;
using Siemens.Welrator.PlcLanguages.Blocks.DOL;
using Siemens.Welrator.PlcLanguages.DOL;
using Siemens.Welrator.PlcLanguages.FLD;
using Siemens.Welrator.PlcLanguages.FLD.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.Hwcn;
using Siemens.Welrator.PlcLanguages.MC7Plus.Internal.Plugins.Library;
using Siemens.Welrator.PlcLanguages.PlcMigration.Bindings;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal class CachingFldStatementProviderDecorator : CompileDataUnitCache<TreeInfo>, IFldStatementProvider
    {
        private readonly IFldStatementProvider m_FldStatementProvider;

        public CachingFldStatementProviderDecorator(IFldStatementProvider fldStatementProvider)
        {
            if (fldStatementProvider == null) throw new ArgumentNullException("fldStatementProvider");
            m_FldStatementProvider = fldStatementProvider;
        }

        TreeInfo IFldStatementProvider.GetTreeInfoForCompileUnit(ICompileUnit compileUnit)
        {
            TreeInfo cachedData;
            // The lookup reads compileUnit.RefID before anything else, so a null unit throws
            // NullReferenceException before the inner provider is reached.
            if (!TryGetCachedStatements(compileUnit, out cachedData))
            {
                cachedData = m_FldStatementProvider.GetTreeInfoForCompileUnit(compileUnit);
                AddCachedData(compileUnit, cachedData);
            }

            return cachedData;
        }
    }
}
