/*
 * Fronts the debug ident cache of one code block by passing every query to an inner,
 * version-specific cache that is chosen on the first Register. Until then the inner cache is a
 * DebugBlockIdentCacheNoOneRegistered, so lookups throw. Register reads the Version attribute of
 * the block's ident XML, picks an inner cache, registers once with it and then hands out the
 * facade's own cookies. Unregister of the last cookie releases that single inner registration, and
 * Reset tears the whole state down.
 */
using System;
using System.IO;
using System.Xml;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal class DebugBlockIdentCacheFacade : IDebugBlockIdentCacheInternal
    {
        /// <summary>
        /// Serves blocks whose ident XML is empty: lookups go straight to the block's ident
        /// manager, which is held registered for read-only access while at least one cookie is out.
        /// </summary>
        private class PersistentIdentsOnlyDebugBlockIdentCache : IDebugBlockIdentCacheInternal
        {
            public PersistentIdentsOnlyDebugBlockIdentCache(ICodeBlock codeBlock)
            {
                if (codeBlock == null)
                    throw new ArgumentNullException("codeBlock");

                // The block's ident manager is cast to IIdentManager, so a manager of another type
                // throws InvalidCastException here, while null passes through and is caught in
                // Register.
                m_IdentManager = (IIdentManager)codeBlock.IdentManager;
            }

            private IIdentManager IdentManager
            {
                get { return m_IdentManager; }
            }

            #region IDebugBlockIdentCache Members

            public string IdentXml
            {
                get { return string.Empty; }
                set
                {
                    // Only null or empty values are accepted, matching the empty getter; anything
                    // else throws.
                    if (!string.IsNullOrEmpty(value))
                        throw new DebugInformationException("setting the xml is not possible");
                }
            }

            public int GetRefIdForIdent(IIdent ident)
            {
                throw new DebugInformationException("operation not possible");
            }

            public IIdent GetIdentFromRefId(int refId)
            {
                IIdent ident = null;
                // Reference id 0 maps to no ident and returns null, negative ids throw, and
                // positive ids are looked up, e.g. 5 gives the manager's Get(5).
                if (refId < 0)
                    throw new DebugInformationException("operation not possible");

                if (refId > 0)
                    ident = m_IdentManager.Get(refId);

                return ident;
            }

            public void Reset()
            {
                throw new DebugInformationException("operation not possible");
            }

            public bool Unregister(IDebugBlockIdentCacheCookie cookie)
            {
                bool ret = false;
                if (m_CookieProvider != null)
                {
                    ret = m_CookieProvider.ReturnCookie(cookie);
                    // The last returned cookie disposes the read-only registration with the ident
                    // manager and clears both fields, so a later Register starts from scratch.
                    if (m_CookieProvider.Count == 0)
                    {
                        m_IdentManagerCookie.Dispose();
                        m_IdentManagerCookie = null;
                        m_CookieProvider = null;
                    }
                }
                return ret;
            }

            public IDebugBlockIdentCacheCookie Register()
            {
                if (m_CookieProvider == null)
                {
                    // With no cookie provider an ident manager cookie must not exist; a leftover
                    // one means the two fields got out of step.
                    if (m_IdentManagerCookie != null)
                        throw new DebugBlockIdentCacheException("wrong internal state");

                    IIdentManager identManager = IdentManager;
                    if (identManager == null)
                    {
                        throw new DebugBlockIdentCacheException("did not get the ident manager from the block");
                    }
                    // Only the first registration touches the ident manager; later calls just take
                    // another cookie from the existing provider.
                    m_IdentManagerCookie = identManager.Register(IdentManagerRegisterMode.ReadOnlyAccess);
                    m_CookieProvider = new DebugBlockIdentCacheCookieProvider(this);
                }
                return m_CookieProvider.GetNewCookie();
            }

            #endregion

            private readonly IIdentManager m_IdentManager;
            private IIdentManagerCookie m_IdentManagerCookie = null;
            private DebugBlockIdentCacheCookieProvider m_CookieProvider = null;
        }

        /// <summary>
        /// Stands in when the ident XML has no usable version: lookups return null, Register
        /// returns a null cookie, Unregister reports success and Reset does nothing, while writing
        /// the XML or asking for a reference id throws NotImplementedException.
        /// </summary>
        class IgnoreWrongIdentXmlVersion : IDebugBlockIdentCacheInternal
        {
            #region IDebugBlockIdentCacheInternal Members

            public string IdentXml
            {
                get
                {
                    return String.Empty;
                }
                set
                {
                    throw new NotImplementedException();
                }
            }

            public int GetRefIdForIdent(IIdent ident)
            {
                throw new NotImplementedException();
            }

            public IIdent GetIdentFromRefId(int refId)
            {
                return null;
            }

            public void Reset()
            {
            }

            public IDebugBlockIdentCacheCookie Register()
            {
                return null;
            }

            public bool Unregister(IDebugBlockIdentCacheCookie cookie)
            {
                return true;
            }

            #endregion
        }

        
        public DebugBlockIdentCacheFacade(ICodeBlock codeBlock)
        {
            if (codeBlock == null)
                throw new ArgumentNullException("codeBlock");

            m_CodeBlock = codeBlock;
            // Starts in the throwing state, so no query works before Register.
            m_VersionSpecificDebugBlockIdentCache = new DebugBlockIdentCacheNoOneRegistered();
        }

        /// <summary>
        /// Creates the version specific ident cache.
        /// </summary>
        private void CreateVersionSpecificDebugBlockIdentCache()
        {
            // For a block that IsConnectedToLockedKHPBlock reports, no version is read and
            // whatever inner cache is current is kept.
            if (!IsConnectedToLockedKHPBlock())
            {
                bool identXmlIsEmpty;
                string versionInIdentXml = GetXmlVersion(out identXmlIsEmpty);
                
                // An empty version has two causes: no ident XML at all, which gets the
                // persistent-idents cache, or XML whose root lacks a Version attribute, which is
                // reported and ignored.
                if (string.IsNullOrEmpty(versionInIdentXml))
                {
                    if (identXmlIsEmpty)
                    {
                        m_VersionSpecificDebugBlockIdentCache = new PersistentIdentsOnlyDebugBlockIdentCache(m_CodeBlock);
                    }
                    else
                    {
                        DebugInformationCommonHelper.PrintInvalidDIVerisonErrorMessage(m_CodeBlock);
                        m_VersionSpecificDebugBlockIdentCache = new IgnoreWrongIdentXmlVersion();
                    }
                }
                else
                {
                    // The factory yields null for a version string it does not know, which is then
                    // handled like a missing version.
                    m_VersionSpecificDebugBlockIdentCache = DebugInformationFactory.GetDebugBlockIdentCacheFromVersionString(versionInIdentXml, m_CodeBlock);
                    if (m_VersionSpecificDebugBlockIdentCache == null)
                    {
                        DebugInformationCommonHelper.PrintInvalidDIVerisonErrorMessage(m_CodeBlock);
                        m_VersionSpecificDebugBlockIdentCache = new IgnoreWrongIdentXmlVersion();
                    }
                }               
            }

            // Keeps the field non-null so the delegating members never dereference null.
            if (m_VersionSpecificDebugBlockIdentCache == null)
                m_VersionSpecificDebugBlockIdentCache = new DebugBlockIdentCacheNoOneRegistered();
        }

        private bool IsConnectedToLockedKHPBlock()
        {
            bool res = false;
            if (m_CodeBlock != null)
            {
                res = DebugBlockSupplierFacadeBase.IsConnectedToLockedKHPBlock(m_CodeBlock);
            }
            return res;
        }

        /// <summary>
        /// Returns null when the block has no debug block information; the supplier obtained from
        /// it is used without a null check.
        /// </summary>
        private string GetIdentsXmlFromDebugBlockSupplier()
        {
            string xml = null;

            if (m_CodeBlock != null)
            {
                if (m_CodeBlock.DebugBlockInformation != null)
                {
                    IDebugBlockSupplier debugBlockSupplier = m_CodeBlock.DebugBlockInformation.GetDebugBlockSupplier();
                    xml = debugBlockSupplier.GetIdentXml();
                }                
            }
            return xml;
        }

        #region Private helper methods

        /// <summary>
        /// The version string is read from the ident xml.
        /// </summary>
        /// <returns></returns>
        private string GetXmlVersion(out bool identXmlIsEmpty)
        {
            string versionInIdentXml = String.Empty;
            string xmlOfIdentManager = GetIdentsXmlFromDebugBlockSupplier();
            identXmlIsEmpty = String.IsNullOrEmpty(xmlOfIdentManager);

            if (!String.IsNullOrEmpty(xmlOfIdentManager))
            {
                using (StringReader reader = new StringReader(xmlOfIdentManager))
                {
                    using (XmlTextReader xtr = SecureXmlTextReader.Create(reader))
                    {
                        // Positions on the root element so the Version attribute read is the
                        // root's; GetAttribute gives null when the attribute is absent, which ends
                        // as an empty string.
                        xtr.MoveToContent();
                        string versionInXML = xtr.GetAttribute("Version");
                        if (!String.IsNullOrEmpty(versionInXML))
                        {
                            versionInIdentXml = versionInXML;
                        }
                        else
                        {
                            versionInIdentXml = String.Empty;
                        }
                    }
                }
            }

            return versionInIdentXml;
        }

        #endregion

        private bool CheckIfSomeOneRegistered()
        {
            // True only while an inner cookie is held; an inner cache whose Register returned
            // null, such as IgnoreWrongIdentXmlVersion, counts as nobody registered.
            return m_DebugBlockIdentCacheCookie != null;
        }

        #region IDebugBlockIdentCacheInternal Members

        public IIdent GetIdentFromRefId(int refId)
        {
            return m_VersionSpecificDebugBlockIdentCache.GetIdentFromRefId(refId);
        }

        public int GetRefIdForIdent(IIdent ident)
        {
            return m_VersionSpecificDebugBlockIdentCache.GetRefIdForIdent(ident);
        }

        public string IdentXml
        {
            get
            {
                // Answers empty for a locked KHP block with no inner registration without touching
                // the inner cache, which in that state may still be the throwing one.
                if(!CheckIfSomeOneRegistered() && IsConnectedToLockedKHPBlock())
                {
                    // KHP-Blöcke haben keinen SB-Ident-Xml-String
                    return String.Empty;
                }

                return m_VersionSpecificDebugBlockIdentCache.IdentXml;
            }

            set
            {
                m_VersionSpecificDebugBlockIdentCache.IdentXml = value;
            }
        }

        public void Reset()
        {
            // The inner Reset runs first, so Reset on a facade still in the NoOneRegistered state
            // throws InvalidOperationException before any field changes.
            m_VersionSpecificDebugBlockIdentCache.Reset();
            // Dropping the provider forgets all cookies handed out so far; returning one
            // afterwards yields false.
            m_CookieProvider = null;
            if (m_DebugBlockIdentCacheCookie != null)
                m_DebugBlockIdentCacheCookie.Unregister();
            m_DebugBlockIdentCacheCookie = null;
            m_VersionSpecificDebugBlockIdentCache = new DebugBlockIdentCacheNoOneRegistered();
        }

        public IDebugBlockIdentCacheCookie Register()
        {
            // A new inner cache is chosen only when no facade cookie is out; further registrations
            // share the existing inner registration.
            if (m_CookieProvider == null || m_CookieProvider.Count == 0)
            {
                CreateVersionSpecificDebugBlockIdentCache();
                // The inner cookie may be null, as with IgnoreWrongIdentXmlVersion.
                m_DebugBlockIdentCacheCookie = m_VersionSpecificDebugBlockIdentCache.Register();
                // The provider is bound to the facade, so cookies given to callers are checked
                // against the facade, not the inner cache.
                m_CookieProvider = new DebugBlockIdentCacheCookieProvider(this);
            }
            return m_CookieProvider.GetNewCookie();
        }

        public bool Unregister(IDebugBlockIdentCacheCookie cookie)
        {
            bool ret = false;
            // Without an active provider nothing is returned and false comes back, whatever cookie
            // is passed.
            if (m_CookieProvider != null)
            {
                ret = m_CookieProvider.ReturnCookie(cookie);
                if (m_CookieProvider.Count == 0)
                {
                    // After the last cookie the inner registration is released, but the inner
                    // cache itself stays in place until the next Register or Reset.
                    m_CookieProvider = null;
                    if (m_DebugBlockIdentCacheCookie != null)
                    {
                        m_DebugBlockIdentCacheCookie.Unregister();
                        m_DebugBlockIdentCacheCookie = null;
                    }
                }
            }
            return ret;
        }

        #endregion

        private readonly ICodeBlock m_CodeBlock;
        private IDebugBlockIdentCache m_VersionSpecificDebugBlockIdentCache;
        private DebugBlockIdentCacheCookieProvider m_CookieProvider = null;
        /// <summary>
        /// The single registration the facade holds on the inner cache on behalf of all its own
        /// cookies.
        /// </summary>
        private IDebugBlockIdentCacheCookie m_DebugBlockIdentCacheCookie = null;        
    }
}
