/*
 * Sits between the text editor and an auto-completion popup: the editor drives it through
 * ITEIntellisenseWrapper, while the popup support created by AutoCompletionSupportFactory queries
 * it as solution provider, service provider, preselection source and selected-solution sink. Every
 * such query is forwarded to m_SolutionProvider, which is either the empty NullSolutionProvider or
 * a NormalSolutionProvider wrapping the provider of the support given to SetSupport. The
 * Initialize delegate switches between Init and NoInit, so the initial filter text callback runs
 * once per session, on the first SetFilter after Update. Closing detaches the provider, disposes
 * the popup support and raises Closed, and an accepted solution raises SolutionSelected.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using System.Drawing;
using Siemens.Automation.UI.Controls.Win32;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense
{
    /// <summary>
    /// Wrapper around an intellisense instance to wrap solution providers; e.g. for getting additional information
    /// </summary>
    class TEIntellisenseWrapper : ITEIntellisenseWrapper, IAutoCompletionSolutionProvider, System.IServiceProvider, IPreselectAutoCompletionSolution, IAutoCompletionSelectedSolution, IDisposable
    {
        /// <summary>
        /// Created lazily by Update and disposed by DeleteAutoCompletionSupport; null means no
        /// popup support exists yet or any more.
        /// </summary>
        IAutoCompletionSupport m_AutoCompletionSupport = null;
        UIElement m_UiElement;
        /// <summary>
        /// Never null: it holds m_NullSolutionProvider whenever no real provider is attached, so
        /// the forwarding members need no null checks.
        /// </summary>
        ITESolutionProvider m_SolutionProvider;
        ITESolutionProvider m_NullSolutionProvider;

        /// <summary>
        /// Set on each Update and read by Init and by CheckFilter.
        /// </summary>
        bool m_StartedWithShortcut;
        GetInitialFilterTextCallBack m_InitIntellisenseSupport;

        /// <summary>
        /// Points to Init until the first filter of a session has been initialised, then to NoInit;
        /// StopStarting also sets NoInit, while DetachSolutionProvider, and Update when no provider
        /// is attached, reset it to Init.
        /// </summary>
        SolutionProviderInitCallBack Initialize;

        public TEIntellisenseWrapper(UIElement uiElement, GetInitialFilterTextCallBack initIntellisenseSupport)
        {
            m_NullSolutionProvider = new NullSolutionProvider();
            m_SolutionProvider = m_NullSolutionProvider;
            m_InitIntellisenseSupport = initIntellisenseSupport;
            Initialize = Init;
            m_UiElement = uiElement;
        }

        /// <summary>
        /// Raised from the private Close only, after the provider and the popup support have been
        /// released.
        /// </summary>
        event EventHandler ITEIntellisenseWrapper.Closed
        {
            add { m_ClosedEvent += value; }
            remove { m_ClosedEvent -= value; }
        }
        private event EventHandler m_ClosedEvent;

        /// <summary>
        /// Raised by SetSolution for each accepted solution, after the provider has recorded it.
        /// </summary>
        event EventHandler<TEIntellisenseResultEventArgs> ITEIntellisenseWrapper.SolutionSelected
        {
            add { m_SolutionSelected += value; }
            remove { m_SolutionSelected -= value; }
        }
        private event EventHandler<TEIntellisenseResultEventArgs> m_SolutionSelected;

        void ITEIntellisenseWrapper.SetSupport(IIntellisenseSupportInternal intellisenseSupport)
        {
            AttachSolutionProvider(intellisenseSupport);
        }

        void ITEIntellisenseWrapper.Close()
        {
            DetachSolutionProvider();
            // Raised after detaching, so the sender is the empty provider and a listener reading
            // it sees a count of zero.
            FireSolutionsAvailable(m_SolutionProvider, EventArgs.Empty);
            // The private Close finds the provider already detached, so it only disposes the popup
            // support and raises Closed.
            Close();
        }

        void ITEIntellisenseWrapper.Update(string text, AutoCompletionFilterReason reason, Point location, bool startedWithShortcut)
        {
            AutoCompletionFilterInfo filterInfo = new AutoCompletionFilterInfo();
            filterInfo.FilterReason = reason;
            filterInfo.FilterText = text;
            m_StartedWithShortcut = startedWithShortcut;

            // Without an attached provider a new session begins, so the initial filter text is
            // requested again on the next SetFilter.
            if (m_SolutionProvider == m_NullSolutionProvider)
            {
                Initialize = Init;
            }
            if (m_AutoCompletionSupport == null)
            {
                // This wrapper is passed as both arguments, so the popup's queries reach the
                // current solution provider through the forwarding members below.
                m_AutoCompletionSupport = AutoCompletionSupportFactory.CreateForUIElement(m_UiElement, this, this);
            }
            m_AutoCompletionSupport.OpenIntellesense(filterInfo, location);
        }

        void ITEIntellisenseWrapper.StopStarting()
        {
            // Makes the next SetFilter skip the initial filter text callback until a detach or an
            // Update without provider sets Init again.
            Initialize = NoInit;
        }


        #region IAutoCompletionSolutionProvider Members (forwarding to real solution provider)

        bool IAutoCompletionSolutionProvider.CanContainIntermediateSolution
        {
            get
            {
                return m_SolutionProvider.CanContainIntermediateSolution;
            }
        }

        int IAutoCompletionSolutionProvider.Count
        {
            get
            {
                return m_SolutionProvider.Count;
            }
        }

        void IAutoCompletionSolutionProvider.FreeResources()
        {
            // Called when the popup releases its solutions; it ends the whole session, not just
            // the provider.
            Close();
        }

        void IAutoCompletionSolutionProvider.SetFilter(AutoCompletionFilterInfo filterInfo)
        {
            // Init may overwrite filterInfo.FilterText; if its callback refuses and closes the
            // session, the provider is already the empty one, so the SetFilter below does nothing
            // and CheckFilter returns true.
            Initialize(filterInfo);

            m_SolutionProvider.SetFilter(filterInfo);

            // False when no solutions remain even after the fallback in
            // NormalSolutionProvider.CheckFilter; the popup is then closed rather than shown
            // empty.
            if (!m_SolutionProvider.CheckFilter(filterInfo, m_StartedWithShortcut))
            {
                ((ITEIntellisenseWrapper)this).Close();
            }
        }

        event EventHandler IAutoCompletionSolutionProvider.SolutionsAvailable
        {
            add { m_SolutionsAvailable += value; }
            remove { m_SolutionsAvailable -= value; }
        }
        private event EventHandler m_SolutionsAvailable;

        IAutoCompleteSolution IAutoCompletionSolutionProvider.this[int index]
        {
            get
            {
                return m_SolutionProvider[index];
            }
        }
        #endregion

        #region IServiceProvider Members (forwarding to real solution provider)

        object System.IServiceProvider.GetService(Type serviceType)
        {
            return m_SolutionProvider.GetService(serviceType);
        }

        #endregion

        #region IPreselectAutoCompletionSolution Members (forwarding to real solution provider)
        int IPreselectAutoCompletionSolution.Index
        {
            get
            {
                return m_SolutionProvider.Index;
            }
        }

        event EventHandler IPreselectAutoCompletionSolution.IndexChanged
        {
            // Handlers go to the provider that is current at subscription time: the empty provider
            // discards them, and they stay on a NormalSolutionProvider even after it has been
            // replaced.
            add { m_SolutionProvider.IndexChanged += value; }
            remove { m_SolutionProvider.IndexChanged -= value; }
        }
        #endregion

        #region IAutoCompletionSelectedSolution Members (forwarding to real solution provider)

        void IAutoCompletionSelectedSolution.SetSolution(object value)
        {
            // Anything that is not an IAutoCompleteSolution, including null, ends the session
            // without raising SolutionSelected.
            var autoCompleteSolution = value as IAutoCompleteSolution;
            if (autoCompleteSolution == null)
            {
                Close();
                return;
            }

            // Records the intermediate path before listeners see the selection, so a following
            // SetFilter can reuse it.
            m_SolutionProvider.HandleSolution(autoCompleteSolution);

            FireSolutionSelected(autoCompleteSolution);
        }

        #endregion

        void IDisposable.Dispose()
        {
            // Only disposes the popup support; it neither detaches the provider nor raises Closed.
            DeleteAutoCompletionSupport();
        }

        private void FireClosed()
        {
            if (m_ClosedEvent != null)
            {
                m_ClosedEvent(this, new EventArgs());
            }
        }

        private void FireSolutionSelected(IAutoCompleteSolution solution)
        {
            if (m_SolutionSelected != null)
            {
                m_SolutionSelected(this, new TEIntellisenseResultEventArgs(solution));
            }
        }

        private void FireSolutionsAvailable(object sender, EventArgs e)
        {
            if (m_SolutionsAvailable != null)
            {
                m_SolutionsAvailable(sender, e);
            }
        }

        private void SolutionProvider_SolutionsAvailable(object sender, EventArgs e)
        {
            // Re-raises with the inner sender unchanged, so listeners see the source that produced
            // the solutions.
            FireSolutionsAvailable(sender, e);
        }

        private void AttachSolutionProvider(IIntellisenseSupportInternal intellisenseSupport)
        {
            if (intellisenseSupport != m_SolutionProvider)
            {
                // Frees and unsubscribes any previous provider first, so at most one
                // NormalSolutionProvider is subscribed to this wrapper.
                DetachSolutionProvider();

                // A new NormalSolutionProvider per attach starts with fresh filter and
                // intermediate-path state.
                m_SolutionProvider = new NormalSolutionProvider(intellisenseSupport.SolutionProvider);
                m_SolutionProvider.SolutionsAvailable += this.SolutionProvider_SolutionsAvailable;
            }
        }

        private void DetachSolutionProvider()
        {
            // The empty provider is never freed, so a second detach does nothing.
            if ((m_SolutionProvider != m_NullSolutionProvider))
            {
                m_SolutionProvider.FreeResources();
                m_SolutionProvider.SolutionsAvailable -= this.SolutionProvider_SolutionsAvailable;
                m_SolutionProvider = m_NullSolutionProvider;
                // Resetting to Init makes the next session request its initial filter text again.
                Initialize = Init;
            }
        }

        private void NoInit(AutoCompletionFilterInfo filterInfo)
        {
        }

        private void Init(AutoCompletionFilterInfo filterInfo)
        {
            string initFilterText;
            // The callback receives the inverse of the shortcut flag and returns the text to start
            // filtering with; a false result aborts the session.
            if (!m_InitIntellisenseSupport(!m_StartedWithShortcut, out initFilterText))
            {
                ((ITEIntellisenseWrapper)this).Close();
                return;
            }

            // Replaces the text that Update supplied before SetFilter forwards it to the provider.
            filterInfo.FilterText = initFilterText;
            // Later filters in the same session keep whatever text the popup supplies.
            Initialize = NoInit;
        }

        private void Close()
        {
            // Provider first, then popup support, so Closed listeners find both released.
            DetachSolutionProvider();
            DeleteAutoCompletionSupport();
            FireClosed();
        }

        private void DeleteAutoCompletionSupport()
        {
            if (m_AutoCompletionSupport != null)
            {
                ((IDisposable)m_AutoCompletionSupport).Dispose();
                // Cleared so that the next Update creates a fresh support object.
                m_AutoCompletionSupport = null;
            }
        }

        /// <summary>
        /// Empty provider used while no real one is attached: zero solutions, null entries and
        /// services, event subscriptions discarded, and CheckFilter returns true so it never causes
        /// a close.
        /// </summary>
        private class NullSolutionProvider : ITESolutionProvider
        {
            #region ITESolutionProvider Members

            bool IAutoCompletionSolutionProvider.CanContainIntermediateSolution
            {
                get { return false; }
            }

            int IAutoCompletionSolutionProvider.Count
            {
                get { return 0; }
            }

            void IAutoCompletionSolutionProvider.FreeResources()
            {
                DoNothing();
            }

            void IAutoCompletionSolutionProvider.SetFilter(AutoCompletionFilterInfo filterInfo)
            {
                DoNothing();
            }

            event EventHandler IAutoCompletionSolutionProvider.SolutionsAvailable
            {
                add
                {
                    DoNothing(value);
                }
                remove
                {
                    DoNothing(value);
                }
            }

            IAutoCompleteSolution IAutoCompletionSolutionProvider.this[int index]
            {
                get { return null; }
            }

            object System.IServiceProvider.GetService(Type serviceType)
            {
                return null;
            }

            int IPreselectAutoCompletionSolution.Index
            {
                get
                {
                    return 0;
                }
            }

            event EventHandler IPreselectAutoCompletionSolution.IndexChanged
            {
                add
                {
                    DoNothing(value);
                }
                remove
                {
                    DoNothing(value);
                }
            }

            private void DoNothing(object value = null)
            {
            }


            void ITESolutionProvider.HandleSolution(IAutoCompleteSolution autoCompleteSolution)
            {
                DoNothing();
            }

            bool ITESolutionProvider.CheckFilter(AutoCompletionFilterInfo filterInfo, bool startedWithShortcut)
            {
                return true;
            }

            #endregion
        }

        /// <summary>
        /// Wraps the real provider of an intellisense support, re-raises its events, and remembers
        /// a path of intermediate solutions to reuse as filter text.
        /// </summary>
        private class NormalSolutionProvider : ITESolutionProvider
        {
            IAutoCompletionSolutionProvider m_SolutionProvider;
            /// <summary>
            /// False until the first SetFilter on this instance.
            /// </summary>
            bool m_FilterIsSet;
            bool m_IntermediateSolution;
            /// <summary>
            /// Path of intermediate solutions chosen so far, joined with slashes; emptied by a
            /// final solution or by FreeResources.
            /// </summary>
            string m_LastFilter;
            /// <summary>
            /// Reason of the last filter forwarded to the real provider;
            /// SolutionProvider_IndexChanged reads it.
            /// </summary>
            AutoCompletionFilterReason m_LastReason;

            public NormalSolutionProvider(IAutoCompletionSolutionProvider realSolutionProvider)
            {
                m_SolutionProvider = realSolutionProvider;
                // The real provider must also implement IPreselectAutoCompletionSolution, and
                // IServiceProvider for GetService, otherwise these casts throw
                // InvalidCastException.
                m_SolutionProvider.SolutionsAvailable += this.SolutionProvider_SolutionsAvailable;
                ((IPreselectAutoCompletionSolution)m_SolutionProvider).IndexChanged += SolutionProvider_IndexChanged;
            }

            bool IAutoCompletionSolutionProvider.CanContainIntermediateSolution
            {
                get { return m_SolutionProvider.CanContainIntermediateSolution; }
            }

            int IAutoCompletionSolutionProvider.Count
            {
                get { return m_SolutionProvider.Count; }
            }

            void IAutoCompletionSolutionProvider.FreeResources()
            {
                // Emptying the path means a later fallback in SetFilter supplies empty text.
                m_LastFilter = String.Empty;
                ((IPreselectAutoCompletionSolution)m_SolutionProvider).IndexChanged -= SolutionProvider_IndexChanged;
                this.m_SolutionProvider.SolutionsAvailable -= this.SolutionProvider_SolutionsAvailable;
                m_SolutionProvider.FreeResources();
            }

            void IAutoCompletionSolutionProvider.SetFilter(AutoCompletionFilterInfo filterInfo)
            {
                if (!m_FilterIsSet)
                {
                    // Only the first filter per instance is touched: an Open reason becomes
                    // Component, so a restart while characters are appended does not show the
                    // starting display.
                    m_FilterIsSet = true;
                    // Hack to prevent "Starting Display" at intellisense restarts on appending characters
                    if (filterInfo.FilterReason == AutoCompletionFilterReason.Open)
                    {
                        filterInfo.FilterReason = AutoCompletionFilterReason.Component;
                    }
                }

                // After an intermediate solution the filter is always treated as Component, and an
                // empty text is replaced by the path, e.g. after picking A then B an empty filter
                // becomes A/B.
                if (m_IntermediateSolution)
                {
                    filterInfo.FilterReason = AutoCompletionFilterReason.Component;

                    if (string.IsNullOrEmpty(filterInfo.FilterText))
                    {
                        filterInfo.FilterText = m_LastFilter;
                    }
                }

                // Recorded before forwarding, so index changes are judged by the reason of this
                // filter.
                m_LastReason = filterInfo.FilterReason;

                m_SolutionProvider.SetFilter(filterInfo);
            }

            event EventHandler IAutoCompletionSolutionProvider.SolutionsAvailable
            {
                add { m_SolutionsAvailable += value; }
                remove { m_SolutionsAvailable -= value; }
            }
            private event EventHandler m_SolutionsAvailable;

            IAutoCompleteSolution IAutoCompletionSolutionProvider.this[int index]
            {
                get
                {
                    return m_SolutionProvider[index];
                }
            }

            object System.IServiceProvider.GetService(Type serviceType)
            {
                return ((System.IServiceProvider)m_SolutionProvider).GetService(serviceType);
            }

            int IPreselectAutoCompletionSolution.Index
            {
                get
                {
                    return ((IPreselectAutoCompletionSolution)m_SolutionProvider).Index;
                }
            }

            event EventHandler IPreselectAutoCompletionSolution.IndexChanged
            {
                add { m_IndexChanged += value; }
                remove { m_IndexChanged -= value; }
            }
            private event EventHandler m_IndexChanged;


            void ITESolutionProvider.HandleSolution(IAutoCompleteSolution autoCompleteSolution)
            {
                // A non-intermediate choice ends the path, emptying m_LastFilter below.
                m_IntermediateSolution = autoCompleteSolution.IsIntermediate;

                if (m_IntermediateSolution)
                {
                    string solution = autoCompleteSolution.Solution.ToString();
                    if (string.IsNullOrEmpty(m_LastFilter))
                    {
                        m_LastFilter = solution;
                    }
                    else
                    {
                        // Each further intermediate choice extends the path: choosing A and then B
                        // yields A/B.
                        m_LastFilter = m_LastFilter + "/" + solution;
                    }
                }
                else
                {
                    m_LastFilter = String.Empty;
                }
            }

            bool ITESolutionProvider.CheckFilter(AutoCompletionFilterInfo filterInfo, bool startedWithShortcut)
            {
                // With matches the popup stays open; with none, only a session started by shortcut
                // gets a second try.
                if (m_SolutionProvider.Count == 0)
                {
                    if (startedWithShortcut)
                    {
                        // Retries with empty text, e.g. a shortcut on xyz with no match offers the
                        // unfiltered list instead; if that is empty too, the wrapper closes the
                        // popup.
                        filterInfo.FilterText = "";
                        m_LastReason = filterInfo.FilterReason;
                        m_SolutionProvider.SetFilter(filterInfo);
                        if (m_SolutionProvider.Count == 0)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }

            private void FireSolutionsAvailable(object sender, EventArgs e)
            {
                if (m_SolutionsAvailable != null)
                {
                    m_SolutionsAvailable(sender, e);
                }
            }

            private void FireIndexChanged(object sender, EventArgs e)
            {
                if (m_IndexChanged != null)
                {
                    m_IndexChanged(sender, e);
                }
            }

            private void SolutionProvider_SolutionsAvailable(object sender, EventArgs e)
            {
                FireSolutionsAvailable(sender, e);
            }

            private void SolutionProvider_IndexChanged(object sender, EventArgs e)
            {
                FireIndexChanged(sender, e);
                // For Component filtering a preselection change also raises SolutionsAvailable, in
                // addition to IndexChanged.
                if (m_LastReason == AutoCompletionFilterReason.Component)
                {
                    FireSolutionsAvailable(sender, e);
                }
            }
        }

        /// <summary>
        /// Adds the two hooks the wrapper needs beyond forwarding: HandleSolution records a chosen
        /// solution, and CheckFilter decides after filtering whether the popup stays open.
        /// </summary>
        private interface ITESolutionProvider : IAutoCompletionSolutionProvider, System.IServiceProvider, IPreselectAutoCompletionSolution
        {
            void HandleSolution(IAutoCompleteSolution autoCompleteSolution);
            bool CheckFilter(AutoCompletionFilterInfo filterInfo, bool startedWithShortcut);
        }
    }
}
