/*
 * Runs the intellisense popup of the PL text editor. Show either refreshes an open edit container
 * or passes the visible text, filter reason and caret location to the wrapper. The wrapper then
 * calls back GetInitialFilterText, which finds the intellisense range, asks the editor to enter
 * intellisense mode, creates the edit container and returns the text it starts filtering with. The
 * container closes through its UninstallContainer event, which detaches it, optionally moves focus
 * and ends intellisense mode in the editor with any chosen solution. Init must run before the
 * first Show, or Show runs it itself.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense
{
    using global::Siemens.Automation.Basics.DataBinding;
    using global::Siemens.Automation.CommonServices.TextEditor;
    using global::Siemens.Automation.CommonServices.TextEditor.PLLogic;
    using static global::Siemens.Automation.CommonServices.TextEditor.SelectionHandling;
    using global::Siemens.Automation.DomainServices.Interfaces.Platform;
    using global::Siemens.Automation.DomainServices.Interfaces.Public.ComplexTypes;
    using global::Siemens.Automation.DomainServices.Interfaces.Types;
    using global::Siemens.Welrator.PlcLanguages.IECPLTextEditor;
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Drawing;
    using global::System.Linq;
    using global::System.Text.RegularExpressions;
    using global::System.Windows.Forms;
    using Keys = global::System.Windows.Forms.Keys;

    public class TEIntellisenseProvider : IPLIIntellisenseProvider, IDisposable
    {
        private bool m_Disposed;
        private readonly IECPLTextEditor m_IECPLTextEditor;
        private TEIntellisenseEditContainer m_IntellisenseEditContainer;
        private TEIntellisenseWrapper m_IntellisenseWrapper;
        /// <summary>
        /// Set when a key press closed the container; it stays set until the editor's KeyPress for
        /// that same key arrives, and Focused reports true in between.
        /// </summary>
        private bool m_IntellisenseClosedBeforeKeyPress;
        /// <summary>
        /// The container's answer to the last key press; when set, the one-shot KeyPress handler
        /// reopens intellisense once the key has reached the editor.
        /// </summary>
        private bool m_RestartNeeded;
        private bool m_SpecialHandlingOfLibraryBlocks;

        public TEIntellisenseProvider(IECPLTextEditor textEditor)
        {
            m_IECPLTextEditor = textEditor;
        }

        public void Init(bool specialHandlingOfLibraryBlocks)
        {
            m_SpecialHandlingOfLibraryBlocks = specialHandlingOfLibraryBlocks;
            // The wrapper keeps GetInitialFilterText as a callback, so calling Init again replaces
            // the wrapper without disposing the earlier one.
            m_IntellisenseWrapper = new TEIntellisenseWrapper(m_IECPLTextEditor, this.GetInitialFilterText);
        }

        public void StopStarting()
        {
            (this.m_IntellisenseWrapper as ITEIntellisenseWrapper)?.StopStarting();
        }

        /// <summary>
        /// With an open container the editor gets focus back before intellisense mode ends;
        /// otherwise focus is left alone. Removing the KeyPress handler is harmless if it was never
        /// added.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing)
                {
                    if (m_IntellisenseEditContainer != null)
                    {
                        Hide(true);
                    }
                    else
                    {
                        Hide(false);
                    }

                    if (m_IntellisenseWrapper != null)
                    {
                        ((IDisposable)m_IntellisenseWrapper).Dispose();
                        m_IntellisenseWrapper = null;
                    }

                    m_IECPLTextEditor.KeyPress -= IECPLTextEditor_KeyPress;
                }

                m_Disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true /*disposing*/);
            GC.SuppressFinalize(this);
        }

        public bool Focused
        {
            get
            {
                // Stays true in the gap between a key closing the popup and the editor handling
                // that key, so the editor still treats intellisense as active.
                return (m_IntellisenseEditContainer != null || m_IntellisenseClosedBeforeKeyPress);
            }
        }

        public void LocationUpdate()
        {
            m_IntellisenseEditContainer?.LocationUpdate();
        }

        public void Show(ChangeRange crTarget, bool viaTimer)
        {
            // A timer start filters by Character and a shortcut start by ShortCut; for example
            // viaTimer false gives GetFilterReason(true), which is ShortCut.
            Show(crTarget, viaTimer, GetFilterReason(!viaTimer));
        }
        public void Hide(bool setFocusToParent)
        {
            // Cleans up the container before the private overload drops the reference, and passes
            // no solution, so intellisense mode ends without inserting text.
            m_IntellisenseEditContainer?.CleanUp();
            Hide(setFocusToParent, null);
        }

        public void BeforeKeyDown(Keys keyCode)
        {
            m_IntellisenseEditContainer?.BeforeKeyDown(keyCode);
        }

        public bool BeforeKeyPress(char keyChar)
        {
            if (m_IntellisenseEditContainer != null)
            {
                // The container may handle this key by raising UninstallContainer, which runs Hide
                // and sets the field to null, so the field is checked again below.
                m_RestartNeeded = m_IntellisenseEditContainer.BeforeKeyPress(keyChar);
                if (m_IntellisenseEditContainer == null)
                {
                    m_IntellisenseClosedBeforeKeyPress = true;
                    // Subscribes a one-shot handler so the restart decision is made only after the
                    // editor has handled the key.
                    m_IECPLTextEditor.KeyPress += IECPLTextEditor_KeyPress;
                }
            }

            // Only Enter reports true, whether or not a container is open.
            return (keyChar == '\r');
        }

        public void ParentLostFocus()
        {
            // A container that is already finishing is left to close itself through its own event.
            if (m_IntellisenseEditContainer != null && !m_IntellisenseEditContainer.IsFinishing)
            {
                Hide(false);
            }
        }

        private void Hide(bool setFocusToParent, string solution)
        {
            // Cleared because after this point no key press is pending on a closed container.
            m_IntellisenseClosedBeforeKeyPress = false;

            if (m_IntellisenseEditContainer != null)
            {
                m_IntellisenseEditContainer.UninstallContainer -= Container_UninstallContainer;
                m_IntellisenseEditContainer = null;
            }

            // Focus goes to the host first and then back to the editor, so the editor gets focus
            // again and receives key events.
            if (setFocusToParent)
            {
                // Focus moving to parent control.
                m_IECPLTextEditor.FindHostElement().Focus();

                // Focus moving back to IECPLEditor so that KeyEvents would be delivered.
                m_IECPLTextEditor.Focus();
            }

            StopIntellisenseMode(solution, null);
        }

        private void StopIntellisenseMode(string finishText, ChangeRange selectedRange)
        {
            if (m_IECPLTextEditor != null)
            {
                m_IECPLTextEditor.EndIntellisenseMode(finishText, selectedRange);
            }
        }

        /// <summary>
        /// Returns false, leaving the out text empty, when there is no range or the editor refuses
        /// intellisense mode. A second range lookup is made when starting the mode disturbed the
        /// outer container; if that lookup finds nothing, the mode just started is ended with the
        /// selection and false is returned.
        /// </summary>
        private bool GetInitialFilterText(bool viaTimer, out string initialFilterText)
        {
            initialFilterText = string.Empty;

            bool startedByShortCut = !viaTimer;
            ChangeRange selectedRange;
            IntellisenseRange intellisenseRange = GetIntellisenseRange(startedByShortCut, out selectedRange);
            if (intellisenseRange == null)
            {
                return false;
            }

            IntellisenseDataExtended data;
            bool success = StartIntellisenseMode(selectedRange, startedByShortCut, out data);
            if (success == false)
            {
                return false;
            }

            if (intellisenseRange.OuterContainerRange != null && intellisenseRange.OuterContainerRange.IsDisturbed)
            {
                // Uses the first range's own StartedByShortCut flag, and selectedRange is replaced
                // by the fresh selection.
                intellisenseRange = GetIntellisenseRange(intellisenseRange.StartedByShortCut, out selectedRange);
            }

            if (intellisenseRange == null)
            {
                this.StopIntellisenseMode(null, selectedRange);
                return false;
            }

            InitIntellisenseEditContainer();
            // Runs after InitIntellisenseEditContainer, because the null-conditional call would
            // otherwise do nothing.
            SetIntellisenseSupport(data);

            initialFilterText = GetInitialText(intellisenseRange);

            return true;
        }

        private IntellisenseRange GetIntellisenseRange(bool startedByShortCut, out ChangeRange selectedRange)
        {
            selectedRange = null;

            // Without a selection range there is nothing to anchor on, so null is returned and
            // selectedRange stays null.
            ChangeRange viewRange = m_IECPLTextEditor.SelectionHandler.SelectionRange;
            if (viewRange == null)
            {
                return null;
            }

            selectedRange = new ChangeRange(viewRange, true);

            if (m_IECPLTextEditor.SelectionHandler.HasSelection)
            {
                // When the selection's End compares greater than its Start, the editor's start and
                // end nodes are swapped, and the selection is read again so the copy matches the
                // new direction.
                if (selectedRange.End.CompareTo(selectedRange.Start) > 0)
                {
                    m_IECPLTextEditor.SelectionHandler.StartSelectionRangeNode = selectedRange.End;
                    m_IECPLTextEditor.SelectionHandler.EndSelectionRangeNode = selectedRange.Start;
                }

                selectedRange = new ChangeRange(m_IECPLTextEditor.SelectionHandler.SelectionRange, true);
            }

            // The PL logic decides from the copied range and the start kind whether intellisense
            // applies here; null means it does not.
            return m_IECPLTextEditor.ViewLogic.PLLogic.GetIntellisenseRange(selectedRange, startedByShortCut);
        }

        private bool StartIntellisenseMode(ChangeRange selectedRange, bool startedByShortCut, out IntellisenseDataExtended data)
        {
            bool success = m_IECPLTextEditor.TryStartIntellisenseMode(selectedRange, startedByShortCut, out data);
            return success;
        }

        private void InitIntellisenseEditContainer()
        {
            if (m_IntellisenseEditContainer == null)
            {
                // The container is subscribed to only once; Hide removes the same handler before
                // dropping the reference.
                m_IntellisenseEditContainer = new TEIntellisenseEditContainer(m_IECPLTextEditor, m_IntellisenseWrapper, m_SpecialHandlingOfLibraryBlocks);
                m_IntellisenseEditContainer.UninstallContainer += Container_UninstallContainer;
            }
        }

        private void SetIntellisenseSupport(IntellisenseDataExtended data)
        {
            m_IntellisenseEditContainer?.SetIntellisenseSupport(data.CompileUnit, data.IntellisenseSearchKind, data.IntellisenseOperandTypes, data.IntellisenseKeywords,
                data.CustomSolutions, data.PreferredType);
        }

        private string GetInitialText(IntellisenseRange intellisenseRange)
        {
            return m_IntellisenseEditContainer != null ? m_IntellisenseEditContainer.GetInitialText(intellisenseRange) : string.Empty;
        }

        private void IECPLTextEditor_KeyPress(object sender, KeyPressEventArgs e)
        {
            m_IntellisenseClosedBeforeKeyPress = false;
            // Unsubscribes at once, so this runs only for the key press that closed the container.
            m_IECPLTextEditor.KeyPress -= IECPLTextEditor_KeyPress;

            if (m_RestartNeeded)
            {
                m_RestartNeeded = false;
                ChangeRange selectedRange;
                GetIntellisenseRange(true, out selectedRange);
                // Passes viaTimer true, so the wrapper's last argument is false, yet the filter
                // reason is forced to ShortCut.
                Show(selectedRange, true, AutoCompletionFilterReason.ShortCut);
            }
        }

        private void Show(ChangeRange crTarget, bool viaTimer, AutoCompletionFilterReason reason)
        {
            // A null target, for example from a failed range lookup in the key handler, does
            // nothing.
            if (crTarget == null) return;
            if (m_IntellisenseEditContainer != null)
            {
                m_IntellisenseEditContainer.Update(reason);
            }
            else
            {
                if (m_IntellisenseWrapper == null)
                {
                    // Recreates the wrapper with the stored library-block flag, for example after
                    // Dispose has set it to null.
                    Init(m_SpecialHandlingOfLibraryBlocks);
                }
                ((ITEIntellisenseWrapper)m_IntellisenseWrapper).Update(crTarget.VisibleText, reason, TEIntellisenseHelper.GetLocation(m_IECPLTextEditor), !viaTimer);
            }
        }

        /// <summary>
        /// Will hide intellisense and check if a solution was supplied.
        /// </summary>
        private void Container_UninstallContainer(object sender, TEIntellisenseEditContainerEventArgs e)
        {
            Hide(e.SetFocusToParent, e.Solution);
        }

        private static AutoCompletionFilterReason GetFilterReason(bool startedByShortCut)
        {
            return startedByShortCut ? AutoCompletionFilterReason.ShortCut : AutoCompletionFilterReason.Character;
        }
    }
}
