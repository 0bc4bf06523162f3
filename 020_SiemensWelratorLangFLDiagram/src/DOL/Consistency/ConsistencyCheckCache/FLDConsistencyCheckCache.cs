/*
 * Keeps one block-level compile cache, for the code block seen most recently, and hands out
 * network caches from it. GetFLDCacheForNetwork treats the compile unit's parent as its code
 * block, and when that block changes it disposes the old block cache and builds a new one. Dispose
 * releases the block cache it holds.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Block;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ConsistencyCheckCache
{
    class FLDConsistencyCheckCache : IFLDConsistencyCheckCache, IDisposable
    {
        private ICodeBlock m_CachedCodeBlock;
        private IFLDCompileCacheForBlock m_CacheForCodeBlock;

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            // The flag turns repeat Dispose calls into no-ops.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (m_CacheForCodeBlock != null)
                    {
                        (m_CacheForCodeBlock as IDisposable)?.Dispose();
                        m_CacheForCodeBlock = null;
                        m_CachedCodeBlock = null;
                    }
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public IFLDCompileCacheForNetwork GetFLDCacheForNetwork(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                return null;
            }

            // The cast throws if the parent is not an ICodeBlock.
            ICodeBlock newCodeBlock = (ICodeBlock)compileUnit.Parent;
            // Blocks are compared by reference, so units from a different block drop the old cache
            // and at most one block cache lives at a time.
            if (m_CachedCodeBlock != null && newCodeBlock != m_CachedCodeBlock)
            {
                (m_CacheForCodeBlock as IDisposable)?.Dispose();
                m_CachedCodeBlock = null;
                m_CacheForCodeBlock = null;
            }

            // Reached on the first call and after the reset above.
            if (m_CacheForCodeBlock == null)
            {
                m_CachedCodeBlock = newCodeBlock;
                m_CacheForCodeBlock = FLDCompileCacheForBlock.Create(newCodeBlock, false);
            }

            return m_CacheForCodeBlock.GetNetworkCache(compileUnit);
        }
    }
}
