/*
 * Issues cookie objects tied to one ident cache, taking their integer values from a
 * BaseCookieProvider and giving them back to it on return. An owning cache passes itself to the
 * constructor, then calls GetNewCookie once per registration and ReturnCookie once per
 * unregistration, and watches Count to see when the last holder leaves.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
        /// <exclude/>
    internal class DebugBlockIdentCacheCookieProvider
    {
        /// <summary>
        /// Counts the values currently handed out; both owning caches release their own underlying
        /// registration when this falls to zero after a return.
        /// </summary>
        public int Count
        {
            get
            {
                return m_BaseCookieProvider.UsedCookies.Count;
            }
        }

        public DebugBlockIdentCacheCookieProvider(IDebugBlockIdentCacheInternal debugBlockIdentCache)
        {
            m_DebugBlockIdentCache = debugBlockIdentCache;
            m_BaseCookieProvider = new FLDiagram.DOL.NetElement.BaseCookieProvider();
        }

        public DebugBlockIdentCacheCookie GetNewCookie()
        {
            int cookieValue = m_BaseCookieProvider.GetNewCookie();
            return new DebugBlockIdentCacheCookie(m_DebugBlockIdentCache, cookieValue);
        }

        public bool ReturnCookie(IDebugBlockIdentCacheCookie cookie)
        {
            // A cookie minted for another cache is rejected with DebugBlockIdentCacheException
            // before its value reaches this provider's pool.
            ValidateCookie(cookie);
            return m_BaseCookieProvider.ReturnCookie(cookie.CookieValue);
        }

        public override string ToString()
        {
            return String.Format("Used cookies: {0} Free cookies: {1} Type: {2}",
                m_BaseCookieProvider.UsedCookies.Count,
                m_BaseCookieProvider.FreeCookies.Count,
                GetType());
        }

        private void ValidateCookie(IDebugBlockIdentCacheCookie cookie)
        {
            // A null cookie fails here with a NullReferenceException, since its cache is read
            // without a check.
            if (!cookie.DebugBlockIdentCache.Equals(m_DebugBlockIdentCache))
            {
                throw new DebugBlockIdentCacheException("Cookie does not belong to this DebugBlockIdentCache");
            }
        }

        private readonly IDebugBlockIdentCacheInternal m_DebugBlockIdentCache;
        private readonly FLDiagram.DOL.NetElement.BaseCookieProvider m_BaseCookieProvider;
    }
}
