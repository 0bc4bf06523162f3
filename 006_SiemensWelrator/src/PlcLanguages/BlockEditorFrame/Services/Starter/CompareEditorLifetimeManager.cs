/*
 * Ties a source and a target compare editor together for as long as both stay open.
 * RegisterAndAttach first registers and links the pair in the compare editor registry. It then
 * subscribes to the closed event of each editor's main view frame and to the closing event of each
 * editor's working context. When either working context starts closing, the other editor is closed
 * too; when either main view frame closes, the pair is unregistered and unlinked. Each handler
 * removes its group of subscriptions from both editors before acting, so each group fires at most
 * once per attach.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    internal sealed class CompareEditorLifetimeManager
    {
        public CompareEditorLifetimeManager(ICompareEditorRegistry compareEditorRegistry, IEditor sourceEditor, IEditor targetEditor)
        {
            if (compareEditorRegistry == null)
            {
                throw new ArgumentNullException("compareEditorRegistry");
            }
            if (sourceEditor == null)
            {
                throw new ArgumentNullException("sourceEditor");
            }
            if (targetEditor == null)
            {
                throw new ArgumentNullException("targetEditor");
            }
            m_CompareEditorRegistry = compareEditorRegistry;
            m_SourceEditor = sourceEditor;
            m_TargetEditor = targetEditor;
        }

        /// <summary>
        /// Call once per instance, since each call adds another set of handlers. The registry step
        /// comes first so the pair is already linked before any close event can reach the
        /// unregister path.
        /// </summary>
        public void RegisterAndAttach()
        {
            m_CompareEditorRegistry.RegisterAndLinkCompareEditors(m_SourceEditor, m_TargetEditor);

            RegisterViewFrameEvents();
            RegisterWorkingContextEvents();
        }

        private void SourceWorkingContextClosing(object sender, EventArgs e)
        {
            UnregisterWorkingContextEvents();

            m_TargetEditor.Close();
        }

        private void TargetWorkingContextClosing(object sender, EventArgs e)
        {
            UnregisterWorkingContextEvents();

            m_SourceEditor.Close();
        }

        /// <summary>
        /// Both frames share this handler. Because it detaches itself from both frames before
        /// unregistering, the second frame closing does not unregister the pair a second time.
        /// </summary>
        private void MainViewFrameClosed(object sender, EventArgs e)
        {
            UnregisterViewFrameEvents();

            m_CompareEditorRegistry.UnregisterAndUnlinkCompareEditors(m_SourceEditor, m_TargetEditor);
        }

        private void RegisterWorkingContextEvents()
        {
            m_SourceEditor.WorkingContext.WorkingContextClosingEvent += SourceWorkingContextClosing;
            m_TargetEditor.WorkingContext.WorkingContextClosingEvent += TargetWorkingContextClosing;
        }

        private void UnregisterWorkingContextEvents()
        {
            m_SourceEditor.WorkingContext.WorkingContextClosingEvent -= SourceWorkingContextClosing;
            m_TargetEditor.WorkingContext.WorkingContextClosingEvent -= TargetWorkingContextClosing;
        }

        private void RegisterViewFrameEvents()
        {
            m_SourceEditor.MainViewFrame.Closed += MainViewFrameClosed;
            m_TargetEditor.MainViewFrame.Closed += MainViewFrameClosed;
        }

        private void UnregisterViewFrameEvents()
        {
            m_SourceEditor.MainViewFrame.Closed -= MainViewFrameClosed;
            m_TargetEditor.MainViewFrame.Closed -= MainViewFrameClosed;
        }

        private readonly ICompareEditorRegistry m_CompareEditorRegistry;
        private readonly IEditor m_SourceEditor;
        private readonly IEditor m_TargetEditor;
    }
}
