/*
 * Links a source editor and a target editor for side-by-side comparison. SynchronizeCompareEditors
 * reads the block editor logic and the view at index 1 from each editor and hands them to a
 * synchronizer from the abstract CreateSynchronizer factory. It then registers that synchronizer
 * under the first editor frame of the source editor's frame group. Recheck finds the synchronizer
 * through the same frame and re-checks it. Closing that frame removes and disposes its
 * synchronizer, and Dispose releases every synchronizer still registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// CompareEditorSynchronizerBase, STL and BRIVOBEX compare editor synchronizer inherit from this class
    /// </summary>
    public abstract class CompareEditorSynchronizerBase : ICompareEditorSynchronizer, IDisposable
    {
        #region Construction and Destruction

        protected CompareEditorSynchronizerBase() { }

        /// <summary>
        /// IDisposable.Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Derived classes can override this. Only the managed path (disposing true) runs, and it
        /// disposes the manager together with every synchronizer it still holds.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                m_CompareSyncManager.Dispose();
        }

        #endregion

        /// <summary>
        /// Each compare call makes one new instance. The manager then owns it and disposes it when
        /// its frame closes or when this object is disposed.
        /// </summary>
        public abstract ICompareSync CreateSynchronizer();

        #region ICompareEditorSynchronizer Members

        void ICompareEditorSynchronizer.SynchronizeCompareEditors(IEditor sourceEditor, IEditor targetEditor)
        {
            // This frame is the lookup key for the synchronizer, and Recheck resolves it the same
            // way, so both calls must reach the same frame.
            var currentOfflineEditorFrame = sourceEditor.FrameGroup.GetFrames<IEditorFrame>().First();
            // The hierarchy caption of the target's view frame at index 1 is bound only when the
            // target editor comes from the online project.
            if (currentOfflineEditorFrame != null && targetEditor.CoreObjectOrigin == CoreObjectOrigin.OnlineProject)
            {
                var buildInEditorStateService = (IEditorStateService)currentOfflineEditorFrame.GetService(typeof(IEditorStateService));
                buildInEditorStateService.BindHierarchyFrameCaption(targetEditor.ViewFrames[1]);
            }

            var lhsBlockEditorLogicBase = sourceEditor.GetLanguageService<BlockEditorLogicBase>();
            var lhsView = sourceEditor.ViewFrames[1].View;
            var rhsBlockEditorLogicBase = targetEditor.GetLanguageService<BlockEditorLogicBase>();
            var rhsView = targetEditor.ViewFrames[1].View;

            var compareSync = CreateSynchronizer();
            compareSync.Initialize(lhsBlockEditorLogicBase, lhsView, rhsBlockEditorLogicBase, rhsView);

            // Add throws ArgumentNullException when the frame is null, so nothing gets registered
            // for a source editor that has no editor frame.
            m_CompareSyncManager.Add(currentOfflineEditorFrame, compareSync);
        }

        void ICompareEditorSynchronizer.Recheck(IEditor sourceEditor, IEditor targetEditor)
        {
            var currentOfflineEditorFrame = sourceEditor.FrameGroup.GetFrames<IEditorFrame>().First();
            // If no synchronizer is registered for this frame, the lookup finds nothing and the
            // call does nothing.
            if (currentOfflineEditorFrame != null)
                m_CompareSyncManager.RecheckBlock(currentOfflineEditorFrame);
        }

        #endregion

        /// <summary>
        /// Holds one synchronizer per editor frame and ties its lifetime to that frame's Closing
        /// event.
        /// </summary>
        private class CompareSyncManager : IDisposable
        {
            #region IDisposable Members

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    foreach (var cs in m_CompareSyncs.Values)
                    {
                        cs.Dispose();
                    }

                    m_CompareSyncs.Clear();
                }
            }

            #endregion

            public void Add(IEditorFrame editorFrame, ICompareSync compareSync)
            {
                if (editorFrame == null)
                    throw new ArgumentNullException("editorFrame");
                if (compareSync == null)
                    throw new ArgumentNullException("compareSync");

                // The handler is attached before the entry is stored, so closing the frame later
                // finds the entry and disposes it.
                editorFrame.Closing += EditorFrame_Closing;

                m_CompareSyncs.Add(editorFrame, compareSync);
            }

            public void RecheckBlock(IEditorFrame editorFrame)
            {
                if (editorFrame == null)
                    throw new ArgumentNullException("editorFrame");

                ICompareSync cs;
                if (m_CompareSyncs.TryGetValue(editorFrame, out cs))
                    cs.RecheckBlock();
            }

            private void EditorFrame_Closing(object sender, System.ComponentModel.CancelEventArgs e)
            {
                var editorFrame = (IEditorFrame) sender;
                // Detaching here means one Add is matched by one Closing cleanup. The entry is
                // removed before Dispose, so the map never keeps a disposed synchronizer.
                editorFrame.Closing -= EditorFrame_Closing;

                ICompareSync cs;
                if (m_CompareSyncs.TryGetValue(editorFrame, out cs))
                {
                    m_CompareSyncs.Remove(editorFrame);
                    cs.Dispose();
                }
            }

            private readonly IDictionary<IEditorFrame, ICompareSync> m_CompareSyncs = new PEDictionary<IEditorFrame, ICompareSync>();
        }

        private readonly CompareSyncManager m_CompareSyncManager = new CompareSyncManager();
    }
}
