/*
 * Persists auto-completion session info in the view session state under
 * SessionReason.AutoCompletion, and optionally also through window settings. Load reads the state,
 * creates a fresh info object if none is found while settings exist, then lets the settings fill
 * it in. Store hands the info to both targets.
 */
using System;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public sealed class ViewSessionStateAutoCompletionSessionInfoPersistence : IAutoCompletionSessionInfoPersistence
    {
        public ViewSessionStateAutoCompletionSessionInfoPersistence(IViewSessionState sessionState, IAutoCompletionWindowSettings settings = null)
        {
            if (sessionState == null)
            {
                throw new ArgumentNullException("sessionState");
            }

            m_SessionState = sessionState;
            m_AutoCompletionWindowSettings = settings;
        }

        AutoCompletionSessionInfo IAutoCompletionSessionInfoPersistence.Load()
        {
            // The as-cast yields null when the stored object is missing or of another type.
            var sessionInfo = m_SessionState?.GetSession(SessionReason.AutoCompletion) as AutoCompletionSessionInfo;
            if (sessionInfo == null && m_AutoCompletionWindowSettings != null)
            {
                sessionInfo = new AutoCompletionSessionInfo();
            }
            
            // Without settings, a null is returned, and AutoCompletionState then replaces it with
            // a fresh instance.
            m_AutoCompletionWindowSettings?.LoadSettings(sessionInfo);
            return sessionInfo;
        }

        void IAutoCompletionSessionInfoPersistence.Store(AutoCompletionSessionInfo sessionInfo)
        {
            // Writes through RestoreSession with the same reason that Load reads, so the next Load
            // sees this info.
            m_SessionState?.RestoreSession(sessionInfo, SessionReason.AutoCompletion);
            m_AutoCompletionWindowSettings?.StoreSettings(sessionInfo);
        }

        readonly IViewSessionState m_SessionState;
        readonly IAutoCompletionWindowSettings m_AutoCompletionWindowSettings;
    }
}
