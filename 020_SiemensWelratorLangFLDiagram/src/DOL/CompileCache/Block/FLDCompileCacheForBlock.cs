#region Using-Directives
using System;
using System.Collections.Generic;
using NetOwner = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNetOwner;
using NetIntf = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNet;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
#endregion
namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Block
{
    internal class FLDCompileCacheForBlock : CompileCacheBase, IFLDCompileCacheForBlock
    {
        #region Fields
        /// <summary>Flag to indicate whether the object was disposed or is currently being disposed</summary>
        private bool m_Disposed;
        /// <summary>The code block object which is referencing this object through the compile context</summary>
        private readonly ICodeBlock m_CodeBlock;
        /// <summary>The network caches</summary>
        private readonly IDictionary<int, CompileCache.Network.IFLDCompileCacheForNetwork> m_NetworkCaches =
            new PEDictionary<int, Network.IFLDCompileCacheForNetwork>();
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FLDCompileCacheForBlock" /> class
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <exception cref="System.ArgumentNullException">codeBlock</exception>
        private FLDCompileCacheForBlock(ICodeBlock codeBlock)
        {
            // The constructor is private; instances come only from Create, which also decides
            // whether the cache is registered with the compile context.
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            m_CodeBlock = codeBlock;
        }
        #endregion
        #region CompileCacheBase implementation
        /// <summary>
        /// Instance method to dispose a single instance
        /// </summary>
        /// <param name="disposing">
        /// Indicates whether the method was invoked from IDisposable.Dispose
        /// or from finalizer(i.e. the garbage collector is calling Dispose)
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                // Network caches are managed objects, so they are disposed only on an explicit
                // Dispose and not from the finalizer.
                if (disposing && m_NetworkCaches != null)
                {
                    foreach (var networkCache in m_NetworkCaches.Values)
                    {
                        // Only network caches that implement IDisposable are disposed; others are
                        // just removed by the clear below.
                        if (networkCache is IDisposable)
                        {
                            ((IDisposable)networkCache).Dispose();
                        }
                    }
                    m_NetworkCaches.Clear();
                }

                // The flag is set before the base call so a repeated Dispose does nothing and the
                // base is disposed once.
                m_Disposed = true;
                base.Dispose(disposing);
            }
        }
        #endregion
        #region Public static methods
        /// <summary>
        /// Create a new cache object and optionally store it in
        /// <c>ICodeBlock.CompileContext</c>.
        /// </summary>
        /// <param name="codeBlock">The code block object (<c>FB</c> or <c>FC</c>)</param>
        /// <param name="addToCompileContext"><c>true</c> if object is to be added to <c>CompileContext</c></param>
        /// <returns>The cache object</returns>
        public static IFLDCompileCacheForBlock Create(ICodeBlock codeBlock, bool addToCompileContext = true)
        {
            var blockCache = new FLDCompileCacheForBlock(codeBlock);

            // The compile context is fetched even when it is not used; codeBlock is not
            // null-checked here, so a null block fails on this line before the constructor's check
            // can run.
            var context = codeBlock.GetLanguageService<ICompileContext>();
            if (addToCompileContext)
            {
                // Registering makes this instance the block's shared cache; with
                // addToCompileContext false the caller owns a private cache that other users of
                // the compile context will not see.
                context.AddService<IFLDCompileCacheForBlock>(blockCache);
            }

            return blockCache;
        }
        #endregion
        #region IFLDCompileCacheForBlock implementation
        /// <summary>
        /// Gets the network cache object of a given compile unit.
        /// Creates a new one if not already cached
        /// </summary>
        /// <param name="compileUnit">The compile unit to cache</param>
        /// <returns>The cached object</returns>
        public CompileCache.Network.IFLDCompileCacheForNetwork GetNetworkCache(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            CompileCache.Network.IFLDCompileCacheForNetwork network = null;
            // Caches are keyed by RefID and created only for FLD languages; for any other language
            // this returns null and nothing is stored.
            if (compileUnit.ProgrammingLanguage.IsAnyFLD() && !m_NetworkCaches.TryGetValue(compileUnit.RefID, out network))
            {
                network = new Network.FLDCompileCacheForNetwork(compileUnit);
                m_NetworkCaches.Add(compileUnit.RefID, network);
            }
            return network;
        }
        #endregion
    }
}
