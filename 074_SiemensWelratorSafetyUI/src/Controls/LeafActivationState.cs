/*
 * Decides whether a leaf is enabled by combining four flags, fixed in the constructor, with the
 * editor's current state and mode. Each restricting condition (Umac read-only, fast commissioning,
 * reference project) disables the leaf only when that condition is active and the matching flag is
 * false. Online states also need the leaf's online flag and the caller's permission to modify
 * online data.
 */
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI.Controls
{
    internal class LeafActivationState
    {
        private readonly bool m_ActiveInOnline;
        private readonly bool m_ActiveInCaseOfUmacReadOnly;
        private readonly bool m_ActiveInCaseOfFastCommissioning;
        private readonly bool m_ActiveInCaseOfReferenceProject;


        public LeafActivationState(bool activeInOnline, bool activeInCaseOfUmacReadOnly,
            bool activeInCaseOfFastCommissioning, bool activeInCaseOfReferenceProject)
        {
            m_ActiveInOnline = activeInOnline;
            m_ActiveInCaseOfUmacReadOnly = activeInCaseOfUmacReadOnly;
            m_ActiveInCaseOfFastCommissioning = activeInCaseOfFastCommissioning;
            m_ActiveInCaseOfReferenceProject = activeInCaseOfReferenceProject;
        }


        public bool IsEnabled(EditorState editorState, bool isUmacReadOnlyActive, bool isFastCommissioningActive, 
            FailsafeEditorMode editorMode, bool canModifyOnlineData = true)
        {
            // For example, with isUmacReadOnlyActive true and m_ActiveInCaseOfUmacReadOnly false,
            // umacEnabled is false, so the leaf is disabled in every editor state.
            var umacEnabled = !isUmacReadOnlyActive || m_ActiveInCaseOfUmacReadOnly;
            var modeEnabled = !isFastCommissioningActive || m_ActiveInCaseOfFastCommissioning;
            var referenceModeEnabled = editorMode != FailsafeEditorMode.ReferenceProject || m_ActiveInCaseOfReferenceProject;

            var enabledForCurrentProjectFilter = umacEnabled && modeEnabled && referenceModeEnabled; 
            var enabledForCurrentOnlineFilter = canModifyOnlineData && m_ActiveInOnline; 

            switch (editorState)
            {
                // Offline ignores the online filter, so canModifyOnlineData and m_ActiveInOnline
                // have no effect here.
                case EditorState.Offline:
                    return enabledForCurrentProjectFilter;
                case EditorState.Online:
                case EditorState.GlobalSafetyOfflineOnlineData:
                    return enabledForCurrentOnlineFilter && enabledForCurrentProjectFilter;
                // Any EditorState other than the three handled ones throws rather than returning a
                // default.
                default:
                    throw new System.ArgumentException("The given editorstate is unknown.");
            }
        }
    }
}
