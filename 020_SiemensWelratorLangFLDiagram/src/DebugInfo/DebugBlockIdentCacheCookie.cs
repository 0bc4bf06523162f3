using System;

using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Cookie class provided for registering DebugBlockIdentCaches with DebugBlockIdentCacheCollectionInternal.
    /// </summary>
    internal class DebugBlockIdentCacheCookie : IDebugBlockIdentCacheCookie, IDisposable
    {
        #region Data

        /// <summary>
        /// The value is fixed at registration and is still returned after the cookie has been
        /// released.
        /// </summary>
        private readonly int m_Value;
        private IDebugBlockIdentCacheInternal? m_DebugBlockIdentCache;

        #endregion Data

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugBlockIdentCacheCookie" /> class.
        /// </summary>
        /// <param name="debugBlockIdentCache">The debug block ident cache.</param>
        /// <param name="value">The value.</param>
        internal DebugBlockIdentCacheCookie(IDebugBlockIdentCacheInternal debugBlockIdentCache, int value)
        {
            m_DebugBlockIdentCache = debugBlockIdentCache;
            m_Value = value;
        }

        #endregion Constructor

        #region Methods

        #region IDebugBlockIdentCacheCookie members

        /// <summary>
        /// DebugBlockIdentCache, this cookie is associated with.
        /// </summary>
        public IDebugBlockIdentCache DebugBlockIdentCache
        {
            // Becomes null after Unregister or Dispose.
            get { return m_DebugBlockIdentCache; }
        }

        /// <summary>
        /// CookieValue that is associated with this cookie.
        /// </summary>
        public int CookieValue
        {
            get { return m_Value; }
        }

        /// <summary>
        /// Unregisters the current cookie.
        /// </summary>
        /// <returns>
        /// The exact same number that was returned at the time of registration of the cookie.
        /// </returns>
        public int Unregister()
        {
            // Unregister and Dispose share CleanUp, so calling either one, in any order or more
            // than once, removes the cookie from the cache only once.
            CleanUp();

            return m_Value;
        }

        #endregion IDebugBlockIdentCacheCookie members

        #region IDisposable members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            CleanUp();
        }

        #endregion IDisposable members

        /// <summary>
        /// Removes the value from cache and resets references.
        /// </summary>
        private void CleanUp()
        {
            if (m_DebugBlockIdentCache is not null)
            {
                // The cache is told first, and then the reference is cleared. This way a second
                // call does nothing.
                m_DebugBlockIdentCache.Unregister(this);
                m_DebugBlockIdentCache = null;
            }
        }

        #endregion Methods
    }
}
