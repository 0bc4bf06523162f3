using System;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SessionState {

    /// <summary>
    /// Provides logic to access EditorSessionState for block editor.
    /// </summary>
    internal class BlockEditorSessionState : IEditorSessionState {
        private readonly IBlockEditorControlBase m_BlockEditorControl;

        /// <summary>
        /// Initializes a new instance of the class <see cref="BlockEditorSessionState"/>.
        /// </summary>
        /// <param name="blockEditorControl">A block editor control instance.</param>
        public BlockEditorSessionState(IBlockEditorControlBase blockEditorControl) {
            if (null == blockEditorControl) {
                throw new ArgumentNullException("blockEditorControl");
            }

            m_BlockEditorControl = blockEditorControl;
        }

        #region IEditorSessionState Members

        /// <summary>
        /// State is produced only for ChangeEditor. Every other reason returns null, so nothing is
        /// restored for it.
        /// </summary>
        public object GetState(EditorSessionReason reason) {
            if (reason == EditorSessionReason.ChangeEditor) {
                var blockEditorBaseSessionState = new BlockEditorControlBase.BlockEditorBaseSessionState();
                // The completion service is optional; when it is missing, IntellisenseSessionState
                // stays unset.
                if (this.m_BlockEditorControl.LanguageServiceContainer.GetLanguageService(typeof(IIntellisenseSupport)) is IViewSessionState intellisenseSessionStateService) {
                    blockEditorBaseSessionState.IntellisenseSessionState =
                        intellisenseSessionStateService.GetSession(SessionReason.ChangeEditor);
                }

                // Scaling is captured whether or not the completion service exists.
                blockEditorBaseSessionState.Scaling = this.m_BlockEditorControl.ScaleManager.GetScaling();

                return blockEditorBaseSessionState;
            }

            return null;
        }

        /// <summary>
        /// Ignored unless the reason is ChangeEditor and the state is the type GetState creates;
        /// null also fails this test.
        /// </summary>
        public void ApplyState(object state, EditorSessionReason reason) {
            if (reason == EditorSessionReason.ChangeEditor &&
                state is BlockEditorControlBase.BlockEditorBaseSessionState blockEditorBaseSessionState) {
                // Completion state is restored before scaling.
                if (this.m_BlockEditorControl.LanguageServiceContainer.GetLanguageService(typeof(IIntellisenseSupport)) is IViewSessionState intellisenseSessionStateService) {
                    intellisenseSessionStateService.RestoreSession(blockEditorBaseSessionState.IntellisenseSessionState,
                        SessionReason.ChangeEditor);
                }

                // the restored session state might be applied, before the ScalingChanged has been triggered
                // which exposes the new zoom level to THE LAD renderer.
                // -> thus PJ 42770, the THE LAD fit to screen width zoom states are lost.
                // setting ScalingRestored to true, will allow the previous restored scaling to be instantly applied
                // on first session init.
                m_BlockEditorControl.BlockEditorLogicBase.ScalingRestored = true;
                // Must follow the ScalingRestored assignment above; the flag has to be set before
                // this call.
                this.m_BlockEditorControl.ScaleManager.SetScaling(blockEditorBaseSessionState.Scaling);
            }
        }

        #endregion
    }
}
