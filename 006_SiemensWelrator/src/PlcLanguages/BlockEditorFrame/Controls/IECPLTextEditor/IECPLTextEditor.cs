/*
 * Shows a PLC language block as text and lays up to three overlays over it: absolute addresses,
 * tag comments or online debug values, each run by its own manager object. The AbsolutInfoMode,
 * CommentMode and DebugMode setters create, initialize, reset and dispose those managers. Debug
 * mode suppresses the other two, and absolute info mode suppresses the comment manager. The
 * managers get their data from the Get...Nodes methods, which walk the PL tree over the visible
 * rows and pick at most one qualifying node per row, and from the Get...DetailNodes methods, which
 * list every qualifying node of one row. Overlay column widths and the left offset are read from
 * display settings multiplied by the view's scale factor, written back divided by it, and clamped
 * between a per-setting minimum and 65536. The class also passes IUIControl members through to the
 * underlying control and adds tag data to clipboard copies.
 */
using Newtonsoft.Json;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.AbsolutInfoSupport;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.CommentInfoSupport;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense.SessionInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor
{
    /// <summary>
    /// Besides the text view, the class serves as an IDebugBlock for online value jobs, as an
    /// IUIControl by handing each member to the matching control member, and as a source of the
    /// selection aspect and the selected text for property pages and text consumers.
    /// </summary>
    public class IECPLTextEditor : PLITextView, IIECPLTextEditor, IDebugBlock, IUIControl, ISelectionAspects, ISelectedTextProvider
    {
        /// <summary>
        /// Start offset and length of one array index text inside a display name; GetDisplayName
        /// replaces each such span with "*".
        /// </summary>
        private class IndicesPath
        {
            public IndicesPath(int startPosition, int lengthPosition)
            {
                StartPosition = startPosition;
                LengthPosition = lengthPosition;
            }

            public int StartPosition { get; }

            public int LengthPosition { get; }
        }

        /// <summary>
        /// Upper bound used by EnsureMinMaxValueNotExceeded; that method compares against the
        /// literal 65536f, so the literal and this constant must be kept equal.
        /// </summary>
        private const int s_MaxValue = 65536;

        private bool m_AbsolutInfoMode;

        private bool m_DebugMode;

        private bool m_OnlineMode;

        private DebugManager m_DebugManager;

        private AbsolutInfoManager m_AbsolutInfoManager;

        private CommentManager m_CommentManager;

        private ShowTagCommentsValues m_CommentMode;

        /// <summary>
        /// -1 means the left offset has not been loaded yet; LoadOverlaySettings reads the stored
        /// value only while the field still holds -1.
        /// </summary>
        private int m_InfoLeft = -1;

        /// <summary>
        /// Only stored and returned here; the editor itself never reads it.
        /// </summary>
        private bool m_NavigatorSyncMode = true;

        private PropertySelectionProvider m_PropertyPageSelectionProvider;

        private IIntellisenseSessionInfoSupport m_IntellisenseSessionInfoSupport;

        /// <summary>
        /// Cached answer of IsNetwork. It stays null until a parent block is found, so a failed
        /// lookup is tried again on the next access.
        /// </summary>
        private bool? m_IsNetwork;

        private IDisplaySettings m_DisplaySettings;

        /// <summary>
        /// True only while UpdateDisplaySettings writes the current widths back;
        /// UpdateOverlayBounds does nothing in that time, so it doesn't reload settings that are
        /// partly written.
        /// </summary>
        private bool m_DuringUpdate;

        /// <summary>
        /// When false, LoadOverlaySettings, UpdateFromDisplaySettings and UpdateDisplaySettings
        /// return at once, and the column widths keep whatever callers assign (-1 by default).
        /// </summary>
        private bool m_UseGlobalOverlaySettings;

        /// <summary>
        /// Turns the absolute address overlay on or off. The flag is kept even in debug mode, so
        /// the DebugMode setter can bring the overlay back when debugging ends.
        /// </summary>
        public bool AbsolutInfoMode
        {
            get
            {
                return m_AbsolutInfoMode;
            }
            set
            {
                // Events and manager changes happen only on a real change, but the repaint and the
                // toolbar event below run on every assignment, including one with the same value.
                if (m_AbsolutInfoMode != value)
                {
                    m_AbsolutInfoMode = value;
                    OnOverlayVisibilityChanged(EventArgs.Empty);
                    if (AbsolutInfoModeChanged != null)
                    {
                        AbsolutInfoModeChanged(this, new EventArgs());
                    }
                    // While debug mode is on, the debug manager owns the overlay area, so only the
                    // flag changes; the DebugMode setter creates the absolute info manager once
                    // debugging stops.
                    if (!m_DebugMode)
                    {
                        if (m_AbsolutInfoMode)
                        {
                            // The new manager is initialized before the comment manager is
                            // dropped, so the two overlays never both stay active after this
                            // setter.
                            m_AbsolutInfoManager = new AbsolutInfoManager(this);
                            m_AbsolutInfoManager.Init();
                            if (m_CommentManager != null)
                            {
                                m_CommentManager.Reset();
                                m_CommentManager.Dispose();
                                m_CommentManager = null;
                            }
                        }
                        else
                        {
                            // This branch needs an existing manager. Whenever the flag is true
                            // outside debug mode, either this setter or the DebugMode setter has
                            // created it.
                            m_AbsolutInfoManager.Reset();
                            m_AbsolutInfoManager.Dispose();
                            m_AbsolutInfoManager = null;
                            // Turning absolute info off brings the comment overlay back, provided
                            // a comment kind is selected and no comment manager exists yet.
                            if (m_CommentMode != ShowTagCommentsValues.None && m_CommentManager == null)
                            {
                                m_CommentManager = new CommentManager(this);
                                m_CommentManager.Init();
                            }
                        }
                    }
                }
                // Repaints and asks for a toolbar refresh even when the value was unchanged.
                Invalidate();
                if (FireUpdateToolbar != null)
                {
                    FireUpdateToolbar(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Selects which tag comment text GetComment returns, or None to hide comments.
        /// </summary>
        public ShowTagCommentsValues CommentMode
        {
            get
            {
                return m_CommentMode;
            }
            set
            {
                if (m_CommentMode != value)
                {
                    m_CommentMode = value;
                    OnOverlayVisibilityChanged(EventArgs.Empty);
                    if (CommentModeChanged != null)
                    {
                        CommentModeChanged(this, new EventArgs());
                    }
                    // No comment manager is kept while comments are off or while the debug or
                    // absolute info overlay owns the area. The mode value is still stored, so the
                    // DebugMode and AbsolutInfoMode setters can recreate the manager later.
                    if (m_CommentMode == ShowTagCommentsValues.None || m_DebugMode || m_AbsolutInfoMode)
                    {
                        if (m_CommentManager != null)
                        {
                            m_CommentManager.Reset();
                            m_CommentManager.Dispose();
                            m_CommentManager = null;
                        }
                    }
                    else if (m_CommentMode != ShowTagCommentsValues.None && m_CommentManager == null)
                    {
                        // A manager is created only if none exists. Switching between two comment
                        // kinds keeps the same manager, and GetComment reads CommentMode on each
                        // call, so the new kind appears after the repaint below.
                        m_CommentManager = new CommentManager(this);
                        m_CommentManager.Init();
                    }
                }
                Invalidate();
                if (FireUpdateToolbar != null)
                {
                    FireUpdateToolbar(this, new EventArgs());
                }
            }
        }

        public DebugManager DebugManager
        {
            get
            {
                return m_DebugManager;
            }
        }

        public CommentManager CommentManager
        {
            get
            {
                return m_CommentManager;
            }
        }

        public AbsolutInfoManager AbsolutInfoManager
        {
            get
            {
                return m_AbsolutInfoManager;
            }
        }

        /// <summary>
        /// The four column widths use -1 for "not set"; LoadOverlaySettings fills only those still
        /// at -1 from the display settings, scaled to the view.
        /// </summary>
        public int ColumnNameWidth { get; set; } = -1;

        public int ColumnAbsValueWidth { get; set; } = -1;

        public int ColumnDebugValueWidth { get; set; } = -1;

        public int ColumnCommentWidth { get; set; } = -1;

        public int InfoLeft
        {
            get
            {
                return m_InfoLeft;
            }
            set
            {
                m_InfoLeft = value;
            }
        }

        public bool NavigatorSyncMode
        {
            get
            {
                return m_NavigatorSyncMode;
            }
            set
            {
                m_NavigatorSyncMode = value;
            }
        }

        /// <summary>
        /// Widened to the overlay manager's wanted width, so the reported content is never narrower
        /// than the overlay columns need.
        /// </summary>
        public override Size ContentSize
        {
            get
            {
                Size contentSize = base.ContentSize;
                int wantedWidth = base.OverlayManager.CalculateWantedWidth();
                if (contentSize.Width < wantedWidth)
                {
                    contentSize.Width = wantedWidth;
                }
                return contentSize;
            }
        }

        /// <summary>
        /// Returns null and ignores assignments in this class. Derived editors supply the provider
        /// that DisplaySettings and ClipboardCopyHook query.
        /// </summary>
        public virtual ILanguageServiceProvider LanguageServiceProvider
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public event EventHandler AbsolutInfoModeChanged;

        public event EventHandler CommentModeChanged;

        public event EventHandler FireUpdateToolbar;

        /// <summary>
        /// Raised with null event arguments, so handlers must not read the arguments.
        /// </summary>
        protected virtual void OnRequestJobUpdate()
        {
            if (this.RequestJobUpdate != null)
            {
                this.RequestJobUpdate(this, (JobUpdateEventArgs)null);
            }
        }

        /// <summary>
        /// Raised only while the editor has keyboard focus; unfocused editors don't ask for
        /// register values.
        /// </summary>
        protected virtual void OnUpdateRegisterDebugValues()
        {
            if (Focused && UpdateRegisterDebugValues != null)
            {
                UpdateRegisterEventArgs e = new UpdateRegisterEventArgs();
                UpdateRegisterDebugValues(this, e);
            }
        }

        /// <summary>
        /// Passing false keeps the overlay widths out of the shared display settings: nothing is
        /// loaded from them or written back.
        /// </summary>
        public IECPLTextEditor(bool useGlobalOverlaySettings = true)
        {
            base.Name = "PLTextEditor";
            base.IntellisenseProvider = new TEIntellisenseProvider(this);
            m_PropertyPageSelectionProvider = new PropertySelectionProvider(this);
            m_UseGlobalOverlaySettings = useGlobalOverlaySettings;
        }

        /// <summary>
        /// Returns the ident's display text with every array index of its access path replaced by
        /// "*". For "Arr[3,12].x" with access objects Arr (an array) and x: Arr matches at 0, so
        /// the scan moves to 3. The index text "3,12" gives spans (4,1) and (6,2), and the scan
        /// moves to 8. Then x matches through "].x". The rebuild writes "Arr[" "*" "," "*" "].x",
        /// giving "Arr[*,*].x".
        /// </summary>
        public string GetDisplayName(IIdent ident)
        {
            if (ident == null)
            {
                return string.Empty;
            }
            // Idents that aren't storage objects, or that have no access objects, come back as
            // plain Display() text.
            if (!(ident is ISimaticStorage) || ((ISimaticStorage)ident).BaseAccessObjects == null || ((ISimaticStorage)ident).BaseAccessObjects.Length == 0)
            {
                return ident.Display();
            }
            int scanPosition = 0;
            string displayName = ident.Display();
            string matchedSegment = string.Empty;
            List<IndicesPath> indexPaths = new List<IndicesPath>();
            IBaseAccessObject[] baseAccessObjects = ((ISimaticStorage)ident).BaseAccessObjects;
            foreach (IBaseAccessObject baseAccessObject in baseAccessObjects)
            {
                // An access object whose name doesn't occur after the scan position is skipped and
                // leaves the scan position where it was.
                if (displayName.IndexOf(baseAccessObject.Name, scanPosition) > -1)
                {
                    matchedSegment = displayName.Substring(scanPosition, displayName.IndexOf(baseAccessObject.Name, scanPosition) + baseAccessObject.Name.Length - scanPosition);
                    scanPosition += matchedSegment.Length;
                    // After an array-typed segment, the scan skips the '[' found at scanPosition and
                    // records each comma-separated index as a start and length. This assumes the
                    // bracket comes right after the name.
                    if (baseAccessObject.Type.TypeClass == TypeClass.Array && displayName.IndexOf('[', scanPosition) > -1 && displayName.IndexOf(']', scanPosition) > -1)
                    {
                        int indexPosition = scanPosition + 1;
                        string s = displayName.Substring(indexPosition, displayName.IndexOf(']', indexPosition) - indexPosition);
                        string[] indexTexts = s.Split(',');
                        for (int j = 0; j < indexTexts.Length; j++)
                        {
                            if (j > 0)
                            {
                                indexPosition++;
                            }
                            indexPaths.Add(new IndicesPath(indexPosition, indexTexts[j].Length));
                            indexPosition += indexTexts[j].Length;
                        }
                        scanPosition = indexPosition;
                    }
                }
            }
            // Copies the text between recorded spans and puts "*" in place of each span. The spans
            // were recorded left to right, so copyPosition only moves forward.
            StringBuilder stringBuilder = new StringBuilder();
            int copyPosition = 0;
            for (int k = 0; k < indexPaths.Count; k++)
            {
                stringBuilder.Append(displayName.Substring(copyPosition, indexPaths[k].StartPosition - copyPosition));
                stringBuilder.Append("*");
                copyPosition = indexPaths[k].StartPosition + indexPaths[k].LengthPosition;
            }
            stringBuilder.Append(displayName.Substring(copyPosition));
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Looks up the ident's tag info through the language services of the current logic and
        /// returns its comment, or the hierarchical comment in WithBlockAttribute mode. Any missing
        /// link in that chain, or a null comment, gives an empty string, never null.
        /// </summary>
        public string GetComment(IIdent ident)
        {
            string result = "";
            if (ident == null || CommentMode == ShowTagCommentsValues.None)
            {
                return result;
            }
            IUseLanguageServices languageServicesUser = base.ViewLogic.PLLogic as IUseLanguageServices;
            if (languageServicesUser != null)
            {
                ILanguageServiceProvider languageServiceProvider = languageServicesUser.LanguageServiceProvider;
                if (languageServiceProvider != null)
                {
                    ITagInfoFactory languageService = languageServiceProvider.GetLanguageService<ITagInfoFactory>();
                    if (languageService != null)
                    {
                        ITagInfo tagInfo = languageService.CreateFromIdent(ident);
                        if (tagInfo != null)
                        {
                            if (CommentMode == ShowTagCommentsValues.WithBlockAttribute)
                            {
                                result = tagInfo.HierarchicalComment;
                            }
                            else
                            {
                                result = tagInfo.Comment;
                            }
                        }
                    }
                }
            }
            if (result == null)
            {
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Maps visible line numbers to the first node on that row that can carry a comment. It
        /// walks VisibleSizeRC.Height rows from VisibleLocationRC.Y, skips rows with no logical
        /// line, and steps through the row's nodes with NextEditVisibleNode until the line number
        /// changes or the end of text is reached.
        /// </summary>
        public virtual Dictionary<int, ITEAbsolutInfoNode> GetCommentNodes()
        {
            IPLITree tree = base.ViewLogic.PLLogic.Tree;
            Dictionary<int, ITEAbsolutInfoNode> dictionary = new Dictionary<int, ITEAbsolutInfoNode>();
            int visibleRow = 0;
            Point visibleLocationRC = base.VisibleLocationRC;
            visibleRow = visibleLocationRC.Y;
            for (int lineCount = 0; lineCount < base.VisibleSizeRC.Height; lineCount++, visibleRow++)
            {
                int logicalLineNo = tree.GetLogicalLineNo(visibleRow);
                if (logicalLineNo <= -1)
                {
                    continue;
                }
                IPLINode iPLINode = tree.FirstVisibleNodeOfLine(visibleRow);
                int visibleLineNumber;
                int nodeLineNumber = visibleLineNumber = iPLINode.VisibleLineNumber;
                while (visibleLineNumber == nodeLineNumber && !iPLINode.IsEoT)
                {
                    ITEAbsolutInfoNode iTEAbsolutInfoNode = iPLINode as ITEAbsolutInfoNode;
                    // Rejects nodes without an ident, idents that are IConstant with Constant
                    // scope, and idents that are IAufDBBlock or IFCBlock; every other ident
                    // qualifies.
                    if (iTEAbsolutInfoNode != null && iTEAbsolutInfoNode.Ident != null && (!(iTEAbsolutInfoNode.Ident is IConstant) || iTEAbsolutInfoNode.Ident.Scope != OperandScope.Constant) && !(iTEAbsolutInfoNode.Ident is IAufDBBlock) && !(iTEAbsolutInfoNode.Ident is IFCBlock))
                    {
                        ISCLElementAccess iBRIVOBEXElementAccess = iPLINode as ISCLElementAccess;
                        // A node that is an BRIVOBEX element access counts only when IsElementAccess is
                        // set.
                        if (iBRIVOBEXElementAccess == null || iBRIVOBEXElementAccess.IsElementAccess)
                        {
                            // The break after Add keeps one entry per row, so the dictionary holds
                            // at most VisibleSizeRC.Height entries.
                            dictionary.Add(iPLINode.VisibleLineNumber, iTEAbsolutInfoNode);
                            break;
                        }
                    }
                    iPLINode = iPLINode.NextEditVisibleNode();
                    nodeLineNumber = iPLINode.VisibleLineNumber;
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Returns null in this class, whereas the debug and symbolic/absolute detail methods
        /// return lists; derived editors override it.
        /// </summary>
        public virtual List<ITEAbsolutInfoNode> GetCommentDetailNodes(int visibleLineNumber)
        {
            return null;
        }

        /// <summary>
        /// Same row walk as GetCommentNodes, but a node qualifies only if its ident is a storage
        /// object outside the Temp section. Each entry wraps the node, the ident's RefId, the
        /// node's UId and one debug info for each access mode GetDebugInfoAccessModes reports.
        /// </summary>
        public virtual Dictionary<int, ITEDebugElement> GetDebugNodes()
        {
            IPLITree tree = base.ViewLogic.PLLogic.Tree;
            Dictionary<int, ITEDebugElement> dictionary = new Dictionary<int, ITEDebugElement>();
            int visibleRow = 0;
            Point visibleLocationRC = base.VisibleLocationRC;
            visibleRow = visibleLocationRC.Y;
            for (int lineCount = 0; lineCount < base.VisibleSizeRC.Height; lineCount++, visibleRow++)
            {
                int logicalLineNo = tree.GetLogicalLineNo(visibleRow);
                if (logicalLineNo <= -1)
                {
                    continue;
                }
                IPLINode iPLINode = tree.FirstVisibleNodeOfLine(visibleRow);
                int visibleLineNumber;
                int nodeLineNumber = visibleLineNumber = iPLINode.VisibleLineNumber;
                while (visibleLineNumber == nodeLineNumber && !iPLINode.IsEoT)
                {
                    ITEAbsolutInfoNode iTEAbsolutInfoNode = iPLINode as ITEAbsolutInfoNode;
                    if (iTEAbsolutInfoNode != null && iTEAbsolutInfoNode.Ident != null && iTEAbsolutInfoNode.Ident is ISimaticStorage && (iTEAbsolutInfoNode.Ident as ISimaticStorage).Section != Section.Temp)
                    {
                        List<ITEDebugInfo> debugInfos = new List<ITEDebugInfo>();
                        // The access modes are looked up per node UId, so an override can give one
                        // operand several value displays; by default the list has a single Default
                        // mode.
                        IEnumerable<DebugInfoAccessMode> debugInfoAccessModes = GetDebugInfoAccessModes(iPLINode.UId);
                        foreach (DebugInfoAccessMode item in debugInfoAccessModes)
                        {
                            debugInfos.Add(new DebugSupport.DebugInfo(item));
                        }
                        ITEDebugElement value = new DebugElement(iTEAbsolutInfoNode.Ident, new DebugItem(iPLINode, iTEAbsolutInfoNode.Ident.RefId, iPLINode.UId, debugInfos), null);
                        dictionary.Add(iPLINode.VisibleLineNumber, value);
                        break;
                    }
                    iPLINode = iPLINode.NextEditVisibleNode();
                    nodeLineNumber = iPLINode.VisibleLineNumber;
                }
            }
            return dictionary;
        }

        /// <summary>
        /// No filter is applied here; overrides can narrow the unfiltered list.
        /// </summary>
        public virtual List<ITEDebugElement> GetDebugDetailNodes(int visibleLineNumber)
        {
            return GetDebugDetailNodesUnfiltered(visibleLineNumber);
        }

        /// <summary>
        /// Lists every qualifying debug node of one visible line, from its first to its last
        /// visible node inclusive. A negative line number gives an empty list.
        /// </summary>
        public virtual List<ITEDebugElement> GetDebugDetailNodesUnfiltered(int visibleLineNumber)
        {
            IPLITree tree = base.ViewLogic.PLLogic.Tree;
            List<ITEDebugElement> debugElements = new List<ITEDebugElement>();
            if (visibleLineNumber > -1)
            {
                IPLINode iPLINode = tree.FirstVisibleNodeOfLine(visibleLineNumber);
                IPLINode node = tree.LastVisibleNodeOfLine(visibleLineNumber);
                while (true)
                {
                    ITEAbsolutInfoNode iTEAbsolutInfoNode = iPLINode as ITEAbsolutInfoNode;
                    if (iTEAbsolutInfoNode != null && iTEAbsolutInfoNode.Ident != null && iTEAbsolutInfoNode.Ident is ISimaticStorage && (iTEAbsolutInfoNode.Ident as ISimaticStorage).Section != Section.Temp)
                    {
                        List<ITEDebugInfo> debugInfos = new List<ITEDebugInfo>();
                        IEnumerable<DebugInfoAccessMode> debugInfoAccessModes = GetDebugInfoAccessModes(iPLINode.UId);
                        foreach (DebugInfoAccessMode item in debugInfoAccessModes)
                        {
                            debugInfos.Add(new DebugSupport.DebugInfo(item));
                        }
                        ITEDebugElement item2 = new DebugElement(iTEAbsolutInfoNode.Ident, new DebugItem(iPLINode, iTEAbsolutInfoNode.Ident.RefId, iPLINode.UId, debugInfos), null);
                        debugElements.Add(item2);
                    }
                    // The test comes after the node is handled, so the last node of the line is
                    // still checked; a null node ends the walk, because the cast above turns it
                    // into a skipped entry.
                    if (iPLINode == null || iPLINode == node)
                    {
                        break;
                    }
                    iPLINode = iPLINode.NextEditVisibleNode();
                }
            }
            return debugElements;
        }

        /// <summary>
        /// Reports debug info for every UId in this class.
        /// </summary>
        public virtual bool HasDebugInfo(int uId)
        {
            return true;
        }

        /// <summary>
        /// One Default entry, so each debug element built here carries exactly one debug info
        /// unless an override adds modes.
        /// </summary>
        public virtual IEnumerable<DebugInfoAccessMode> GetDebugInfoAccessModes(int uId)
        {
            return new Collection<DebugInfoAccessMode>
            {
                DebugInfoAccessMode.Default
            };
        }

        /// <summary>
        /// Same row walk as GetCommentNodes for the symbolic/absolute overlay. A node qualifies if
        /// its ident is an IOperand that is neither an IConstant nor an IInterfaceAccess.
        /// </summary>
        public virtual Dictionary<int, ITEAbsolutInfoNode> GetSymAbsNodes()
        {
            IPLITree tree = base.ViewLogic.PLLogic.Tree;
            Dictionary<int, ITEAbsolutInfoNode> dictionary = new Dictionary<int, ITEAbsolutInfoNode>();
            int visibleRow = 0;
            Point visibleLocationRC = base.VisibleLocationRC;
            visibleRow = visibleLocationRC.Y;
            for (int lineCount = 0; lineCount < base.VisibleSizeRC.Height; lineCount++, visibleRow++)
            {
                int logicalLineNo = tree.GetLogicalLineNo(visibleRow);
                if (logicalLineNo <= -1)
                {
                    continue;
                }
                IPLINode iPLINode = tree.FirstVisibleNodeOfLine(visibleRow);
                int visibleLineNumber;
                int nodeLineNumber = visibleLineNumber = iPLINode.VisibleLineNumber;
                while (visibleLineNumber == nodeLineNumber && !iPLINode.IsEoT)
                {
                    ITEAbsolutInfoNode iTEAbsolutInfoNode = iPLINode as ITEAbsolutInfoNode;
                    if (iTEAbsolutInfoNode != null && iTEAbsolutInfoNode.Ident != null && iTEAbsolutInfoNode.Ident is IOperand && !(iTEAbsolutInfoNode.Ident is IConstant) && !(iTEAbsolutInfoNode.Ident is IInterfaceAccess))
                    {
                        dictionary.Add(iPLINode.VisibleLineNumber, iTEAbsolutInfoNode);
                        break;
                    }
                    iPLINode = iPLINode.NextEditVisibleNode();
                    nodeLineNumber = iPLINode.VisibleLineNumber;
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Lists every node of one visible line that passes the same filter as GetSymAbsNodes,
        /// walking first to last node inclusive; a negative line gives an empty list.
        /// </summary>
        public virtual List<ITEAbsolutInfoNode> GetSymAbsDetailNodes(int visibleLineNumber)
        {
            IPLITree tree = base.ViewLogic.PLLogic.Tree;
            List<ITEAbsolutInfoNode> symAbsNodes = new List<ITEAbsolutInfoNode>();
            if (visibleLineNumber > -1)
            {
                IPLINode iPLINode = tree.FirstVisibleNodeOfLine(visibleLineNumber);
                IPLINode node = tree.LastVisibleNodeOfLine(visibleLineNumber);
                while (true)
                {
                    ITEAbsolutInfoNode iTEAbsolutInfoNode = iPLINode as ITEAbsolutInfoNode;
                    if (iTEAbsolutInfoNode != null && iTEAbsolutInfoNode.Ident != null && iTEAbsolutInfoNode.Ident is IOperand && !(iTEAbsolutInfoNode.Ident is IConstant) && !(iTEAbsolutInfoNode.Ident is IInterfaceAccess))
                    {
                        symAbsNodes.Add(iTEAbsolutInfoNode);
                    }
                    if (iPLINode == null || iPLINode == node)
                    {
                        break;
                    }
                    iPLINode = iPLINode.NextEditVisibleNode();
                }
            }
            return symAbsNodes;
        }

        /// <summary>
        /// Without an override no job can be added: the value is null and the result is
        /// IdentNotFound.
        /// </summary>
        public virtual AppendJobResult AppendJob(IDebugJob job, int refId, int uId, DebugInfoAccessMode accessMode, out ITEDebugValue debugValue)
        {
            debugValue = null;
            return AppendJobResult.IdentNotFound;
        }

        public virtual IOperand GetOperandForValueInHalt(ITEDebugItem debugItem)
        {
            return null;
        }

        /// <summary>
        /// Raises the selection change again with the current range and selection state, so
        /// listeners resync after the logic has changed the text, as EndIntellisenseMode does.
        /// </summary>
        internal void ResetSelection()
        {
            OnSelectionChanged(this, new PLISelectionEventArgs(base.SelectionHandler.SelectionRange, base.SelectionHandler.HasSelection));
        }

        /// <summary>
        /// Paths that the ident manager leaves empty are rebuilt from the XML's SimpleAccess
        /// attributes as absolute addresses. For example, Range=Input, Width=Byte, ByteNumber=3
        /// gives "%ib3", and a Bit width adds ".BitNumber". The index identIndex counts Ident elements, so
        /// it must stay aligned with the returned list.
        /// </summary>
        public static IList<string> GetIdentPathsForXmlEnhanced(IIdentManagerExportImport identExportImport, string externalXml)
        {
            // The XML is parsed only if at least one ident came back with an empty path; otherwise
            // the list is returned as given.
            IList<string> identPathsForXml = identExportImport.GetIdentPathsForXml(externalXml);
            if (identPathsForXml.Contains(string.Empty))
            {
                // Comments and whitespace are skipped, so each Read moves between elements and
                // text only.
                XmlReaderSettings secureXmlReaderSettings = SecureXmlReaderSettings.CreateXmlReaderSettings();
                secureXmlReaderSettings.IgnoreComments = true;
                secureXmlReaderSettings.IgnoreWhitespace = true;
                XmlReader xmlReader = XmlReader.Create(new StringReader(externalXml), secureXmlReaderSettings);
                int identIndex = 0;
                while (xmlReader.Read())
                {
                    if (!xmlReader.IsStartElement() || !(xmlReader.Name == "Ident"))
                    {
                        continue;
                    }
                    // Paths that are already filled are kept; only empty or null entries are
                    // rebuilt.
                    if (string.IsNullOrEmpty(identPathsForXml[identIndex]))
                    {
                        // Moves forward to the next SimpleAccess element. The reader doesn't stop
                        // at the end of the current Ident, so it is expected inside it.
                        while (xmlReader.Name != "SimpleAccess")
                        {
                            xmlReader.Read();
                        }
                        string absolutePath = string.Empty;
                        string range = xmlReader["Range"];
                        // When an attribute is missing, the path is left empty. The index is
                        // still advanced before the continue, so every later Ident keeps its list
                        // entry.
                        if (range == null)
                        {
                            identIndex++;
                            continue;
                        }
                        // Range values other than Input, Output and Memory leave the prefix empty,
                        // and the width and number are still appended.
                        switch (range)
                        {
                            case "Input":
                                absolutePath = "%i";
                                break;
                            case "Output":
                                absolutePath = "%q";
                                break;
                            case "Memory":
                                absolutePath = "%m";
                                break;
                        }
                        string width = xmlReader["Width"];
                        if (width == null)
                        {
                            identIndex++;
                            continue;
                        }
                        // A Bit width matches no case and adds no letter; the bit number is
                        // appended below. Range=Memory, Width=Bit, ByteNumber=10, BitNumber=2
                        // gives "%m" + "10" + ".2" = "%m10.2".
                        switch (width)
                        {
                            case "Byte":
                                absolutePath += "b";
                                break;
                            case "Word":
                                absolutePath += "w";
                                break;
                            case "DWord":
                                absolutePath += "d";
                                break;
                        }
                        string byteNumber = xmlReader["ByteNumber"];
                        if (byteNumber == null)
                        {
                            identIndex++;
                            continue;
                        }
                        absolutePath += byteNumber;
                        if (width.Equals("Bit"))
                        {
                            string bitNumber = xmlReader["BitNumber"];
                            if (bitNumber == null)
                            {
                                identIndex++;
                                continue;
                            }
                            absolutePath = absolutePath + "." + bitNumber;
                        }
                        // Written only when all needed attributes were present; the list returned
                        // by the ident manager is changed in place and returned.
                        identPathsForXml[identIndex] = absolutePath;
                    }
                    identIndex++;
                }
                xmlReader.Close();
            }
            return identPathsForXml;
        }

        /// <summary>
        /// Starts an intellisense session only if the logic isn't already in one. If one is
        /// running, or the logic isn't an IECPLLogic, or it returns no data, data stays null: the
        /// session is ended, the selection is re-announced, and the method returns false.
        /// </summary>
        public virtual bool TryStartIntellisenseMode(ChangeRange crTarget, bool startedByShortCut, out IntellisenseDataExtended data)
        {
            data = null;
            if (!base.ViewLogic.PLLogic.IntellisenseMode)
            {
                base.ViewLogic.PLLogic.StartIntellisenseMode(crTarget, startedByShortCut);
                if (base.ViewLogic.PLLogic is IECPLLogic iECPLLogic)
                {
                    data = iECPLLogic.GetIntellisenseData(crTarget, startedByShortCut);
                }
            }
            if (data == null)
            {
                EndIntellisenseMode(null, crTarget);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing once the logic is missing or disposed. A null target falls back to the
        /// current selection range.
        /// </summary>
        public virtual void EndIntellisenseMode(string finishText, ChangeRange crTarget)
        {
            if (base.ViewLogic?.PLLogic != null && !base.ViewLogic.PLLogic.Disposed)
            {
                if (crTarget == null)
                {
                    crTarget = base.SelectionHandler.SelectionRange;
                }
                base.ViewLogic.PLLogic.EndIntellisenseMode(finishText, crTarget);
                ResetSelection();
            }
        }

        /// <summary>
        /// Debug mode takes the overlay area over from the other two managers. Switching it off
        /// disposes the debug manager and restores the absolute info overlay if its flag is set, or
        /// else the comment overlay if a comment kind is selected. Unlike the other two mode
        /// setters, it repaints only on a real change and raises no toolbar event.
        /// </summary>
        public virtual bool DebugMode
        {
            get
            {
                return m_DebugMode;
            }
            set
            {
                if (m_DebugMode != value)
                {
                    m_DebugMode = value;
                    OnOverlayVisibilityChanged(EventArgs.Empty);
                    if (m_DebugMode)
                    {
                        m_DebugManager = new DebugManager(this);
                        m_DebugManager.Init();
                        if (m_AbsolutInfoMode && m_AbsolutInfoManager != null)
                        {
                            m_AbsolutInfoManager.Reset();
                            m_AbsolutInfoManager.Dispose();
                            m_AbsolutInfoManager = null;
                        }
                        // If the comment mode is None there is no comment manager to drop, since
                        // the CommentMode setter disposes it in that case.
                        if (m_CommentMode != ShowTagCommentsValues.None && m_CommentManager != null)
                        {
                            m_CommentManager.Reset();
                            m_CommentManager.Dispose();
                            m_CommentManager = null;
                        }
                    }
                    else
                    {
                        if (m_DebugManager != null)
                        {
                            m_DebugManager.Reset();
                            m_DebugManager.Dispose();
                            m_DebugManager = null;
                        }
                        if (m_AbsolutInfoMode)
                        {
                            if (m_AbsolutInfoManager == null)
                            {
                                m_AbsolutInfoManager = new AbsolutInfoManager(this);
                                m_AbsolutInfoManager.Init();
                            }
                        }
                        else if (m_CommentMode != ShowTagCommentsValues.None && m_CommentManager == null)
                        {
                            m_CommentManager = new CommentManager(this);
                            m_CommentManager.Init();
                        }
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Only stored and returned here; this class doesn't read it itself.
        /// </summary>
        public bool OnlineMode
        {
            get
            {
                return m_OnlineMode;
            }
            set
            {
                m_OnlineMode = value;
            }
        }

        public event JobUpdateHandler RequestJobUpdate;

        public event RegisterUpdateHandler UpdateRegisterDebugValues;

        /// <summary>
        /// Without a debug manager the job is left unfilled and true is returned; otherwise the
        /// manager's result is returned.
        /// </summary>
        public virtual bool FillJob(IDebugJob job, Rectangle screenRectangle, int uID)
        {
            return DebugManager == null || DebugManager.RequestDebugValues(job, screenRectangle, uID);
        }

        public virtual bool FillJob(IDebugJob job, Rectangle screenRectangle, int[] uIDs)
        {
            return DebugManager == null || DebugManager.RequestDebugValues(job, screenRectangle, uIDs);
        }

        /// <summary>
        /// Clears the debug manager's values, if there is a manager; the job itself is not touched
        /// here.
        /// </summary>
        public virtual void Cleanup()
        {
            if (DebugManager != null)
            {
                DebugManager.CleanupDebugValues();
            }
        }

        void IDebugBlock.Update()
        {
            Invalidate();
        }

        /// <summary>
        /// Forced values are shown by repainting the whole editor; the given UIds don't narrow the
        /// repaint.
        /// </summary>
        public virtual void UpdateForcedIdents(int[] uIDs)
        {
            Invalidate();
        }

        /// <summary>
        /// Reloads the widths from the display settings and then passes the new bounds to each
        /// manager that exists. Skipped while UpdateDisplaySettings is writing.
        /// </summary>
        public void UpdateOverlayBounds()
        {
            if (!m_DuringUpdate)
            {
                UpdateFromDisplaySettings();
                if (m_AbsolutInfoManager != null)
                {
                    m_AbsolutInfoManager.UpdateOverlayBounds();
                }
                if (m_CommentManager != null)
                {
                    m_CommentManager.UpdateOverlayBounds();
                }
                if (m_DebugManager != null)
                {
                    m_DebugManager.UpdateOverlayBounds();
                }
            }
        }

        public void Activate()
        {
        }

        public IUIControl ActiveUIControl
        {
            get
            {
                // Searches the child UI elements for the one with focus.
                return AbstractUIControlWindowless.FindFocusedUIControl(base.ChildUIElements);
            }
        }

        public void AddUIControl(IUIControl control)
        {
            AbstractUIControlWindowless.AddUIControlToCollection(control, base.ChildUIElements);
        }

        /// <summary>
        /// Builds a new collection on each access, so changes to it don't alter the editor's
        /// children.
        /// </summary>
        public IList<IUIControl> ChildControls
        {
            get
            {
                return AbstractUIControlWindowless.CreateChildControlCollection(this);
            }
        }

        public System.Drawing.Size ClientSize
        {
            get
            {
                Rectangle clientRectangle = base.ClientRectangle;
                return new System.Drawing.Size(clientRectangle.Width, clientRectangle.Height);
            }
        }

        public void Deactivate()
        {
        }

        /// <summary>
        /// Returns false and paints nothing; the editor draws itself through the normal control
        /// painting.
        /// </summary>
        public bool PaintElementAndChildren(Rectangle targetBounds, Graphics g, PaintEventArgs p)
        {
            return false;
        }

        public int GetChildIndex(IUIControl child)
        {
            return AbstractUIControlWindowless.FindChildIndex(child, base.ChildUIElements);
        }

        public object Instance
        {
            get
            {
                return this;
            }
        }

        public ReceiveClipViewScreenBoundsDelegate ReceiveClipViewScreenBounds { get; set; }

        public Func<Point, Point> PointToScreenCalculator { get; set; }

        /// <summary>
        /// Creates a new wrapper on each access, so two reads never return the same object.
        /// </summary>
        public IUIControl ParentUIControl
        {
            get
            {
                if (base.Parent != null)
                {
                    return new UIControlWindowlessWrapper(base.Parent);
                }
                return null;
            }
        }

        public void RemoveUIControl(IUIControl control)
        {
            AbstractUIControlWindowless.RemoveUIControlfromCollection(control, base.ChildUIElements);
        }

        public void CorrectDrawToBitmap(Bitmap bmp, Rectangle targetRectangle)
        {
            DrawToBitmap(bmp, targetRectangle);
        }

        public void Select()
        {
        }

        /// <summary>
        /// Reports false for windowless activation and ignores assignments.
        /// </summary>
        public bool WindowlessActivated
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// This control always runs windowed; assignments are ignored.
        /// </summary>
        public bool WindowlessMode
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public Point LocationToHostElement
        {
            get
            {
                return base.LocationToHost;
            }
        }

        /// <summary>
        /// The explicit IUIControl members from here on pass each call to the matching member of
        /// the underlying control.
        /// </summary>
        bool IUIControl.Focus()
        {
            return Focus();
        }

        event EventHandler IUIControl.GotFocus
        {
            add
            {
                base.GotFocus += value;
            }
            remove
            {
                base.GotFocus -= value;
            }
        }

        event EventHandler IUIControl.LostFocus
        {
            add
            {
                base.LostFocus += value;
            }
            remove
            {
                base.LostFocus -= value;
            }
        }

        event CancelEventHandler IUIControl.Validating
        {
            add
            {
                base.Validating += value;
            }
            remove
            {
                base.Validating -= value;
            }
        }

        Graphics IUIControl.CreateGraphics()
        {
            return CreateGraphics();
        }

        bool IUIControl.IsDisposed
        {
            get
            {
                return IsDisposed;
            }
        }

        Point IUIControl.PointToScreen(Point point)
        {
            return PointToScreen(point);
        }

        Point IUIControl.PointToClient(Point point)
        {
            return PointToClient(point);
        }

        void IUIControl.SuspendLayout()
        {
            SuspendLayout();
        }

        void IUIControl.ResumeLayout()
        {
            ResumeLayout();
        }

        /// <summary>
        /// Uses the assigned calculator when there is one, and otherwise the control's own
        /// PointToScreen.
        /// </summary>
        public Point CalculatePointToScreen(Point point)
        {
            return PointToScreenCalculator?.Invoke(point) ?? PointToScreen(point);
        }

        /// <summary>
        /// True when the parent block of the compile unit is written in LAD or FBD. Only a found
        /// parent is cached; the other cases return false and are checked again on the next access.
        /// </summary>
        public bool IsNetwork
        {
            get
            {
                if (m_IsNetwork.HasValue)
                {
                    return m_IsNetwork.Value;
                }
                if (!(base.ViewLogic?.PLLogic is IIdentification identification))
                {
                    return false;
                }
                if (!(identification.DataTag is ICompileUnit compileUnit))
                {
                    return false;
                }
                IBlock parent = compileUnit.Parent;
                if (parent != null)
                {
                    m_IsNetwork = parent.Language == ProgrammingLanguage.LAD || parent.Language == ProgrammingLanguage.FBD;
                    return m_IsNetwork.Value;
                }
                return false;
            }
        }

        /// <summary>
        /// Widened the same way as ContentSize, so layout never gets a width below the overlay
        /// manager's wanted width.
        /// </summary>
        protected override Size CalculateWantedSize()
        {
            Size result = base.CalculateWantedSize();
            int wantedWidth = base.OverlayManager.CalculateWantedWidth();
            if (result.Width < wantedWidth)
            {
                result.Width = wantedWidth;
            }
            return result;
        }

        /// <summary>
        /// Adds tag data to a copy only when the selection covers one whole token. The range is
        /// grown to unit granularity, must pass CanExtendClipboardDataObject, must start at offset
        /// 0 and must end at the end of its node.
        /// </summary>
        protected override void ExtendClipboardDataObject(ref IDataObject dataObject)
        {
            if (!base.SelectionHandler.HasSelection)
            {
                return;
            }
            ChangeRange changeRange = new ChangeRange(base.SelectionHandler.StartSelectionRangeNode, base.SelectionHandler.EndSelectionRangeNode, ChangeNodeGranularity.TokenGranularity);
            changeRange = new ChangeRange(changeRange, copyBeginningNode: true, copyEndingNode: false, ChangeNodeOrientation.Before, ChangeNodeOrientation.After, ChangeNodeGranularity.UnitGranularity);
            if (!changeRange.HasRange || !CanExtendClipboardDataObject(changeRange) || changeRange.StartOffset != 0 || !changeRange.End.IsAtEndOfNode)
            {
                return;
            }
            ICoreObject iCoreObject = null;
            // A plain simple access without a modifier that isn't a structured tag access uses its
            // tag object's own clipboard format; every other case falls back to the CF_TAGS text
            // from PLINode2CFTags.
            if (GetIdent(changeRange.StartNode) is ISimpleAccess simpleAccess && simpleAccess.SimAccModifier == SimpleAccessModifier.None && !(simpleAccess is IStructuredTagAccess))
            {
                iCoreObject = simpleAccess.TagRef;
            }
            IClipboardFormattable clipboardFormattable = null;
            if (iCoreObject != null)
            {
                // If the tag object offers no IClipboardFormattable, the result is null and
                // nothing is added to the data object.
                clipboardFormattable = (iCoreObject.GetCoreService(typeof(IClipboardFormattable)) as IClipboardFormattable);
            }
            else
            {
                string cfTags = PLINode2CFTags(changeRange.StartNode);
                if (!string.IsNullOrEmpty(cfTags))
                {
                    clipboardFormattable = new GenericClipboardFormattable("CF_TAGS", cfTags);
                }
            }
            if (clipboardFormattable != null)
            {
                // Attach, Add and Detach must run in this order, so the formatter writes into the
                // given data object and releases it again.
                IIndependentFormatter independentFormatter = (IIndependentFormatter)base.ClipboardService.GetWritableFormatter(typeof(IIndependentFormatter));
                independentFormatter.Attach(dataObject);
                independentFormatter.Add(clipboardFormattable, ClipboardObjectRoles.ExternalFormat, null);
                independentFormatter.Detach();
            }
        }

        protected virtual bool CanExtendClipboardDataObject(ChangeRange selectionRange)
        {
            // By default the range must start and end in the same node; overrides can widen this.
            return selectionRange.StartNode == selectionRange.EndNode;
        }

        /// <summary>
        /// Returns null here, so ExtendClipboardDataObject takes the CF_TAGS path unless a derived
        /// editor maps nodes to idents.
        /// </summary>
        public virtual IIdent GetIdent(IPLINode node)
        {
            return null;
        }

        /// <summary>
        /// Returns null here, so no CF_TAGS entry is added without an override.
        /// </summary>
        protected internal virtual string PLINode2CFTags(IPLINode node)
        {
            return null;
        }

        public override void ClipboardCopyHook(IDataObject dataObject)
        {
            if (dataObject != null)
            {
                // The language service sees the data object before the base class handles the
                // copy.
                IEditorClipboardHook languageService = LanguageServiceProvider.GetLanguageService<IEditorClipboardHook>();
                if (languageService != null)
                {
                    languageService.OnCopy(dataObject);
                }
            }
            base.ClipboardCopyHook(dataObject);
        }

        /// <summary>
        /// Resolved from the language service provider on first use and cached. While no provider
        /// or service exists, null is returned and the lookup is retried on the next access.
        /// </summary>
        public IDisplaySettings DisplaySettings
        {
            get
            {
                if (m_DisplaySettings == null && LanguageServiceProvider != null)
                {
                    object languageService = LanguageServiceProvider.GetLanguageService(typeof(IDisplaySettings));
                    if (languageService != null)
                    {
                        m_DisplaySettings = (IDisplaySettings)languageService;
                    }
                }
                return m_DisplaySettings;
            }
        }

        /// <summary>
        /// For network blocks the overlays get light gray 1-pixel borders: left on the first, right
        /// on the last, and top and bottom on all. The overlay settings are loaded next, and then
        /// the intellisense session support is created and configured with the host element and the
        /// auto-completion window settings, which are null without display settings.
        /// </summary>
        public override void InitView()
        {
            base.InitView();
            if (IsNetwork)
            {
                List<OverlayBase> allOverlays = base.OverlayManager.GetAllOverlays();
                if (allOverlays != null && allOverlays.Count > 0)
                {
                    allOverlays[0].BorderLeft = new Borderline(Borderline.Linestyles.Solid, Color.FromArgb(220, 220, 220), 1);
                    allOverlays[allOverlays.Count - 1].BorderRight = new Borderline(Borderline.Linestyles.Solid, Color.FromArgb(220, 220, 220), 1);
                    allOverlays.ForEach(delegate (OverlayBase overlay)
                    {
                        overlay.BorderTop = new Borderline(Borderline.Linestyles.Solid, Color.FromArgb(220, 220, 220), 1);
                        overlay.BorderBottom = new Borderline(Borderline.Linestyles.Solid, Color.FromArgb(220, 220, 220), 1);
                    });
                }
            }
            LoadOverlaySettings();
            m_IntellisenseSessionInfoSupport = new TEIntellisenseSessionInfoSupport();
            IAutoCompletionWindowSettings autoCompletionWindowSettings = DisplaySettings?.GetSetting<IAutoCompletionWindowSettings>("AutoCompletionDialog", null);
            m_IntellisenseSessionInfoSupport.Configure(FindHostElement(), autoCompletionWindowSettings);
        }

        private void LoadOverlaySettings()
        {
            if (!m_UseGlobalOverlaySettings)
            {
                return;
            }
            // Only values still at -1 are loaded, so widths a caller set before InitView are kept.
            if (InfoLeft == -1)
            {
                if (IsNetwork)
                {
                    InfoLeft = GetScaledDisplaySetting("BRIVOBEX.NetworkOverlayLeft");
                }
                else
                {
                    // A stored -1 is kept as -1, the "not set" mark. Scaling would clamp it to the
                    // minimum 0, for example -1 × 1.5 = -1.5, which becomes 0. The cast needs the
                    // setting to be present as a boxed int.
                    int storedOverlayLeft = (int)DisplaySettings["BRIVOBEX.IECPLOverlayLeft"];
                    InfoLeft = ((storedOverlayLeft == -1) ? storedOverlayLeft : GetScaledDisplaySetting("BRIVOBEX.IECPLOverlayLeft"));
                }
            }
            if (ColumnNameWidth == -1)
            {
                ColumnNameWidth = GetScaledDisplaySetting("BRIVOBEX.IECPLOverlayColumnNameWidth");
            }
            if (ColumnAbsValueWidth == -1)
            {
                ColumnAbsValueWidth = GetScaledDisplaySetting("BRIVOBEX.IECPLOverlayColumnAbsValueWidth");
            }
            if (ColumnDebugValueWidth == -1)
            {
                ColumnDebugValueWidth = GetScaledDisplaySetting("BRIVOBEX.IECPLOverlayColumnDebugValueWidth");
            }
            if (ColumnCommentWidth == -1)
            {
                ColumnCommentWidth = GetScaledDisplaySetting("BRIVOBEX.IECPLOverlayColumnCommentWidth");
            }
            HandleResizeMode(true);
        }

        /// <summary>
        /// Unlike LoadOverlaySettings, this overwrites all five values and keeps no stored -1
        /// aside, so a stored left offset of -1 comes back as 0 after clamping.
        /// </summary>
        protected void UpdateFromDisplaySettings()
        {
            if (!m_UseGlobalOverlaySettings)
            {
                return;
            }
            if (IsNetwork)
            {
                InfoLeft = GetScaledDisplaySetting("BRIVOBEX.NetworkOverlayLeft");
            }
            else
            {
                InfoLeft = GetScaledDisplaySetting("BRIVOBEX.IECPLOverlayLeft");
            }
            ColumnNameWidth = GetScaledDisplaySetting("BRIVOBEX.IECPLOverlayColumnNameWidth");
            ColumnAbsValueWidth = GetScaledDisplaySetting("BRIVOBEX.IECPLOverlayColumnAbsValueWidth");
            ColumnDebugValueWidth = GetScaledDisplaySetting("BRIVOBEX.IECPLOverlayColumnDebugValueWidth");
            ColumnCommentWidth = GetScaledDisplaySetting("BRIVOBEX.IECPLOverlayColumnCommentWidth");
        }

        /// <summary>
        /// The core object of the compile unit being edited; null when there is no logic or the
        /// logic isn't an IECPLLogic.
        /// </summary>
        public override object WorkedOnObject
        {
            get
            {
                if (base.ViewLogic == null || base.ViewLogic.PLLogic == null)
                {
                    return null;
                }
                if (!(base.ViewLogic.PLLogic is IECPLLogic iECPLLogic))
                {
                    return null;
                }
                ICompileUnit compileUnit = iECPLLogic.CompileUnit;
                return compileUnit.CoreObject;
            }
        }

        /// <summary>
        /// Only the property page aspect is answered; every other id gets null.
        /// </summary>
        public ILocalSelectionProvider Enquire(string id)
        {
            if (id == "FrameApplication.PropertyPage.AspectName")
            {
                return m_PropertyPageSelectionProvider;
            }
            return null;
        }

        string ISelectedTextProvider.SelectedText
        {
            get
            {
                // Empty when there is no selection handler, no range or no text.
                return base.SelectionHandler?.SelectionRange?.Text ?? string.Empty;
            }
        }

        /// <summary>
        /// Both helpers are released before the base dispose and their fields set to null, so a
        /// second Dispose skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_PropertyPageSelectionProvider != null)
            {
                m_PropertyPageSelectionProvider.Destroy();
                m_PropertyPageSelectionProvider = null;
            }
            if (m_IntellisenseSessionInfoSupport != null)
            {
                m_IntellisenseSessionInfoSupport.CleanUp();
                m_IntellisenseSessionInfoSupport = null;
            }
            base.Dispose(disposing);
        }

        protected void InitIntellisense(bool specialHandlingOfLibraryBlocks)
        {
            base.IntellisenseProvider.Init(specialHandlingOfLibraryBlocks);
        }

        /// <summary>
        /// Writes the current widths back as unscaled values, with m_DuringUpdate set so that
        /// UpdateOverlayBounds doesn't reload them in between.
        /// </summary>
        public void UpdateDisplaySettings()
        {
            if (m_UseGlobalOverlaySettings)
            {
                m_DuringUpdate = true;
                if (IsNetwork)
                {
                    UpdateDisplaySetting("BRIVOBEX.NetworkOverlayLeft", InfoLeft);
                }
                else
                {
                    UpdateDisplaySetting("BRIVOBEX.IECPLOverlayLeft", InfoLeft);
                }
                UpdateDisplaySetting("BRIVOBEX.IECPLOverlayColumnNameWidth", ColumnNameWidth);
                UpdateDisplaySetting("BRIVOBEX.IECPLOverlayColumnAbsValueWidth", ColumnAbsValueWidth);
                UpdateDisplaySetting("BRIVOBEX.IECPLOverlayColumnDebugValueWidth", ColumnDebugValueWidth);
                UpdateDisplaySetting("BRIVOBEX.IECPLOverlayColumnCommentWidth", ColumnCommentWidth);
                m_DuringUpdate = false;
            }
        }

        /// <summary>
        /// Multiplies the stored value by the view's scale factor and clamps it. A stored width of
        /// 150 at scale 1.25 gives 187.5, which Convert.ToInt32 rounds half-to-even to 188.
        /// </summary>
        private int GetScaledDisplaySetting(string settingId)
        {
            int currentValue = (int)DisplaySettings[settingId];
            int GetScaledValue()
            {
                float value = (float)currentValue * base.ScaleFactor;
                return EnsureMinMaxValueNotExceeded(value, settingId);
            }
            return GetScaledValue();
        }

        /// <summary>
        /// Stores the value divided by the scale factor. 188 at scale 1.25 gives 150.4, stored as
        /// 150, which makes the round trip from GetScaledDisplaySetting lossless for this case.
        /// </summary>
        private void UpdateDisplaySetting(string settingId, int currentValue)
        {
            int value = Get100PerCentValue(currentValue, settingId);
            DisplaySettings[settingId] = value;
        }

        private int Get100PerCentValue(int currentValue, string settingId)
        {
            // A scale factor of 0 makes a positive value infinite, which
            // EnsureMinMaxValueNotExceeded clamps to s_MaxValue.
            float value = (float)currentValue / base.ScaleFactor;
            return EnsureMinMaxValueNotExceeded(value, settingId);
        }

        /// <summary>
        /// The upper bound is checked first, then the setting's minimum, and only then is the value
        /// rounded to the nearest integer, halves to even. A column width of 80 becomes 100, and
        /// 70000 becomes 65536.
        /// </summary>
        private int EnsureMinMaxValueNotExceeded(float value, string settingId)
        {
            int minValue = GetMinValue(settingId);
            if (value > 65536f)
            {
                return s_MaxValue;
            }
            if (value < (float)minValue)
            {
                return minValue;
            }
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// The four column widths have a minimum of 100; any other id, including the two left
        /// offsets, has a minimum of 0.
        /// </summary>
        private int GetMinValue(string settingId)
        {
            if (settingId == "BRIVOBEX.IECPLOverlayColumnNameWidth" || settingId == "BRIVOBEX.IECPLOverlayColumnAbsValueWidth" || settingId == "BRIVOBEX.IECPLOverlayColumnDebugValueWidth" || settingId == "BRIVOBEX.IECPLOverlayColumnCommentWidth")
            {
                return 100;
            }
            return 0;
        }
    }
}
