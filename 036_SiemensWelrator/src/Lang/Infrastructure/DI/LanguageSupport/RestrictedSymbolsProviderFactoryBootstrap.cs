/*
 * Hands out restricted-symbol providers for a working context through a session that is also the
 * factory. On the first provider request, the session loads the keyword-provider DLC through the
 * working context's DLC manager and caches it. Each provider it creates holds that data provider
 * and one scope, either the global scope or a given one, and forwards every symbol check with that
 * scope. Close clears both the working context and the cache, so any later create call throws
 * ObjectDisposedException. Providers created before Close keep the data provider they were given.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Blocks.Documents.DOL;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;

namespace Siemens.Welrator.Lang.Infrastructure.DI.LanguageSupport
{
    /// <summary>
    /// Opens the sessions of the restricted-symbols provider factory of a working context: its
    /// providers decide through the keyword provider of the working context, for the whole
    /// language (global scope) or for a scope given.
    /// </summary>
    internal class RestrictedSymbolsProviderFactoryBootstrap
    {
        /// <summary>The DLC that knows the restricted symbols (keywords) of the languages.</summary>
        private const string KeywordProviderDlcId = "Lang.Symbols.DOL.LanguageSupport.KeywordProviderDlc";

        public IRestrictedSymbolsProviderFactorySession CreateSession(IWorkingContext workingContext)
        {
            return new Session(workingContext ?? throw new ArgumentNullException(nameof(workingContext)));
        }

        private sealed class Session : IRestrictedSymbolsProviderFactorySession, IRestrictedSymbolsProviderFactory
        {
            private IWorkingContext m_WorkingContext;
            private IRestrictedSymbolsDataProvider m_DataProvider;

            public Session(IWorkingContext workingContext)
            {
                m_WorkingContext = workingContext;
            }

            /// <summary>Loaded on first use; after Close the session serves no more providers.</summary>
            private IRestrictedSymbolsDataProvider DataProvider
            {
                get
                {
                    // Close nulls the working context, so this check is what makes every create
                    // call after Close throw.
                    if (m_WorkingContext == null)
                    {
                        throw new ObjectDisposedException(nameof(RestrictedSymbolsProviderFactoryBootstrap));
                    }
                    // The DLC is loaded once and reused by every later provider; the cast throws
                    // if the loaded DLC does not implement the data-provider interface.
                    return m_DataProvider ?? (m_DataProvider = (IRestrictedSymbolsDataProvider)m_WorkingContext.DlcManager.Load(KeywordProviderDlcId));
                }
            }

            /// <summary>
            /// Returning the session itself means providers from this factory share the session's
            /// cached data provider and its closed state.
            /// </summary>
            public IRestrictedSymbolsProviderFactory RestrictedSymbolsProviderFactory => this;

            public IRestrictedSymbolsProvider CreateInstance()
            {
                return new Provider(DataProvider, RestrictedSymbolsGlobalScope.Instance);
            }

            public IRestrictedSymbolsProvider CreateScopedInstance(IRestrictedSymbolsScope scope)
            {
                // Arguments are evaluated left to right, so the DLC is loaded, or
                // ObjectDisposedException thrown, before a null scope is rejected.
                return new Provider(DataProvider, scope ?? throw new ArgumentNullException(nameof(scope)));
            }

            public void Close()
            {
                m_DataProvider = null;
                m_WorkingContext = null;
            }
        }

        private sealed class Provider : IRestrictedSymbolsProvider
        {
            private readonly IRestrictedSymbolsDataProvider m_DataProvider;
            private readonly IRestrictedSymbolsScope m_Scope;

            public Provider(IRestrictedSymbolsDataProvider dataProvider, IRestrictedSymbolsScope scope)
            {
                m_DataProvider = dataProvider;
                m_Scope = scope;
            }

            public bool IsRestrictedSymbol(string symbol)
            {
                // The scope fixed at construction goes with every query.
                return m_DataProvider.IsRestrictedSymbol(symbol, m_Scope);
            }
        }
    }
}
