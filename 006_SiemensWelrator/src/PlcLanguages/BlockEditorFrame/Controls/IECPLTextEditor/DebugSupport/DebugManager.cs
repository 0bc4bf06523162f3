using System.Collections.Generic;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    /// <summary>
    /// Connects one text editor to live debug values. It fills debug items from the value
    /// container, appends them to debug jobs, keeps a display format per DebugInfoUId, and owns the
    /// debug overlay and its details overlay.
    /// </summary>
    public class DebugManager : IDisposable

    {
        #region Private members

        private readonly IECPLTextEditor m_TextEditor;
        private readonly DebugValueContainer m_DebugValueContainer = new DebugValueContainer();
        private DebugOverlay m_DebugOverlay;
        private IDebugValueAppender m_DebugValueAppender;
        private IDebugValueCollector m_DebugValueCollector;
        private readonly Dictionary<int, DisplayFormat> m_DisplayFormats = new Dictionary<int, DisplayFormat>();
        #endregion

        #region Protected properties

        /// <summary>
        /// Property for the value container for the debug values of the debug items.
        /// Sub classes can overwrite this to get a specific implementation of the IDebugValueContainer interface.
        /// The IDebugValueContainer implementation determines if the debug value updates are stored at all, can be updaded when executing
        /// or if and how the debug values of old debug values are summarized.
        /// </summary>
        protected virtual IDebugValueContainer DebugValueContainer => m_DebugValueContainer;

        /// <summary>
        /// The debug value container used by the debug value collector
        /// </summary>
        protected virtual IDebugValueContainerForDebugValueCollector DebugValueContainerForDebugValueCollector => m_DebugValueContainer;

        /// <summary>
        /// The debug value appender used to enrich the debug jobs with debug values of the debug tree.
        /// Derived classes my override this method for example to change the behavior for appending array indices.
        /// </summary>
        protected virtual IDebugValueAppender DebugValueAppender
        {
            get
            {
                // Lazily created and then kept. It is bound to the field
                // m_DebugValueContainer rather than to the overridable DebugValueContainer
                // property.
                return m_DebugValueAppender ?? (m_DebugValueAppender = new DebugValueAppender(m_TextEditor, m_DebugValueContainer));
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Get the debug value collector used to read out all debug values from the send and receive jobs and save them in the value container.
        /// </summary>
        public IDebugValueCollector DebugValueCollector
        {
            get
            {
                // Lazily created on first access and then kept. The callback passes filtered =
                // false, so the collector sees every detail node of a line, not only those the
                // details overlay shows, and each one gets its current value and display format
                // first.
                return m_DebugValueCollector ?? (m_DebugValueCollector = CreateDebugValueCollector(m_TextEditor, DebugValueContainerForDebugValueCollector,
                       (visibleLineNumber) => GetDebugDetailNodes(visibleLineNumber, false)));
            }
        }

        #endregion

        /// <summary>
        /// Constructor of DebugManager
        /// </summary>
        public DebugManager(IECPLTextEditor textEditor)
        {
            m_TextEditor = textEditor;
            if ((m_TextEditor != null) && (m_TextEditor.ViewLogic != null))
            {
                // The handler is attached only if ViewLogic exists at construction. Dispose
                // detaches it under the same condition.
                m_TextEditor.ViewLogic.TreeChanging += ViewLogic_TreeChanging;
            }
        }

        /// <summary>
        /// Until this runs, m_DebugOverlay is null, so UpdateOverlayBounds and DebugItemUderMouse
        /// do nothing, and DebugItemsAll returns an empty list.
        /// </summary>
        public void Init()
        {
            if (m_TextEditor != null)
            {
                m_DebugOverlay = new DebugOverlay(m_TextEditor);
                m_DebugOverlay.Init(3);
                // The details overlay is registered after the main overlay.
                m_TextEditor.OverlayManager.AddPostDraws(m_DebugOverlay);
                m_TextEditor.OverlayManager.AddPostDraws(m_DebugOverlay.DetailsOverlay);
            }
        }

        /// <summary>
        /// Reset all debug gaps in the debug overlay 
        /// </summary>
        public void Reset()
        {
            // Gaps are deleted only while a program tree exists. With no tree this does nothing.
            if ((m_TextEditor != null) && (m_TextEditor.ViewLogic != null) && (m_TextEditor.ViewLogic.PLTree != null))
            {
                ICommand resetDebugGapCmd = m_TextEditor.CommandProcessor.CreateCommand("Application.TextEditor.Gaps");
                resetDebugGapCmd.Arguments = new NameObjectCollection { { "Application.TextEditor.Gaps", "Gaps.DeleteAll" } };
                resetDebugGapCmd.CommandTarget = m_TextEditor.CmdDispatcher.CommandTarget;
                resetDebugGapCmd.CommandObjects = new List<object>() { new object() };
                m_TextEditor.CommandProcessor.Execute(resetDebugGapCmd);
            }
        }

        public void UpdateOverlayBounds()
        {
            if (m_DebugOverlay != null)
            {
                m_DebugOverlay.UpdateOverlayBounds();
                m_TextEditor.HandleResizeMode(false);   //TFS#845182 ST TextEditor: Line number bar in maximized Bar mode is too large
            }
        }

        /// <summary>
        /// Refreshes the value of every access mode and the display format for each main item and
        /// its array index items before returning the nodes. Nodes that are null or have no
        /// DebugItem are returned unchanged.
        /// </summary>
        public Dictionary<int, ITEDebugElement> GetDebugNodes()
        {
            var nodes = m_TextEditor.GetDebugNodes();
            foreach (var node in nodes.Values)
            {
                if (node != null && node.DebugItem != null)
                {
                    foreach (var debugInfo in node.DebugItem.DebugInfos)
                    {
                        debugInfo.SetDebugValue(DebugValueContainer.GetDebugValue(node.DebugItem.DebugInfoUId, debugInfo.AccessMode));
                    }
                    SetDebugItemDisplayFormat(node.DebugItem);
                    foreach (var arrayIndexDebugItem in node.IndexDebugItems)
                    {
                        foreach (var debugInfo in arrayIndexDebugItem.DebugInfos)
                        {
                            debugInfo.SetDebugValue(DebugValueContainer.GetDebugValue(arrayIndexDebugItem.DebugInfoUId, debugInfo.AccessMode));
                        }

                        SetDebugItemDisplayFormat(arrayIndexDebugItem);
                    }
                }
            }
            return nodes;
        }

        public List<ITEDebugElement> GetDebugDetailNodes(int visibleLineNumber)
        {
            return GetDebugDetailNodes(visibleLineNumber, true);
        }

        internal void CleanupDebugValues()
        {
            // The null-conditional keeps the lazy getter from creating a collector just to clean
            // it.
            m_DebugValueCollector?.CleanUpDebugValues();
            DebugValueContainer.CleanupDebugValues();
        }

        public bool RequestDebugValues(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugJob job, Rectangle screenRectangle, int uID)
        {
            var nodes = m_TextEditor.GetDebugNodes();
            // Order per line: the main item, then its array index items, then the detail nodes of
            // that line. The first AddedJobLimitMaybeReached result ends the request with false,
            // and items already appended stay in the job.
            foreach (var node in nodes)
            {
                if (node.Value != null && node.Value.DebugItem != null)
                {
                    if (AddDebugValue(job, node.Value.DebugItem) == AppendJobResult.AddedJobLimitMaybeReached)
                    {
                        return false;
                    }

                    foreach (ITEDebugItem indexDebugItem in node.Value.IndexDebugItems)
                    {
                        if (AddDebugValue(job, indexDebugItem) == AppendJobResult.AddedJobLimitMaybeReached)
                        {
                            return false;
                        }
                    }

                    // This calls the editor directly, so these detail nodes are appended without
                    // their values or display formats being refreshed from the container.
                    var detailNodes = m_TextEditor.GetDebugDetailNodes(node.Key);

                    foreach (var detailDebugNode in detailNodes)
                    {
                        if (detailDebugNode != null && detailDebugNode.DebugItem != null)
                        {
                            if (AddDebugValue(job, detailDebugNode.DebugItem) == AppendJobResult.AddedJobLimitMaybeReached)
                            {
                                return false;
                            }
                            foreach (var indexDebugItem in detailDebugNode.IndexDebugItems)
                            {
                                if (AddDebugValue(job, indexDebugItem) == AppendJobResult.AddedJobLimitMaybeReached)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        public bool RequestDebugValues(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugJob job, Rectangle screenRectangle, int[] uIDs)
        {
            return true;
        }

        public ITEDebugItem DebugItemUderMouse(Point location)
        {

            if (m_DebugOverlay != null)
            {
                // The details overlay is checked before the main overlay, so where both lie under
                // the mouse the details item is returned.
                if (m_DebugOverlay.DetailsOverlay != null && m_DebugOverlay.DetailsOverlay.IsVisible && m_DebugOverlay.DetailsOverlay.IsOverlayUnderMouse(location))
                {
                    // The cast requires DetailsOverlay to be a DebugDetailsOverlay; any other type
                    // throws InvalidCastException.
                    return ((DebugDetailsOverlay)m_DebugOverlay.DetailsOverlay).DebugItemUnderMouse(location);
                }
                if (m_DebugOverlay.IsVisible && m_DebugOverlay.IsOverlayUnderMouse(location))
                {
                    return m_DebugOverlay.DebugItemUnderMouse(location);
                }
            }
            return null;
        }

        public void SetDisplayFormatForDebugItem(ITEDebugItem debugItem, DisplayFormat displayFormat)
        {
            if (debugItem == null)
            {
                return;
            }
            // Formats are keyed by DebugInfoUId, not by the item object. A format therefore
            // outlives rebuilt nodes and is reapplied whenever values are refreshed. Items with
            // the same UId share a format, and the last call wins.
            m_DisplayFormats[debugItem.DebugInfoUId] = displayFormat;
            debugItem.SetDisplayFormat(displayFormat);
        }

        public List<ITEDebugItem> DebugItemsAll()
        {
            var l_debugItemsAll = new List<ITEDebugItem>();
            if (m_DebugOverlay != null)
            {
                var nodes = GetDebugNodes();
                foreach (KeyValuePair<int, ITEDebugElement> kvp in nodes)
                {
                    if (kvp.Value != null)
                    {
                        // Index items are listed before their parent item, for both main and
                        // detail nodes.
                        foreach (ITEDebugItem itemD in kvp.Value.IndexDebugItems)
                        {
                            if (itemD != null)
                            {
                                l_debugItemsAll.Add(itemD);
                            }
                        }
                        l_debugItemsAll.Add(kvp.Value.DebugItem);
                    }
                }
                if (m_DebugOverlay.DetailsOverlay != null && m_DebugOverlay.DetailsOverlay.IsVisible)
                {
                    // The caret row is used as the visible line number, so details are collected
                    // for the caret's line.
                    var nodesDetails = GetDebugDetailNodes(m_TextEditor.CaretHandler.CaretPositionRC.Y);
                    foreach (ITEDebugElement element in nodesDetails)
                    {
                        if (element != null)
                        {
                            foreach (ITEDebugItem itemDetails in element.IndexDebugItems)
                            {
                                if (itemDetails != null)
                                {
                                    l_debugItemsAll.Add(itemDetails);
                                }
                            }
                            l_debugItemsAll.Add(element.DebugItem);
                        }
                    }
                }
            }
            return l_debugItemsAll;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void SetDebugValueCollectorMockForTest(IDebugValueCollector debugValueColletor)
        {
            // Replaces any collector already created. The DebugValueCollector getter then returns
            // this instance instead of building its own.
            m_DebugValueCollector = debugValueColletor;
        }

        #region Private methods

        /// <summary>
        /// Any change of the program tree deletes all debug gaps before the change is applied.
        /// </summary>
        private void ViewLogic_TreeChanging(object sender, PLIChangingEventArgs e)
        {
            Reset();
        }

        private Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.AppendJobResult AddDebugValue(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugJob job, ITEDebugItem debugItem)
        {
            return DebugValueAppender.AppendDebugValue(job, debugItem);
        }

        /// <summary>
        /// Overlays are removed in the reverse order of registration. Setting the field to null
        /// makes later overlay calls on this manager do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && m_TextEditor != null)
            {
                if (m_TextEditor.ViewLogic != null)
                {
                    m_TextEditor.ViewLogic.TreeChanging -= ViewLogic_TreeChanging;
                }
                if (m_DebugOverlay != null)
                {
                    m_TextEditor.OverlayManager.RemoveOverlay(m_DebugOverlay.DetailsOverlay);
                    m_TextEditor.OverlayManager.RemoveOverlay(m_DebugOverlay);
                    m_DebugOverlay.Dispose();
                    m_DebugOverlay = null;
                }
            }
        }

        /// <summary>
        /// Sets the display format for a debug item using the debug manager's format storage.
        /// </summary>
        /// <param name="debugItem">The debug item</param>
        private void SetDebugItemDisplayFormat(ITEDebugItem debugItem)
        {
            // Items without a stored format are set back to Default explicitly. An item shown
            // again for a UId with no entry then drops any format left from earlier.
            if (m_DisplayFormats.ContainsKey(debugItem.DebugInfoUId))
            {
                debugItem.SetDisplayFormat(m_DisplayFormats[debugItem.DebugInfoUId]);
            }
            else
            {
                debugItem.SetDisplayFormat(DisplayFormat.Default);
            }
        }

        /// <summary>
        /// Get the nodes for the debug details overlay for the given visible line number [>=1].
        /// With the additional parameter the debug items in the returned nodes can be filtered by
        /// setting filtered to true according to the deepness of the debug items in the visual debug tree2.
        /// </summary>
        /// <param name="visibleLineNumber">The visible line number for which the debug tree nodes should be returned.</param>
        /// <returns>
        /// Returns a collection of debug tree nodes that belong to the structured variable in
        /// <paramref name="visibleLineNumber"/> or an empty collection if there is no structured variable.
        /// </returns>
        private List<ITEDebugElement> GetDebugDetailNodes(int visibleLineNumber, bool filtered)
        {
            // filtered = true returns only the items the details overlay shows. filtered = false
            // returns all of them, for the value collector.
            var nodes = filtered ? m_TextEditor.GetDebugDetailNodes(visibleLineNumber) : m_TextEditor.GetDebugDetailNodesUnfiltered(visibleLineNumber);
            foreach (var node in nodes)
            {
                if (node != null && node.DebugItem != null)
                {
                    foreach (var debugInfo in node.DebugItem.DebugInfos)
                    {
                        debugInfo.SetDebugValue(DebugValueContainer.GetDebugValue(node.DebugItem.DebugInfoUId, debugInfo.AccessMode));
                    }
                    SetDebugItemDisplayFormat(node.DebugItem);
                    foreach (var arrayIndexDebugItem in node.IndexDebugItems)
                    {
                        foreach (var debugInfo in arrayIndexDebugItem.DebugInfos)
                        {
                            debugInfo.SetDebugValue(DebugValueContainer.GetDebugValue(arrayIndexDebugItem.DebugInfoUId, debugInfo.AccessMode));
                        }

                        SetDebugItemDisplayFormat(arrayIndexDebugItem);
                    }
                }
            }
            return nodes;
        }

        /// <summary>
        /// Creates a debug value collector which is used to read out all debug values from the send and receive jobs
        /// and save them in the value container.
        /// Derived classes my override this method for example to change the behavior
        /// for reading debug values returned for collapsed composites (FB, structure, ARRAY).
        /// </summary>
        /// <param name="textEditor">The text editor for the debug value collector.</param>
        /// <param name="debugValueContainet">The value container for the debug value collector.</param>
        /// <param name="getDebugDetailNodes">Callback to get the detail nodes for a visual line number.</param>
        /// <returns>A newly created <see cref="IDebugValueCollector"/> with member <paramref name="textEditor"/>,
        /// <paramref name="debugValueContainet"/> and <paramref name="getDebugDetailNodes"/>.</returns>
        private IDebugValueCollector CreateDebugValueCollector(IECPLTextEditor textEditor, IDebugValueContainerForDebugValueCollector debugValueContainet,
           GetDebugDetailNodes getDebugDetailNodes)
        {
            return new DebugValueCollector(textEditor, debugValueContainet, getDebugDetailNodes);
        }
        #endregion



    }
}
