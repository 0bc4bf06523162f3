// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLITextView, as the PLC languages name it: the windowless element that shows a PL tree as text; the PLC languages' text editor derives from it.
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.TextEditor.View;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLITextView : Siemens.Automation.UI.Controls.WindowlessFramework.UIElement, IPLITextView, ISelectionProvider
    {
        private object m_WorkedOnObject;
        private readonly PLIDrawSettings m_DrawSettings = new PLIDrawSettings();
        private readonly OverlayManager m_OverlayManager = new OverlayManager();
        private readonly PLIViewLogic m_ViewLogic = new PLIViewLogic();
        private readonly SelectionHandling m_SelectionHandler = new SelectionHandling();

        /// <summary>The height of a line's text, in pixels.</summary>
        public virtual int LineHeightPX => Font.Height;

        /// <summary>The height of a line with its spacing, in pixels.</summary>
        public virtual int LineHeightTotalPX => LineHeightPX;

        /// <summary>The size of one character of the view's (fixed-width) font, in pixels.</summary>
        public virtual Size CharSizePX => TextRenderer.MeasureText("W", Font, Size.Empty, TextFormatFlags.NoPadding);

        /// <summary>The first shown column and visible line.</summary>
        public Point VisibleLocationRC { get; set; }

        /// <summary>How many columns and lines the view shows.</summary>
        public virtual Size VisibleSizeRC
        {
            get
            {
                Size charSize = CharSizePX;
                return new Size(charSize.Width == 0 ? 0 : ClientRectangle.Width / charSize.Width, LineHeightTotalPX == 0 ? 0 : ClientRectangle.Height / LineHeightTotalPX);
            }
        }

        public Point CaretPositionRC => CaretHandler == null ? Point.Empty : CaretHandler.CaretPositionRC;

        public bool HasActiveCursorLine { get; set; }

        public Color ActiveCursorLineColor { get; set; }

        public bool CompareMode { get; set; }

        /// <summary>Whether the view shows its indicator column, its line numbers and its folding marks.</summary>
        public bool ShowIndicator { get; set; } = true;

        public bool ShowLinenumbers { get; set; }

        public bool ShowFolding { get; set; }

        public IPLICaretHandler CaretHandler { get; protected set; }

        public SelectionHandling SelectionHandler => m_SelectionHandler;

        public PLIDrawSettings DrawSettings => m_DrawSettings;

        public OverlayManager OverlayManager => m_OverlayManager;

        public PLIViewLogic ViewLogic => m_ViewLogic;

        /// <summary>The working context of the view: its logic's; null while it has no logic.</summary>
        public Siemens.Automation.Basics.IWorkingContext WorkingContext => m_ViewLogic.PLLogic?.WorkingContext;

        public IPLIMergeSupport MergeSupport { get; set; }

        public ICommandProcessor CommandProcessor { get; set; }

        public ICommandTarget CommandTarget { get; set; }

        #region Selection: the components selected in the view (the object worked on is the view's own)

        private ICollection m_SelectedComponents = new object[0];
        private object m_PrimarySelection;

        public event System.EventHandler SelectionChanging;

        public event System.EventHandler SelectionChanged;

        public event System.EventHandler DelayedSelectionChanged;

        public object PrimarySelection
        {
            get { return m_PrimarySelection; }
            set { SetSelection(value, WorkedOnObject, value == null ? new object[0] : new[] { value }); }
        }

        public IDomainSelectionProvider DomainSelection => this;

        public bool IsPrimaryBasedMultiSelection { get; private set; }

        public int SelectionCount => m_SelectedComponents.Count;

        public ICollection GetSelectedComponents() => m_SelectedComponents;

        public bool GetComponentSelected(object component) => m_SelectedComponents.Cast<object>().Contains(component);

        public bool IsTypeSelected(Type type) => m_SelectedComponents.Cast<object>().Any(type.IsInstanceOfType);

        public void SetSelectedComponents(ICollection components) => SetSelectedComponents(components, SelectionTypes.Replace);

        /// <summary>The components become the selection, the first of them the primary one.</summary>
        public void SetSelectedComponents(ICollection components, SelectionTypes selectionType) =>
            SetSelection(components?.Cast<object>().FirstOrDefault(), WorkedOnObject, components);

        public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents) =>
            SetSelection(primarySelection, workedOnObject, selectedComponents, false);

        public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents, bool isPrimaryBasedMultiSelection)
        {
            SelectionChanging?.Invoke(this, System.EventArgs.Empty);
            m_PrimarySelection = primarySelection;
            m_SelectedComponents = selectedComponents ?? new object[0];
            IsPrimaryBasedMultiSelection = isPrimaryBasedMultiSelection;
            SelectionChanged?.Invoke(this, System.EventArgs.Empty);
            DelayedSelectionChanged?.Invoke(this, System.EventArgs.Empty);
        }

        #endregion

        /// <summary>The auto-completion of the view; null where it offers none.</summary>
        public IPLIIntellisenseProvider IntellisenseProvider { get; set; }

        /// <summary>The program's clipboard, which copies from the view go to.</summary>
        public Siemens.Automation.CommonServices.ClipboardService.IClipboardService ClipboardService { get; set; }

        /// <summary>What dispatches the view's commands: the view itself, to its command target.</summary>
        public PLITextView CmdDispatcher => this;

        /// <summary>Whether the view is being resized (it then draws no overlays).</summary>
        public bool IsInResizeMode { get; private set; }

        public void HandleResizeMode(bool resizing)
        {
            IsInResizeMode = resizing;
            Invalidate();
        }

        /// <summary>The size the content needs.</summary>
        public virtual Size ContentSize => CalculateWantedSize();

        /// <summary>The object the view works on.</summary>
        public virtual object WorkedOnObject
        {
            get { return m_WorkedOnObject; }
            set { m_WorkedOnObject = value; }
        }

        /// <summary>Prepares the view after its content was set.</summary>
        public virtual void InitView()
        {
            Invalidate();
        }

        /// <summary>Called with the data put on the clipboard by a copy.</summary>
        public virtual void ClipboardCopyHook(IDataObject dataObject)
        {
        }

        /// <summary>The size the view wants: its client area.</summary>
        /// <summary>Raised when an overlay of the view was shown or hidden.</summary>
        public event System.EventHandler OverlayVisibilityChanged;

        /// <summary>Raised when the view's selection changed.</summary>
        public event System.EventHandler<PLISelectionEventArgs> PLISelectionChanged;

        protected virtual void OnOverlayVisibilityChanged(System.EventArgs e)
        {
            OverlayVisibilityChanged?.Invoke(this, e);
        }

        protected virtual void OnSelectionChanged(object sender, PLISelectionEventArgs e)
        {
            PLISelectionChanged?.Invoke(sender, e);
        }

        protected virtual Size CalculateWantedSize()
        {
            return ClientRectangle.Size;
        }

        /// <summary>Adds formats of its own to the data a copy puts on the clipboard.</summary>
        protected virtual void ExtendClipboardDataObject(ref IDataObject dataObject)
        {
        }
    }
}
