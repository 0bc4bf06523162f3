/*
 * Mirrors the selection of the active editor view into a private selection provider. A selected
 * code block is widened to the block plus all of its compile units. SelectionChanged is raised
 * only when that mirrored selection really differs from the last one. Nothing is wired until the
 * first SelectionChanged handler is added: then the listener follows active-view changes, the
 * view's delayed selection changes and its frame's closing, and removing the last handler undoes
 * this. A nested proxy class builds the listener from the active editor service it loads by id.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SiVArc
{
    /// <summary>
    /// This listener tracks selection changes in the currently focused editor. If a block is selected,
    /// it selects the block and all of its compile units.
    /// </summary>
    internal class SiVArcSelectionListener : IDisposable, IEditorSelectionListener
    {
        /// <summary>
        /// The selection consumers see through SelectionProvider; only SetSelection writes it, so
        /// it always holds the state last compared and announced.
        /// </summary>
        private readonly ISelectionProvider m_LocalSelectionProvider = new LocalSelectionProvider();

        private IActiveEditorService m_ActiveEditorService;
        private ISelectionProvider m_ViewSelectionProvider;
        private IViewFrame m_ViewFrame;

        public SiVArcSelectionListener(IActiveEditorService activeEditorService)
        {
            m_ActiveEditorService = activeEditorService;
        }

        #region IDisposable support

        /// <summary>
        /// Unsubscribes from the frame, the view provider and the editor service and nulls them, so
        /// a later AttachEvents does nothing; the local selection itself is left as it was.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != m_ViewFrame)
                {
                    m_ViewFrame.Closing -= ViewFrame_Closing;
                    m_ViewFrame = null;
                }

                if (null != m_ViewSelectionProvider)
                {
                    m_ViewSelectionProvider.DelayedSelectionChanged -= ViewSelectionProvider_SelectionChanged;
                    m_ViewSelectionProvider = null;
                }

                if (null != m_ActiveEditorService)
                {
                    m_ActiveEditorService.ActiveViewChanged -= ActiveEditorService_ActiveViewChanged;
                    m_ActiveEditorService = null;
                }
            }
        }

        #endregion

        private void ActiveEditorService_ActiveViewChanged(object sender, ActiveViewEventArgs e)
        {
            SetActiveView(e.View);
        }

        /// <summary>
        /// Closing is detached from the previous frame before the swap so that frame no longer
        /// calls back; a null view clears the frame and the provider, which recomputes the
        /// selection as empty.
        /// </summary>
        private void SetActiveView(IView view)
        {
            if (null != m_ViewFrame)
            {
                m_ViewFrame.Closing -= ViewFrame_Closing;
            }

            if (null == view)
            {
                m_ViewFrame = null;
                SetViewSelecionProvider(null);
            }
            else
            {
                m_ViewFrame = view.ViewFrame;
                SetViewSelecionProvider(view.GetService<ILocalSelectionProvider>());
            }

            if (null != m_ViewFrame)
            {
                m_ViewFrame.Closing += ViewFrame_Closing;
            }
        }

        /// <summary>
        /// Acts only on a real change, so passing the current provider again neither subscribes
        /// twice nor recomputes.
        /// </summary>
        private void SetViewSelecionProvider(ISelectionProvider selectionProvider)
        {
            if (selectionProvider != m_ViewSelectionProvider)
            {
                if (null != m_ViewSelectionProvider)
                {
                    m_ViewSelectionProvider.DelayedSelectionChanged -= ViewSelectionProvider_SelectionChanged;
                }

                m_ViewSelectionProvider = selectionProvider;

                if (null != m_ViewSelectionProvider)
                {
                    m_ViewSelectionProvider.DelayedSelectionChanged += ViewSelectionProvider_SelectionChanged;
                }

                UpdateLocalSelectionProvider();
            }
        }

        private void ViewSelectionProvider_SelectionChanged(object sender, EventArgs e)
        {
            UpdateLocalSelectionProvider();
        }

        private void ViewFrame_Closing(object sender, CancelEventArgs e)
        {
            // Only the frame currently tracked clears the view; a stale sender is ignored.
            if (m_ViewFrame == sender)
            {
                SetActiveView(null);
            }
        }

        /// <summary>
        /// Recomputes the local selection from the view's selection, in three cases: a code block,
        /// compile units only, or anything else.
        /// </summary>
        private void UpdateLocalSelectionProvider()
        {
            if (null == m_ViewSelectionProvider || null == m_ViewSelectionProvider.GetSelectedComponents())
            {
                SetSelection(null, null, System.Array.Empty<object>());
            }
            else
            {
                var selectedComponents = m_ViewSelectionProvider.GetSelectedComponents().OfType<ICoreObject>().ToList();
                // Only the first code block found counts; e.g. a selection of a block and two
                // compile units becomes the block plus every compile unit the block data reports,
                // with the block as primary and worked-on object.
                var block = selectedComponents.FirstOrDefault(c => c.IsTypeOf(typeof(CodeBlockData)));

                if (null != block)
                {
                    var blockData = IecplUtilities.GetIECPLObject(block) as IBlock;
                    // If the block has no IBlock data or no compile units, SetSelection is not
                    // called and the previous local selection stays.
                    if (null != blockData && null != blockData.CompileUnits)
                    {
                        var newSelectedComponents = new List<ICoreObject> { block };
                        newSelectedComponents.AddRange(blockData.CompileUnits.Select(c => c.CoreObject));
                        SetSelection(block, block, newSelectedComponents);
                    }
                }
                else
                {
                    // Without a block, only compile units are kept, while the primary and
                    // worked-on objects are taken unchanged from the view.
                    var contentCoreObjects = selectedComponents.Where(c => c.IsTypeOf(typeof(CompileUnitData))).ToArray();

                    if (contentCoreObjects.Length > 0)
                    {
                        SetSelection(
                            m_ViewSelectionProvider.PrimarySelection,
                            m_ViewSelectionProvider.WorkedOnObject,
                            contentCoreObjects);

                    }
                    else
                    {
                        // Neither blocks nor compile units: the selection collapses to the
                        // worked-on object alone, a one-element collection even when that object
                        // is null.
                        SetSelection(m_ViewSelectionProvider.WorkedOnObject, m_ViewSelectionProvider.WorkedOnObject, new object[] { m_ViewSelectionProvider.WorkedOnObject });
                    }
                }
            }
        }

        private void SetSelection(object primarySelection, object workedOnObject, System.Collections.ICollection selectedComponents)
        {
            // Change detection keeps repeated delayed notifications from re-raising the event; the
            // count check is cheap and comes before the ordered element comparison.
            if (primarySelection != m_LocalSelectionProvider.PrimarySelection
                || workedOnObject != m_LocalSelectionProvider.WorkedOnObject
                || selectedComponents.Count != m_LocalSelectionProvider.SelectionCount
                || !selectedComponents.Cast<object>().SequenceEqual(m_LocalSelectionProvider.GetSelectedComponents().Cast<object>()))
            {
                m_LocalSelectionProvider.SetSelection(primarySelection, workedOnObject, selectedComponents);

                // Without a frame the local provider is still updated but no event is raised, so
                // clearing on a null view stays silent.
                if (null != m_ViewFrame)
                {
                    // The page frame comes from the view frame's services and travels with the
                    // event args.
                    var editorPageFrame = (IEditorPageFrame)m_ViewFrame.GetService(typeof(IEditorPageFrame));
                    OnSelectionChanged(new EditorLocalSelectionArgs(m_LocalSelectionProvider, editorPageFrame));
                }
            }
        }

        #region IEditorSelectionListener implementation

        public ISelectionProvider SelectionProvider
        {
            get
            {
                return this.m_LocalSelectionProvider;
            }
        }

        /// <summary>
        /// Backing handler list; its null state tells the public event whether any subscriber
        /// remains.
        /// </summary>
        private event EventHandler<EditorLocalSelectionArgs> SelectionChangedInternal;
        public event EventHandler<EditorLocalSelectionArgs> SelectionChanged
        {
            add
            {
                // AttachEvents runs while no handler is stored yet, so the initial selection
                // computed by SetActiveView raises no event to the first subscriber.
                if (null == SelectionChangedInternal)
                {
                    AttachEvents();
                }

                SelectionChangedInternal += value;
            }
            remove
            {
                SelectionChangedInternal -= value;
                // After the last handler is removed, DetachEvents clears the active view,
                // resetting the selection to empty without raising an event.
                if (null == SelectionChangedInternal)
                {
                    DetachEvents();
                }
            }
        }

        private void AttachEvents()
        {
            if (null != m_ActiveEditorService)
            {
                m_ActiveEditorService.ActiveViewChanged += ActiveEditorService_ActiveViewChanged;
                // Picks up the view already active at subscription time, since ActiveViewChanged
                // fires only on later switches.
                SetActiveView(m_ActiveEditorService.ActiveView);
            }
        }

        private void DetachEvents()
        {
            if (null != m_ActiveEditorService)
            {
                m_ActiveEditorService.ActiveViewChanged -= ActiveEditorService_ActiveViewChanged;
                // Releases the frame and provider subscriptions along with the service
                // subscription.
                SetActiveView(null);
            }
        }

        private void OnSelectionChanged(EditorLocalSelectionArgs e)
        {
            if (null != SelectionChangedInternal)
            {
                // Raised with this listener as sender and the local provider in the args.
                SelectionChangedInternal(this, e);
            }
        }

        #endregion

        #region DLC Handler

        /// <summary>
        /// Proxy that forwards the event and the SelectionProvider property to the implementation
        /// built in CreateImplementation.
        /// </summary>
        private class Dlc : ProxyDlcBase<IEditorSelectionListener>, IEditorSelectionListener
        {
            public event EventHandler<EditorLocalSelectionArgs> SelectionChanged
            {
                add { Implementation.SelectionChanged += value; }
                remove { Implementation.SelectionChanged -= value; }
            }


            ISelectionProvider IEditorSelectionListener.SelectionProvider
            {
                get { return Implementation.SelectionProvider; }
            }

            protected override IEditorSelectionListener CreateImplementation()
            {
                // The listener receives the active editor service loaded by its id, so it follows
                // whichever editor is active.
                IActiveEditorService activeEditorService = LoadByDlcId<IActiveEditorService>(DlcIds.Platform.FrameApplication.ActiveEditorService);
                return new SiVArcSelectionListener(activeEditorService);
            }

            protected override IDlc Clone(IWorkingContext workingContext)
            {
                // A new proxy is attached to the given working context rather than reusing this
                // instance.
                IDlc clone = new Dlc();
                clone.Attach(workingContext);
                return clone;
            }
        }

        #endregion
    }
}
