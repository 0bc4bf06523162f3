namespace Siemens.Welrator.Safety.Core.UserKnowHowProtection
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.KnowHowProtection;
    using Siemens.Welrator.Safety.Interface.SignatureService;

    /// <summary>
    /// Remembers the result of the signature check for each F-block so that repeated queries during
    /// one storage run do not compute it again.
    /// </summary>
    internal class PlainCodedConsistencyCache : IPlainCodedConsistencyCache, IDisposable
    {
        private bool m_Disposed;

        private readonly IPlainFunctionalSignatureService m_PlainFunctionalSignatureService;

        /// <summary>
        /// Keyed by the F-block, not the plain wrapper, so different wrappers of one F-block share
        /// a single cached entry.
        /// </summary>
        private readonly Dictionary<IFBlock, bool> m_ConsistencyState = new Dictionary<IFBlock, bool>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PlainCodedConsistencyCache"/> class.
        /// </summary>
        public PlainCodedConsistencyCache(IPlainFunctionalSignatureService plainFunctionalSignatureService)
        {
            m_PlainFunctionalSignatureService = plainFunctionalSignatureService;
        }

        /// <summary>
        /// Determines whether the specified plain source block plain and coded block stored consistent.
        /// </summary>
        /// <param name="plainSourceBlock">The plain source block.</param>
        /// <returns>
        ///    <c>true</c> if the specified plain source block plain and coded block stored consistent; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">plainSourceBlock</exception>
        public bool PlainAndCodedStoredConsistent(IFPlainSourceBlock plainSourceBlock)
        {
            if (plainSourceBlock == null)
            {
                throw new ArgumentNullException(nameof(plainSourceBlock));
            }

            this.CheckForDisposed();

            // Without a coded block there is nothing to match, so false is returned and nothing is
            // cached.
            if (!plainSourceBlock.HasCodedBlock)
            {
                return false;
            }

            // The first answer is kept for the life of the cache; later changes to the block are
            // not seen until a new cache is created.
            if (!m_ConsistencyState.TryGetValue(plainSourceBlock.FBlock, out var result))
            {
                result = GetConsistencyState(plainSourceBlock);
                m_ConsistencyState.Add(plainSourceBlock.FBlock, result);
            }

            return result;
        }

        /// <summary>
        /// Determines whether the specified coded system block plain and coded block stored consistent.
        /// </summary>
        /// <param name="codedSystemBlock">The coded system block.</param>
        /// <returns>
        ///    <c>true</c> if the specified coded system block plain and coded block stored consistent; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">codedSystemBlock</exception>
        public bool PlainAndCodedStoredConsistent(IFCodedSystemBlock codedSystemBlock)
        {
            if (codedSystemBlock == null)
            {
                throw new ArgumentNullException(nameof(codedSystemBlock));
            }

            this.CheckForDisposed();

            // A coded block without a plain block counts as inconsistent; otherwise the plain
            // overload's cache is used.
            return codedSystemBlock.HasPlainBlock && this.PlainAndCodedStoredConsistent(codedSystemBlock.PlainBlock);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            if (!m_Disposed)
            {
                // The flag is set before the dictionary is cleared; later queries throw
                // ObjectDisposedException and a second Dispose does nothing.
                m_Disposed = true;
                m_ConsistencyState.Clear();
            }
        }

        private void CheckForDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException("PlainCodedConsistencyCache");
            }
        }

        private bool GetConsistencyState(IFPlainSourceBlock plainSourceBlock)
        {
            var result = m_PlainFunctionalSignatureService.IsPlainCodedConsistentForUserKnowHowProtection(plainSourceBlock);
            return result;
        }
    }
}
