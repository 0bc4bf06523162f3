/*
 * Brackets a language switch on an identifier manager. InitForLanguageSwitch refreshes the LStack
 * maximum, checks identifiers, runs pre-compile procedures and suspends user LStack accounting,
 * and Dispose reverses this by resetting the LStack, running post-compile procedures, resuming
 * accounting and purging.
 */
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;

namespace Siemens.Welrator.Lang.FLDiagram
{
    internal sealed class LStackLanguageSwitchContextHandler : IDisposable
    {
        IIdentManager m_IdentManager;

        public LStackLanguageSwitchContextHandler(IIdentManager identManager)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException(nameof(identManager));
            }

            m_IdentManager = identManager;
        }

        public void InitForLanguageSwitch()
        {
            if (m_IdentManager == null)
            {
                throw new ObjectDisposedException(nameof(LStackLanguageSwitchContextHandler), "m_IdentManager is null");
            }

            m_IdentManager.RefreshMaxLStack();

            m_IdentManager.CheckIdents();

            m_IdentManager.RefreshMaxLStack();
            m_IdentManager.DoPreCompileProcedures();
            m_IdentManager.SuspendLStackAccountingForUser();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does work, and with no finalizer the false branch is never taken
        /// from within this class.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_IdentManager != null)
                {
                    m_IdentManager.LStackReset(false);

                    m_IdentManager.DoPostCompileProcedures();
                    m_IdentManager.ResumeLStackAccountingForUser();

                    m_IdentManager.Purge();
                    // Clearing the reference turns a second Dispose into a no-op and makes a later
                    // InitForLanguageSwitch throw ObjectDisposedException.
                    m_IdentManager = null;
                }
            }
        }
    }
}
