/*
 * Caches ident manager registrations per target, storing the cache on a target core object through
 * CompileMakeContextInjection so lookups under that target can find it. CreateContext must be
 * called on the target first. A nested call while a context exists returns a no-op disposable, so
 * only the outermost scope's Dispose ends the caching. GetIdentManager and TryGetIdentManager map
 * a core object to its target, find the context and return the ident manager for the requested
 * register mode; they register on first use and reuse the cookie afterwards. Dispose releases
 * every cached cookie and then removes the stored context.
 */
using System;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.PortableEntities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.IdentManager
{
    public sealed class IdentManagerCacheContext
        : IIdentManagerCacheContext
    {
        /// <summary>
        /// Throws on a null target. Example: an outer call returns a new context and an inner call
        /// returns OnDispose.DoNothing(); disposing the inner result leaves the registrations
        /// cached until the outer one is disposed.
        /// </summary>
        public static IDisposable CreateContext(ICoreObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            var existingContext = GetContext(target);
            if (existingContext != null)
            {
                return OnDispose.DoNothing();
            }

            return new IdentManagerCacheContext(target);
        }

        /// <summary>
        /// Returns the context stored on target; CreateContext and TryGetIdentManager treat a null
        /// result as no context.
        /// </summary>
        public static IIdentManagerCacheContext GetContext(ICoreObject target)
        {
            return CompileMakeContextInjection.RetrieveContext<IIdentManagerCacheContext>(target);
        }


        public static Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal TryGetIdentManager(ICoreObject coreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode registerMode)
        {
            // The lookup uses coreObject.GetTarget(), so the context must have been created on
            // that target rather than on coreObject itself.
            var coreObjectTarget = coreObject.GetTarget();
            var context = GetContext(coreObjectTarget);
            // Null when no context exists for the target.
            return context?.GetIdentManagerForCoreObject(coreObject, registerMode);
        }


        public static Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal GetIdentManager(ICoreObject coreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode registerMode)
        {
            var idManager = TryGetIdentManager(coreObject, registerMode);
            if (idManager != null)
            {
                return idManager;
            }

            // Reached whenever TryGetIdentManager yields null, for example when CreateContext was
            // not called on the target.
            throw new InvalidOperationException("An IdentManagerCacheMakeContext must be created before.");
        }



        /// <summary>
        /// One cookie cache per register mode, keyed by core object, so the same core object can
        /// hold a separate registration in each mode.
        /// </summary>
        private readonly PEDictionary<ICoreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie> m_EventingEnabledIdentManagerCookies = new PEDictionary<ICoreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie>();
        private readonly PEDictionary<ICoreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie> m_EventingNotAffectedIdentManagerCookies = new PEDictionary<ICoreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie>();
        private readonly PEDictionary<ICoreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie> m_NoEventingIdentManagerCookies = new PEDictionary<ICoreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie>();
        private readonly PEDictionary<ICoreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie> m_ReaderModeIdentManagerCookies = new PEDictionary<ICoreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie>();
        /// <summary>
        /// Returned by StoreContext and disposed in Dispose to undo that storage; null once
        /// disposed.
        /// </summary>
        private IDisposable m_ContextInjectionRemover;

        private IdentManagerCacheContext(ICoreObject target)
        {
            // Construction stores the context at once, so GetContext sees it before CreateContext
            // returns.
            m_ContextInjectionRemover = CompileMakeContextInjection.StoreContext<IIdentManagerCacheContext>(target, this, false);
        }

        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal GetIdentManagerForCoreObject(ICoreObject coreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode registerMode)
        {
            // Each supported mode maps to its own dictionary; any other value throws
            // ArgumentException.
            switch (registerMode)
            {
                case Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.EventingEnabled:
                    return GetEventingEnabledIdentManagerForCoreObject(coreObject);

                case Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.EventingNotAffected:
                    return GetEventingNotAffectedIdentManagerForCoreObject(coreObject);

                case Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.NoEventing:
                    return GetNoEventingIdentManagerForCoreObject(coreObject);

                case Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ReadStoredData:
                    return GetReadStoredDataIdentManagerForCoreObject(coreObject);

                default:
                    throw new ArgumentException("Not supported registerMode provider.", nameof(registerMode));
            }
        }

        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal GetEventingEnabledIdentManagerForCoreObject(ICoreObject coreObject)
        {
            return GetIdentManagerForCoreObject(coreObject,
                                                m_EventingEnabledIdentManagerCookies,
                                                Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.EventingEnabled);
        }

        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal GetEventingNotAffectedIdentManagerForCoreObject(ICoreObject coreObject)
        {
            return GetIdentManagerForCoreObject(coreObject,
                                                m_EventingNotAffectedIdentManagerCookies,
                                                Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.EventingNotAffected);
        }

        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal GetNoEventingIdentManagerForCoreObject(ICoreObject coreObject)
        {
            return GetIdentManagerForCoreObject(coreObject,
                                                m_NoEventingIdentManagerCookies,
                                                Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.NoEventing);
        }

        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal GetReadStoredDataIdentManagerForCoreObject(ICoreObject coreObject)
        {
            return GetIdentManagerForCoreObject(coreObject,
                                                m_ReaderModeIdentManagerCookies,
                                                Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ReadStoredData);
        }

        /// <summary>
        /// The first request for a core object in a given mode registers with the ident manager
        /// from IdentManagerUtilities and caches the cookie. Later requests reuse that cookie, so
        /// each pair is registered once per context. If Register throws, nothing is cached. The
        /// result is the cookie's IdentManager cast to IIdentManagerExternal.
        /// </summary>
        private static Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal GetIdentManagerForCoreObject(ICoreObject coreObject,
                                                                                                                                 PEDictionary<ICoreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie> cookiesDictionary,
                                                                                                                                 Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode registerMode)
        {
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie cookie;
            if (!cookiesDictionary.TryGetValue(coreObject, out cookie))
            {
                cookie = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IBaseIdentManager)IdentManagerUtilities.GetIdentManager(coreObject)).Register(registerMode);
                cookiesDictionary.Add(coreObject, cookie);
            }
            return (Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal)cookie.IdentManager;
        }


        /// <summary>
        /// Cookies are released before the stored context is removed; the remover is then cleared,
        /// so a repeated call finds empty dictionaries and nothing left to remove.
        /// </summary>
        public void Dispose()
        {
            UnregisterFromAllIdentmanagersAndClearCaches();
            m_ContextInjectionRemover?.Dispose();
            m_ContextInjectionRemover = null;
        }

        private void UnregisterFromAllIdentmanagersAndClearCaches()
        {
            UnregisterCookiesAndClearDictionary(m_NoEventingIdentManagerCookies);
            UnregisterCookiesAndClearDictionary(m_EventingEnabledIdentManagerCookies);
            UnregisterCookiesAndClearDictionary(m_EventingNotAffectedIdentManagerCookies);
            UnregisterCookiesAndClearDictionary(m_ReaderModeIdentManagerCookies);
        }

        /// <summary>
        /// Each cookie is disposed as IDisposable before the dictionary is cleared, so later
        /// requests in the same mode register anew.
        /// </summary>
        private static void UnregisterCookiesAndClearDictionary(PEDictionary<ICoreObject, Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie> cookiesDictionary)
        {
            foreach (var cookie in cookiesDictionary.Values)
            {
                ((IDisposable)cookie).Dispose();
            }
            cookiesDictionary.Clear();
        }
    }
}
