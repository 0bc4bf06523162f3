/*
 * Serves restricted-symbol providers from a session that is opened lazily while the component is
 * attached and closed on detach. Both creation methods read the session's factory through Factory,
 * so the first call after attaching opens the session with the working context.
 */
using Siemens.Welrator.Lang.Infrastructure.DI.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.Platform.DOL.LanguageSupport
{
    /// <summary>
    /// <see cref="RestrictedSymbolsProviderFactoryDlc"/> implements the <see cref="IRestrictedSymbolsProviderFactory"/> interface.
    /// It is used to create instances of <see cref="IRestrictedSymbolsProvider"/> that are used to support working with language documents in TIA.
    /// </summary>
    internal class RestrictedSymbolsProviderFactoryDlc : DlcBase, IRestrictedSymbolsProviderFactory
    {
        
        /// <summary>
        /// Session shared by every provider created until detach; it is null before first use and
        /// after PreDetach.
        /// </summary>
        private IRestrictedSymbolsProviderFactorySession m_Session;

        private IRestrictedSymbolsProviderFactory Factory
        {
            get { return FactorySession.RestrictedSymbolsProviderFactory; }
        }

        private IRestrictedSymbolsProviderFactorySession FactorySession
        {
            get
            {
                // A session is opened only while attached; later calls reuse the same session
                // until detach.
                if (IsAttached && m_Session == null)
                {
                    var bootstrap = new RestrictedSymbolsProviderFactoryBootstrap();
                    m_Session = bootstrap.CreateSession(WorkingContext);
                }

                return m_Session;
            }
        }

        IRestrictedSymbolsProvider IRestrictedSymbolsProviderFactory.CreateInstance()
        {
            return Factory.CreateInstance();
        }

        IRestrictedSymbolsProvider IRestrictedSymbolsProviderFactory.CreateScopedInstance(IRestrictedSymbolsScope scope)
        {
            return Factory.CreateScopedInstance(scope);
        }
        
        /// <inheritdoc />
        protected override void PreDetach()
        {
            // The session is closed before the reference is dropped, so the next request while
            // attached opens a new one.
            m_Session?.Close();
            m_Session = null;
            base.PreDetach();
        }
    }
}
