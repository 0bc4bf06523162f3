using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Base
{
    /// <summary>
    /// The base of the compile caches of blocks and networks: the dispose pattern, through which a
    /// cache frees what it holds once.
    /// </summary>
    internal abstract class CompileCacheBase : IDisposable
    {
        ~CompileCacheBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees what the cache holds; disposing is false when called from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
