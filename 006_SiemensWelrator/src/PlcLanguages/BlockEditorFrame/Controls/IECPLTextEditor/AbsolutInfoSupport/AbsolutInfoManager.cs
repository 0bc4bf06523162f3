/*
 * Attaches an AbsolutInfoOverlay to an IECPLTextEditor and clears the editor's gaps whenever the
 * view logic's tree changes. The constructor subscribes to TreeChanging, and each change calls
 * Reset. Reset runs the "Application.TextEditor.Gaps" command with "Gaps.DeleteAll" against the
 * dispatcher's command target. Init has to run before UpdateOverlayBounds does anything, because
 * it creates the overlay and registers both it and its details overlay as post-draws. Dispose
 * unsubscribes from TreeChanging, removes both overlays and disposes the overlay.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.AbsolutInfoSupport
{
    public class AbsolutInfoManager : IDisposable
    {
        #region Fields

        private readonly IECPLTextEditor m_TextEditor;
        private AbsolutInfoOverlay m_AbsolutInfoOverlay;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// A null editor is accepted, and then every member of this class does nothing.
        /// </summary>
        public AbsolutInfoManager(IECPLTextEditor textEditor)
        {
            m_TextEditor = textEditor;

            // If ViewLogic is null at this point, no handler is attached, so later tree changes
            // never call Reset.
            if (m_TextEditor != null && m_TextEditor.ViewLogic != null)
            {
                m_TextEditor.ViewLogic.TreeChanging += ViewLogic_TreeChanging;
            }
        }

        #endregion

        #region Methods

        private void ViewLogic_TreeChanging(Object sender, PLIChangingEventArgs e)
        {
            Reset();
        }

        public void Init()
        {
            if (m_TextEditor != null)
            {
                m_AbsolutInfoOverlay = new AbsolutInfoOverlay(m_TextEditor);
                m_AbsolutInfoOverlay.Init(2);
                m_TextEditor.OverlayManager.AddPostDraws(m_AbsolutInfoOverlay);

                m_TextEditor.OverlayManager.AddPostDraws(m_AbsolutInfoOverlay.DetailsOverlay);
            }
        }

        public void UpdateOverlayBounds()
        {
            if (m_AbsolutInfoOverlay != null)
            {
                m_AbsolutInfoOverlay.UpdateOverlayBounds();
                m_TextEditor.HandleResizeMode(false);
            }
        }

        public void Reset()
        {
            // Reset returns without action when there is no editor, no view logic or no tree.
            if (m_TextEditor != null && m_TextEditor.ViewLogic != null && m_TextEditor.ViewLogic.PLTree != null)
            {
                var command = m_TextEditor.CommandProcessor.CreateCommand("Application.TextEditor.Gaps");
                command.Arguments = new NameObjectCollection { { "Application.TextEditor.Gaps", "Gaps.DeleteAll" } };
                command.CommandTarget = m_TextEditor.CmdDispatcher.CommandTarget;
                m_TextEditor.CommandProcessor.Execute(command);
            }
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (m_TextEditor != null)
                {
                    if (m_TextEditor.ViewLogic != null)
                    {
                        // Unsubscribing drops the reference that the view logic's event holds to
                        // this manager.
                        m_TextEditor.ViewLogic.TreeChanging -= ViewLogic_TreeChanging;
                    }

                    if (m_AbsolutInfoOverlay != null)
                    {
                        // The overlays are removed from the manager before the overlay is
                        // disposed, so the manager no longer holds a disposed overlay.
                        m_TextEditor.OverlayManager.RemoveOverlay(m_AbsolutInfoOverlay.DetailsOverlay);
                        m_TextEditor.OverlayManager.RemoveOverlay(m_AbsolutInfoOverlay);

                        m_AbsolutInfoOverlay.Dispose();
                        // Clearing the field makes a second Dispose skip this block and turns
                        // UpdateOverlayBounds into a no-op.
                        m_AbsolutInfoOverlay = null;
                    }
                }
            }
        }

        #endregion
    }
}
