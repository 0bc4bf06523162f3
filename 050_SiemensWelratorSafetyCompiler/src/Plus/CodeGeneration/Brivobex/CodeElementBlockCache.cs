using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// Brivobex Failsafe element cache for code blocks.
    /// </summary>
    /// <seealso cref="ICodeElementBlockCache"/>
    internal class CodeElementBlockCache : ICodeElementBlockCache, IBlockInvalidator
    {
        private readonly IBrivobexCodeElementFactory m_Factory;
        private readonly IDictionary<IFCodeBlock, ICodeElementBlockCacheElement> m_Cache;

        public CodeElementBlockCache(IBrivobexCodeElementFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            m_Factory = factory;
            m_Cache = new Dictionary<IFCodeBlock, ICodeElementBlockCacheElement>();
        }


        /// <summary>
        /// Gets or creates a <see cref="IFCodedBrivobexStatementReplacer"/> for the given <see cref="IFCodeBlock"/>.
        /// </summary>
        /// <param name="codeBlock">Code block to retrieve/create the <see cref="IFCodedBrivobexStatementReplacer"/>.</param>
        /// <returns>An instance of <see cref="IFCodedBrivobexStatementReplacer"/>.</returns>
        /// <see cref="ICodeElementBlockCache.GetFCodedBrivobexStatementReplacerFor(IFCodeBlock)"/>
        public IFCodedBrivobexStatementReplacer GetFCodedBrivobexStatementReplacerFor(IFCodeBlock codeBlock)
        {
            return GetElement(codeBlock).FCodedBrivobexStatementReplacer;
        }

        public IFailsafeCodeElement GetFailsafeRoot(IFCodeBlock codeBlock)
        {
            return GetElement(codeBlock).FailsafeRoot;
        }

        /// <summary>
        /// Invalidates all cached elements and clears the hash table.
        /// </summary>
        /// <see cref="ICodeElementBlockCache.Clear"/>
        public void Clear()
        {
            // clea cache element from current code blocks
            foreach (var codeBlock in m_Cache.Keys.ToList())
            {
                Invalidate(codeBlock);
            }

            // clean hash table
            m_Cache.Clear();
        }

        /// <summary>
        /// Deletes the element cache for the given block from the hash tables.
        /// </summary>
        /// <param name="codeBlock"></param>
        public void Invalidate(IFCodeBlock codeBlock)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            ICodeElementBlockCacheElement cacheElement;
            if (m_Cache.TryGetValue(codeBlock, out cacheElement))
            {
                // Removed before invalidating the element so the cache never hands out an element
                // that is being torn down.
                m_Cache.Remove(codeBlock);
                cacheElement.Invalidate();
                // Unsubscribing keeps the cache from holding the block alive and from reacting to
                // disposal of a block it no longer tracks.
                codeBlock.ObjectDisposed -= CodeBlockObjectDisposed;
            }
        }

        /// <summary>
        /// Adds a block to the hash tables if it isn't already found in the tables.
        /// </summary>
        /// <param name="codeBlock">Block to be added if it's not already in the hash tables.</param>
        private ICodeElementBlockCacheElement GetElement(IFCodeBlock codeBlock)
        {
            // A null block throws from the dictionary here.
            if (!m_Cache.ContainsKey(codeBlock))
            {
                m_Cache.Add(codeBlock, m_Factory.CreateCodeElementBlockCacheElement(codeBlock));
                // Subscribed once per cache entry; Invalidate unsubscribes, so a block re-added
                // later subscribes again without duplicate handlers.
                codeBlock.ObjectDisposed += CodeBlockObjectDisposed;
            }

            return m_Cache[codeBlock];
        }

        /// <summary>
        /// An object was disposed. If the sender is a block delete it from the hash tables.
        /// </summary>
        /// <param name="sender">Disposed object.</param>
        /// <seealso cref="Invalidate(IFCodeBlock)"/>
        private void CodeBlockObjectDisposed(object sender, EventArgs e)
        {
            var codeBlock = sender as IFCodeBlock;
            if (codeBlock != null)
            {
                Invalidate(codeBlock);
                // Invalidate already unsubscribed if the block was cached; removing a handler that
                // is not attached has no effect.
                codeBlock.ObjectDisposed -= CodeBlockObjectDisposed;
            }
        }
    }
}
