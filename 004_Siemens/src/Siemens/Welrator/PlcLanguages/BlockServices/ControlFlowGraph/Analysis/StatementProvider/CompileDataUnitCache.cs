/*
 * Maps a compile unit's RefID to one cached value for the derived decorators. Units that share a
 * RefID share an entry, and InvalidateCache drops every entry at once.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    internal class CompileDataUnitCache<TCachedData>
    {
        private readonly IDictionary<int, TCachedData> m_Cache;

        public CompileDataUnitCache()
        {
            m_Cache = new Dictionary<int, TCachedData>();
        }

        public void InvalidateCache()
        {
            m_Cache.Clear();
        }

        protected void AddCachedData(ICompileUnit compileUnit, TCachedData cacheData)
        {
            // Dictionary.Add throws ArgumentException if the RefID is already cached, so derived
            // classes call this only after TryGetCachedStatements has missed.
            m_Cache.Add(compileUnit.RefID, cacheData);
        }

        protected bool TryGetCachedStatements(ICompileUnit compileUnit, out TCachedData cacheData)
        {
            return m_Cache.TryGetValue(compileUnit.RefID, out cacheData);
        }
    }
}
